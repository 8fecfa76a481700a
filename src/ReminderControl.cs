// SKELETON: replaced by the reminders issue.
using System.Windows.Forms;
namespace DeskNotes {
	internal class ReminderControl : UserControl {
		internal enum CenterStyle { Horizontally }
		internal string Label { get; set; }
		internal bool StrikeoutFont { set { } }
		internal PictureBox Picture { get { return null; } }
		internal Label LabelTime { get { return null; } }
		internal void Center(CenterStyle style) { }
	}
}
