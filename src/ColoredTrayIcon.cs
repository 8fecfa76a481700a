using System.Drawing;

namespace DeskNotes
{
	/// <summary>
	/// A small picture filled with a note's colour, for the note's entry in the tray menu.
	/// </summary>
	internal class ColoredTrayIcon
	{
		private Bitmap icon;

		/// <summary>
		/// Paints a new picture in the note's colour with a dark frame.
		/// </summary>
		internal Color BackColor
		{
			set
			{
				Bitmap bmp = new Bitmap(16, 16);
				using (Graphics g = Graphics.FromImage(bmp))
				{
					using (SolidBrush brush = new SolidBrush(value))
					{
						g.FillRectangle(brush, 0, 0, 16, 16);
					}
					g.DrawRectangle(Pens.DimGray, 0, 0, 15, 15);
				}
				icon = bmp;
			}
		}

		internal Image Get
		{
			get { return icon; }
		}
	}
}
