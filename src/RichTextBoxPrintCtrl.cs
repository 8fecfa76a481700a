// SKELETON: replaced by the printing issue.
using System.Drawing.Printing;
using System.Windows.Forms;
namespace DeskNotes {
	internal class RichTextBoxPrintCtrl : RichTextBox {
		internal int Print(int charFrom, int charTo, PrintPageEventArgs e, ref int top, int footerHeight) { return charTo; }
	}
}
