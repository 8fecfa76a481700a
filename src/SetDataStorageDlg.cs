// SKELETON: replaced by the dialogs issue.
using System.Windows.Forms;
namespace DeskNotes {
	internal class SetDataStorageDlg : Form {
		internal DataStorageControl storageControl;
	}
}
