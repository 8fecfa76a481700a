// SKELETON: replaced by the dialogs issue.
using System.Drawing;
using System.Windows.Forms;
namespace DeskNotes {
	internal class SettingsDialog : Form {
		internal Label lblFont;
		internal CheckBox chkInsertOnlyDate, chkSound, chkRemoveOutlook, chkNewSwitchable, chkFloatingCaption;
		internal ComboBox comboLanguage;
		internal DataStorageControl dataStorage;
		internal RadioButton rbDragDrop, rbArchive;
		internal TextBox txtSound;
		internal Button btnSound;
		internal void SetPreviewColors(Color textColor, Color backColor) { }
	}
}
