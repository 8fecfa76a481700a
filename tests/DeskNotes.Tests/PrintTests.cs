using System;
using System.Collections.Generic;
using System.Drawing;
using System.Diagnostics;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using CoolPrintPreview;
using Xunit;

namespace DeskNotes.Tests {
	public class PrintTests {
		const string RedNote = @"{\rtf1\ansi{\fonttbl{\f0 Arial;}}{\colortbl;\red255\green0\blue0;}\f0\fs24\cf1 Red note text\par}";

		/// <summary>Opens the tray menu's Print preview on notes made with these texts; returns its pages and margins.</summary>
		static PageImageList Preview(out Rectangle margins, params string[] texts) {
			Properties.Settings.Default.ShowInitialDeskNote = false;
			Properties.Settings.Default.PrintMargins = null;
			Program p = Desk.Start(Desk.NewDir());
			try {
				foreach (string text in texts)
					p.Data().CreateNewNote(text, new Rectangle(100, 100, 200, 200));
				Desk.Click(p.Main(), "menuPrintPreview_Click");
				CoolPrintPreviewDialog dlg = Application.OpenForms.OfType<CoolPrintPreviewDialog>().Single();
				PageImageList pages = new PageImageList();
				foreach (Image page in Desk.Get<CoolPrintPreviewControl>(dlg, "preview").Pages)
					pages.Add(new Bitmap(page));
				Margins m = p.Data().PageSettings.Margins;
				margins = Rectangle.FromLTRB(m.Left, m.Top, pages[0].Width - m.Right, pages[0].Height - m.Bottom);
				return pages;
			} finally {
				p.Stop();
			}
		}

		/// <summary>Counts the pixels of the page inside the area that match.</summary>
		static int Count(Image page, Rectangle area, Func<Color, bool> match) {
			Bitmap b = (Bitmap)page;
			int n = 0;
			for (int y = area.Top; y < area.Bottom; y++)
				for (int x = area.Left; x < area.Right; x++)
					if (match(b.GetPixel(x, y)))
						n++;
			return n;
		}

		static bool Dark(Color c) { return c.R < 100 && c.G < 100 && c.B < 100; }
		static bool Red(Color c) { return c.R > 200 && c.G < 80 && c.B < 80; }

		[Fact]
		public void PreviewShowsTheNotesTextAndTheFooter() {
			Rectangle m;
			PageImageList pages = Preview(out m, RedNote, "Black note text");
			Assert.Single(pages);
			Rectangle body = Rectangle.FromLTRB(m.Left, m.Top, m.Right, m.Bottom - 20);
			Rectangle footer = Rectangle.FromLTRB(m.Left, m.Bottom - 20, m.Right, m.Bottom);
			// the red note in its own colour, the black note, the page number; nothing outside the margins
			Assert.True(Count(pages[0], body, Red) > 10);
			Assert.True(Count(pages[0], body, Dark) > 10);
			Assert.True(Count(pages[0], footer, Dark) > 10);
			// (a divider line ends on the right margin)
			Rectangle all = new Rectangle(Point.Empty, pages[0].Size);
			Assert.Equal(Count(pages[0], all, Dark), Count(pages[0], Rectangle.Inflate(m, 1, 0), Dark));
		}

		[Fact]
		public void NoteLongerThanAPageContinuesOnTheNextPage() {
			string text = string.Join("\n", Enumerable.Range(1, 100).Select(i => "Line " + i + " of a long note"));
			Rectangle m;
			PageImageList pages = Preview(out m, text);
			Assert.Equal(2, pages.Count);
			Assert.True(Count(pages[1], new Rectangle(m.Left, m.Top, m.Width, 20), Dark) > 10);
		}

		/// <summary>A reminder's header that does not fit at the bottom of a page goes on at the next, and its red note follows it.</summary>
		[Fact]
		public void CutHeaderIsFollowedByItsNote() {
			Properties.Settings.Default.ShowInitialDeskNote = false;
			Properties.Settings.Default.PrintMargins = null;
			Program p = Desk.Start(Desk.NewDir());
			try {
				// a first note higher than the page leaves no room for the header under it
				p.Data().CreateNewNote(@"{\rtf1\ansi{\fonttbl{\f0 Arial;}}\f0\fs1400 X}", new Rectangle(100, 100, 200, 200));
				p.Data().CreateNewNote(RedNote, new Rectangle(100, 100, 200, 200)).Alarm = DateTime.Now.AddDays(1);
				Desk.Click(p.Main(), "menuPrintPreview_Click");
				PageImageList pages = Desk.Get<CoolPrintPreviewControl>(Application.OpenForms.OfType<CoolPrintPreviewDialog>().Single(), "preview").Pages;
				Assert.Equal(2, pages.Count);
				Assert.True(Count(pages[1], new Rectangle(Point.Empty, pages[1].Size), Red) > 10);
			} finally {
				p.Stop();
			}
		}

