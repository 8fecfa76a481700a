using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace DeskNotes
{
	/// <summary>
	/// A RichTextBox that draws its own text on a printed page, with the fonts and colours of the
	/// text, wrapping words to the width between the margins.
	/// </summary>
	internal class RichTextBoxPrintCtrl : RichTextBox
	{
		private int first;
		private Font[] fonts;
		private Color[] colors;
		private StringFormat format;

		/// <summary>
		/// Draws the text from charFrom to charTo inside e.MarginBounds, from top down to the
		/// bottom margin less footerHeight, line by line.
		/// </summary>
		/// <returns>The first character that did not fit, or charTo when all were drawn.</returns>
		internal int Print(int charFrom, int charTo, PrintPageEventArgs e, ref int top, int footerHeight)
		{
			Graphics g = e.Graphics;
			Rectangle bounds = e.MarginBounds;
			int bottom = bounds.Bottom - footerHeight;
			string text = Text;

			format = new StringFormat(StringFormat.GenericTypographic);
			format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
			ReadRuns(charFrom, charTo);

			int pos = charFrom;
			while (pos < charTo)
			{
				// Take whole words while they fit the width; a word wider than the line is cut.
				int lineEnd = pos;
				float x = 0;
				while (lineEnd < charTo && text[lineEnd] != '\n')
				{
					int wordEnd = lineEnd;
					while (wordEnd < charTo && text[wordEnd] != '\n' && text[wordEnd] != ' ')
						wordEnd++;
					float wordWidth = Width(g, text, lineEnd, wordEnd);
					if (x + wordWidth > bounds.Width)
					{
						if (lineEnd == pos)
						{
							int cut = lineEnd + 1;
							while (cut < wordEnd && Width(g, text, lineEnd, cut + 1) <= bounds.Width)
								cut++;
							lineEnd = cut;
						}
						break;
					}
					int spaceEnd = wordEnd;
					while (spaceEnd < charTo && text[spaceEnd] == ' ')
						spaceEnd++;
					x += wordWidth + Width(g, text, wordEnd, spaceEnd);
					lineEnd = spaceEnd;
				}

				// The line is as high as its highest font; an empty line takes the font of its end.
				float height = 0, ascent = 0;
				for (int i = pos; i < Math.Max(lineEnd, pos + 1); i++)
				{
					height = Math.Max(height, fonts[i - first].GetHeight(g));
					ascent = Math.Max(ascent, Ascent(g, fonts[i - first]));
				}
				// A line at the top of the page is drawn even when it is higher than the page.
				if (top + height > bottom && top > bounds.Top)
					return pos;

				x = bounds.Left;
				for (int i = pos; i < lineEnd; )
				{
					int j = i + 1;
					while (j < lineEnd && fonts[j - first].Equals(fonts[i - first]) && colors[j - first] == colors[i - first])
						j++;
					Font font = fonts[i - first];
					string piece = text.Substring(i, j - i);
					using (Brush brush = new SolidBrush(colors[i - first]))
						g.DrawString(piece, font, brush, x, top + ascent - Ascent(g, font), format);
					x += g.MeasureString(piece, font, PointF.Empty, format).Width;
					i = j;
				}
				top += (int)Math.Ceiling(height);

				pos = lineEnd;
				if (pos < charTo && text[pos] == '\n')
					pos++;
			}
			return charTo;
		}

		/// <summary>
		/// Reads the font and colour of every character to print.
		/// </summary>
		private void ReadRuns(int charFrom, int charTo)
		{
			first = charFrom;
			fonts = new Font[charTo - charFrom];
			colors = new Color[charTo - charFrom];
			for (int i = charFrom; i < charTo; i++)
			{
				Select(i, 1);
				fonts[i - first] = SelectionFont;
				colors[i - first] = SelectionColor;
			}
		}

		private float Width(Graphics g, string text, int from, int to)
		{
			float width = 0;
			for (int i = from; i < to; )
			{
				int j = i + 1;
				while (j < to && fonts[j - first].Equals(fonts[i - first]))
					j++;
				width += g.MeasureString(text.Substring(i, j - i), fonts[i - first], PointF.Empty, format).Width;
				i = j;
			}
			return width;
		}

		private static float Ascent(Graphics g, Font font)
		{
			FontFamily family = font.FontFamily;
			return font.GetHeight(g) * family.GetCellAscent(font.Style) / family.GetLineSpacing(font.Style);
		}
	}
}
