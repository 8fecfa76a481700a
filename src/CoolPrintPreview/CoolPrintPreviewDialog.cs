// SKELETON: replaced by the printing issue.
using System.Windows.Forms;
using DeskNotes;
namespace CoolPrintPreview {
	internal class CoolPrintPreviewDialog : Form {
		internal CoolPrintPreviewDialog(DeskNotesData data, IPrintableNote[] notes) { }
	}
}
