// SKELETON: replaced by the settings issue.
namespace DeskNotes.Properties {
	using System.Drawing;
	internal class Resources {
		internal static Icon tray_hidden { get { return null; } }
		internal static Bitmap CaptionBar_brush { get { return null; } }
		internal static Bitmap BackColor { get { return null; } }
		internal static Bitmap Save { get { return null; } }
	}
}
