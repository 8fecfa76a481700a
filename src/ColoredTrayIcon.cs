// SKELETON: replaced by the reminders issue.
using System.Drawing;
namespace DeskNotes {
	internal class ColoredTrayIcon {
		internal Color BackColor { set { } }
		internal Image Get { get { return null; } }
	}
}
