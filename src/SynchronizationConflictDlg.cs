// SKELETON: replaced by the dialogs issue.
using System;
using System.Windows.Forms;
namespace DeskNotes {
	internal class SynchronizationConflictDlg : Form {
		internal enum Result { SyncAll, SyncOne, KeepDeskNote, KeepOutlook, Merge, OutlookMissing, Cancel }
		internal CheckBox chkSameConflicts = new CheckBox();
		internal SynchronizationConflictDlg(Note note, DateTime outlookLastChanged) { }
		internal new Result ShowDialog(IWin32Window owner) { return Result.Cancel; }
	}
}
