using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;

namespace DeskNotes
{
	/// <summary>
	/// Prints each note as an optional header then its body, continuing a note onto later pages,
	/// with a divider between notes when there are several.
	/// </summary>
	public class NotePrintDocument : PrintDocument
	{
		private const int BOTTOM_PAGE = 5;

		/// <summary>
		/// With BOTTOM_PAGE at 5 this is 4 units, added to the footer height and used as padding
		/// around dividers.
		/// </summary>
		private const int RESERVE = BOTTOM_PAGE - 1; // space reserved around the divider and the footer
		private static int ticks = Environment.TickCount;
		private IPrintableNote[] notes;

		private Font defaultPrintFont = new Font("Courier New", 9);

		internal Font DefaultFont
		{
			set { defaultPrintFont = value; }
		}
	
		private Font footerFont = new Font("Arial", 9 );

		private int footerHeight;

		private StringFormat stringFormat = new StringFormat(StringFormat.GenericTypographic);

		private int noteIndex;
		private int pageNumber;
		private RichTextBoxPrintCtrl rtfPrint = null;
		private int checkPrint;
		private bool hasMorePages = false;
		private bool headerCut = false;

		private int printTime;

		internal NotePrintDocument(PageSettings pageSettings, IPrintableNote[] notes)
		{
			// Only the margins are copied from the given settings; paper size and printable area
			// come from this document's own settings.
			this.DefaultPageSettings.Margins = pageSettings.Margins;
			this.notes = notes;
		}

		private static void PrintTicks(string text)
		{
			int lastTicks = ticks;
			ticks = Environment.TickCount;
		}

		internal NotePrintDocument(PageSettings pageSettings, IPrintableNote note)
		{
			this.DefaultPageSettings.Margins = pageSettings.Margins;
			// A single note is wrapped in a one-element array so page printing handles both
			// constructors alike.
			notes = new IPrintableNote[1];
			notes[0] = note;
		}

		protected override void Dispose(bool disposing)
		{
			if ( disposing && rtfPrint != null )
				rtfPrint.Dispose();
			if ( disposing )
			{
				footerFont.Dispose();
				stringFormat.Dispose();
			}
			base.Dispose(disposing);
		}

		protected override void OnBeginPrint(PrintEventArgs e)
		{
			printTime = Environment.TickCount;

			this.DocumentName = MainResource.GetString("APP_TITLE");
			base.OnBeginPrint (e);

			// State is reset on every print so one document can be printed or previewed more than
			// once.
			if ( e.Cancel == false )
			{
				noteIndex = 0;
				pageNumber = 1;
				checkPrint = 0;
				rtfPrint = new RichTextBoxPrintCtrl();
				this.hasMorePages = false;
				headerCut = false;
			}
		}

		private bool IsInsidePrintableArea()
		{
			int ticks = Environment.TickCount;
			RectangleF printableArea = this.DefaultPageSettings.PrintableArea;
			ticks = Environment.TickCount - ticks;
			Logger.WriteLine("Milis to PrintableArea: {0}", ticks);

			ticks = Environment.TickCount;
			Margins margins = this.DefaultPageSettings.Margins;
			ticks = Environment.TickCount - ticks;
			Logger.WriteLine("Milis to Margins: {0}", ticks);

			ticks = Environment.TickCount;
			PaperSize paperSize = this.DefaultPageSettings.PaperSize;
			ticks = Environment.TickCount - ticks;
			Logger.WriteLine("Milis to PaperSize: {0}", ticks);

			// Usable area between the margins, compared with the printer's printable area; a
			// margin reaching outside it gives false.
			int height = paperSize.Height - (margins.Top + margins.Bottom);
			int width = paperSize.Width - (margins.Left + margins.Right);

			if (height > printableArea.Height)
				return false;

			if (width > printableArea.Width)
				return false;

			if (margins.Left < printableArea.Left)
				return false;

			if ( (margins.Left + width) > printableArea.Right )
				return false;

			if (margins.Top < printableArea.Top)
				return false;

			if ( (margins.Top + height) > printableArea.Bottom )
				return false;

			return true;
		}

		protected override void OnEndPrint(PrintEventArgs e)
		{
			base.OnEndPrint (e);
			rtfPrint.Dispose();
			rtfPrint = null;
			printTime = Environment.TickCount - printTime;
			Logger.WriteLine("===Milis spent printing: {0}===", printTime);
		}

