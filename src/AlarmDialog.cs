// SKELETON: replaced by the dialogs issue.
using System;
using System.Windows.Forms;
namespace DeskNotes {
	internal class AlarmDialog : Form {
		internal DateTime Alarm { get; set; }
	}
}
