// SKELETON: replaced by the reminders issue.
using System.Windows.Forms;
namespace DeskNotes {
	public class NotifyForm : Form {
		public enum Action { Selected, Closed, Missed }
		internal string NoteText { set { } }
		internal void StartNotification(NotifyActionHandler handler) { }
	}
}