		protected override void OnPrintPage(PrintPageEventArgs e)
		{
			int ticks = Environment.TickCount;

			int topOfPrint = 0;

			base.OnPrintPage (e);

			Graphics g = e.Graphics;
			// Mono's printer graphics take a hundredth of an inch for a point: scale them to the page.
			// Mono keeps one Graphics for the whole job, so the scale is set afresh on each page.
			if ( !PrintController.IsPreview && Type.GetType("Mono.Runtime") != null )
			{
				g.ResetTransform();
				g.ScaleTransform(0.72f, 0.72f);
			}

			// compute height of footer and dividers
			footerHeight =(int) footerFont.GetHeight( g );
			footerHeight += RESERVE;						// reserve size of divider

			Pen separatorPen = new Pen ( Color.Black, 1 );	// separator line pen

			Rectangle rect = e.MarginBounds;
			topOfPrint = rect.Top;
			// A note cut off on the previous page resumes at the saved character position before
			// any new note starts; a cut header goes on to its note's body.
			if ( hasMorePages )
			{
				hasMorePages = false;
				// Print returns the first character it could not fit; anything below TextLength
				// means the page is full.
				checkPrint = rtfPrint.Print(checkPrint, rtfPrint.TextLength, e, ref topOfPrint, footerHeight);
				if ( checkPrint < rtfPrint.TextLength )
				{
					e.HasMorePages = true;
					goto exit;
				}
				if ( !headerCut )
					noteIndex++;

				// draw a divider line in any case, even if reached end of page
				if ( notes.Length > 1 && !headerCut )
				{
					// Dividers are drawn only when more than one note is printed.
					g.DrawLine( separatorPen, e.MarginBounds.Left, topOfPrint, e.MarginBounds.Right, topOfPrint );
					topOfPrint++;
				}
			}

			// The loop stops once a page overflows, and exit then records that state for the next
			// page.
			while ( (e.HasMorePages == false) && (noteIndex < this.notes.Length) )
			{
				if ( notes[noteIndex].HasHeader && !headerCut )
				{
					rtfPrint.Font = defaultPrintFont;
					rtfPrint.Text = notes[noteIndex].HeaderText;
					checkPrint = rtfPrint.Print(0, rtfPrint.TextLength, e, ref topOfPrint, footerHeight);
					if ( checkPrint < rtfPrint.TextLength )
					{
						headerCut = true;
						e.HasMorePages = true;
						goto exit;
					}
					e.HasMorePages = false;
				}
				headerCut = false;

				// The body is set as RTF while the header is plain text in the default font.
				rtfPrint.Rtf = notes[noteIndex].BodyText;

				checkPrint = rtfPrint.Print(0, rtfPrint.TextLength, e, ref topOfPrint, footerHeight);
				if ( checkPrint < rtfPrint.TextLength )
				{
					e.HasMorePages = true;
					goto exit;
				}
				e.HasMorePages = false;

				if ( notes.Length > 1 )
				{
					// avoid having separator and footer at the same line
					if ( topOfPrint <= e.MarginBounds.Bottom - ( RESERVE + footerHeight ) )
						topOfPrint += RESERVE - 1;
	
					// Next only: avoid having empty space at the bottom of page
					if ( topOfPrint <= e.MarginBounds.Bottom - footerHeight )
					{
						g.DrawLine( separatorPen, e.MarginBounds.Left, topOfPrint, e.MarginBounds.Right, topOfPrint );
						topOfPrint++; // 1 pixel
	
						if ( topOfPrint <= e.MarginBounds.Bottom - ( RESERVE - 1 + footerHeight) )
							topOfPrint += RESERVE - 1; // Add to the pixel of separator
					}
				}
				// The index advances only after a note has finished printing.
				noteIndex++;
			}

		exit:
			hasMorePages = e.HasMorePages;
			separatorPen.Dispose();

			PrintFooter (e, topOfPrint);

			ticks = Environment.TickCount - ticks;
			Logger.WriteLine("Milis in PrintPage(): {0}", ticks);
		}

		private void PrintFooter(PrintPageEventArgs e, int topOfPrint)
		{
			// Print the pageNumber
			string text = string.Format(MainResource.GetString("PAGE"), pageNumber++);

			// produce a centered string format
			StringFormat sf = new StringFormat(stringFormat);
			sf.Alignment = StringAlignment.Center;

			int bottomPage;
			int footerTop;

			// Negative when content has reached the footer area.
			bottomPage = e.MarginBounds.Bottom - (topOfPrint + footerHeight);

			// ensure the footer appears on the footer layout, except when there is no enough space...
			if (bottomPage >= 0)
			{
				// the footer will appear on page bottom...
				footerTop = e.MarginBounds.Bottom - ( footerHeight - RESERVE );
			}
			else
			{
				// else the footer will appear close to last printed content
				footerTop = topOfPrint + 1;
			}

			e.Graphics.DrawString( text, footerFont, Brushes.Black, new RectangleF(e.MarginBounds.Left, footerTop, e.MarginBounds.Width, footerHeight - RESERVE ), sf );
			sf.Dispose();
		}
	}
}
