// SKELETON: replaced by the dialogs issue.
using System.Windows.Forms;
namespace DeskNotes {
	internal class OpacityDialog : Form {
		internal Label lblOpacity;
		internal TrackBar trackBar;
	}
}
