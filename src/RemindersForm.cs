// SKELETON: replaced by the reminders issue.
using System.Windows.Forms;
namespace DeskNotes {
	internal class RemindersForm : Form {
		internal enum Action { Open, Dismiss, Closed }
		internal RemindersForm(DeskNotesData data) { }
		internal ListViewItem AddNote(Note note) { return null; }
		internal void RemoveNote(ListViewItem item) { }
	}
}
