// SKELETON: replaced by the dialogs issue.
using System.Windows.Forms;
namespace DeskNotes {
	internal class UpgradeDataStorageDlg : Form {
		internal DataStorageControl storageControl;
		internal string OldDataFile { set { } }
		internal string OldArchiveFile { set { } }
	}
}
