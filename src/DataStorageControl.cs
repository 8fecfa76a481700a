// SKELETON: replaced by the dialogs issue.
using System.Windows.Forms;
namespace DeskNotes {
	internal class DataStorageControl : UserControl {
		internal string DataFileName { get; set; }
		internal string ArchiveFileName { get; set; }
		internal bool CheckFileExists { set { } }
		internal bool OpenDirectory { set { } }
	}
}
