/*
 * Supplies the header, font and body text a note prints with.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;

namespace DeskNotes
{
	internal interface IPrintableNote
	{
		string HeaderText { get; }
		bool HasHeader { get; }
		StringAlignment HeaderAlign { get; }
		Font GetOwnFont { get; }
		/// <summary>
		/// Read as RTF markup when the note is printed.
		/// </summary>
		string BodyText { get; }
	}
}