		[Fact]
		public void PrintANoteReachesThePrinter() {
			string token = "Note" + new Random().Next();
			Properties.Settings.Default.ShowInitialDeskNote = false;
			Program p = Desk.Start(Desk.NewDir());
			try {
				Note note = p.Data().CreateNewNote("Print " + token, new Rectangle(100, 100, 200, 200));
				string printed = Printed(token, delegate { Desk.Click(note.MyForm, "menuPrint_Click"); });
				// the whole page is on the paper, down to the page number
				Assert.Contains(string.Format(MainResource.GetString("PAGE"), 1), printed);
			} finally {
				p.Stop();
			}
		}

		/// <summary>Every page of a note printed on three pages has its page number at the same place.</summary>
		[Fact]
		public void EveryPrintedPageHasItsFooterAtTheSamePlace() {
			string token = "Long" + new Random().Next();
			string rtf = @"{\rtf1\ansi{\fonttbl{\f0 Arial;}}\f0\fs20 " + token + string.Concat(Enumerable.Range(1, 150).Select(i => @"\par Line " + i)) + @"\par}";
			Properties.Settings.Default.ShowInitialDeskNote = false;
			Program p = Desk.Start(Desk.NewDir());
			try {
				Note note = p.Data().CreateNewNote(rtf, new Rectangle(100, 100, 200, 200));
				string file = PrintedFile(token, delegate { Desk.Click(note.MyForm, "menuPrint_Click"); });
				string[] pages = PdfText(file, "-dTextFormat=1").Split(new[] { "<page>" }, StringSplitOptions.RemoveEmptyEntries);
				Assert.Equal(3, pages.Length);
				// the height at which each page's number is written
				List<string> footers = new List<string>();
				for (int i = 0; i < pages.Length; i++)
					foreach (Match span in Regex.Matches(pages[i], "<span bbox=\"\\d+ (\\d+) [^>]*>(.*?)</span>", RegexOptions.Singleline))
						if (string.Concat(Regex.Matches(span.Groups[2].Value, " c=\"(.)\"").Cast<Match>().Select(c => c.Groups[1].Value)) == string.Format(MainResource.GetString("PAGE"), i + 1))
							footers.Add(span.Groups[1].Value);
				Assert.Equal(new[] { footers[0], footers[0], footers[0] }, footers);
			} finally {
				p.Stop();
			}
		}

		/// <summary>
		/// Runs <paramref name="print"/>, accepts the print dialog it opens and gives the text of the
		/// job that holds <paramref name="token"/> (letters and digits, no "ff": the PDF's text reads it as a ligature).
		/// </summary>
		internal static string Printed(string token, Action print) {
			return PdfText(PrintedFile(token, print), "");
		}

		/// <summary>As Printed, but gives the PDF file of the job.</summary>
		static string PrintedFile(string token, Action print) {
			// the printer stand-in (cups-pdf) writes each job as a PDF under ~/PDF of the user in /etc/passwd
			string home = File.ReadAllLines("/etc/passwd").Select(l => l.Split(':')).First(f => f[0] == Environment.UserName)[5];
			string pdf = Path.Combine(home, "PDF");
			DateTime start = DateTime.Now.AddSeconds(-1);
			Desk.OnCommonDialog(dlg => dlg.AcceptButton.PerformClick());
			print();
			string printed = null;
			for (int i = 0; i < 120 && printed == null; i++) {
				Desk.Pump();
				System.Threading.Thread.Sleep(500);
				if (Directory.Exists(pdf))
					printed = Directory.GetFiles(pdf).Where(f => File.GetLastWriteTime(f) > start).FirstOrDefault(f => PdfText(f, "").Contains(token));
			}
			Assert.NotNull(printed);
			return printed;
		}

		/// <summary>The text of a PDF; with -dTextFormat=1, each run of letters with its place.</summary>
		static string PdfText(string file, string options) {
			ProcessStartInfo gs = new ProcessStartInfo("gs", "-q -sDEVICE=txtwrite " + options + " -o - \"" + file + "\"");
			gs.UseShellExecute = false;
			gs.RedirectStandardOutput = true;
			using (Process run = Process.Start(gs)) {
				string text = run.StandardOutput.ReadToEnd();
				run.WaitForExit();
				return text;
			}
		}

		[Fact]
		public void PrintStopsAtTheFirstWordThatDoesNotFitAndGoesOnFromIt() {
			using (RichTextBoxPrintCtrl box = new RichTextBoxPrintCtrl())
			using (Bitmap bmp = new Bitmap(400, 400))
			using (Graphics g = Graphics.FromImage(bmp)) {
				box.Text = string.Join(" ", Enumerable.Repeat("word", 100)) + "\n\nend";
				PrintPageEventArgs e = new PrintPageEventArgs(g, new Rectangle(10, 10, 200, 100), new Rectangle(0, 0, 400, 400), new PageSettings());
				int top = 10;
				int next = box.Print(0, box.TextLength, e, ref top, 30);
				Assert.InRange(next, 1, box.TextLength - 1);
				Assert.Equal(' ', box.Text[next - 1]);
				Assert.InRange(top, 30, 80);
				// the next page takes the rest
				e = new PrintPageEventArgs(g, new Rectangle(10, 10, 200, 380), new Rectangle(0, 0, 400, 400), new PageSettings());
				int top2 = 10;
				Assert.Equal(box.TextLength, box.Print(next, box.TextLength, e, ref top2, 0));
			}
		}
	}
}
