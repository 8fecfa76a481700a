using System;
using System.Drawing;
using System.Drawing.Printing;
using DeskNotes.Properties;
using Xunit;

namespace DeskNotes.Tests {
	public class SettingsTests {
		/// <summary>
		/// Settings changed through Settings.Default reach the open notes: the floating caption
		/// follows DynamicCaption (setting the same value again changes nothing), and a new default
		/// colour recolours the notes that still had the old one.
		/// </summary>
		[Fact]
		public void ChangedSettingsReachTheNotes() {
			Settings s = Settings.Default;
			s.DynamicCaption = false;
			s.BackgroundColor = Color.FromArgb(255, 255, 128);
			Program p = Desk.Start(Desk.NewDir());
			try {
				DeskNotesData d = p.Data();
				Note plain = d.CreateNewNote("plain", Note.DefaultPosition);
				Note own = d.CreateNewNote("own", Note.DefaultPosition);
				own.BackgroundColor = Color.Blue;
				own.MyForm.BackgroundColor = Color.Blue;

				Assert.False(Hovered(plain.MyForm));
				s.DynamicCaption = true;
				Assert.True(Hovered(plain.MyForm));
				s.DynamicCaption = true;
				s.DynamicCaption = false;
				Assert.False(Hovered(plain.MyForm));

				s.BackgroundColor = Color.LightGreen;
				Assert.Equal(Color.LightGreen.ToArgb(), plain.BackgroundColor.ToArgb());
				Assert.Equal(Color.LightGreen.ToArgb(), plain.MyForm.BackgroundColor.ToArgb());
				Assert.Equal(Color.Blue.ToArgb(), own.BackgroundColor.ToArgb());
			} finally {
				p.Stop();
			}
		}

		/// <summary>
		/// What is saved reads back at the next start (a new Settings reads user.config), the
		/// settings never assigned included: Mono writes those as empty values unless Save
		/// assigns them.
		/// </summary>
		[Fact]
		public void SavedSettingsReadBack() {
			Settings w = new Settings();
			string culture = w.Culture;
			Color text = w.TextColor;
			w.Font = new Font(FontFamily.GenericSerif, 12.5f, FontStyle.Bold);
			w.BackgroundColor = Color.FromArgb(10, 20, 30);
			w.PrintMargins = new Margins(10, 20, 30, 40);
			w.ArchivePosition = new Rectangle(1, 2, 300, 400);
			w.Save();

			Settings r = new Settings();
			Assert.Equal(w.Font.Name, r.Font.Name);
			Assert.Equal(12.5f, r.Font.Size);
			Assert.Equal(FontStyle.Bold, r.Font.Style);
			Assert.Equal(w.BackgroundColor.ToArgb(), r.BackgroundColor.ToArgb());
			Assert.Equal(w.PrintMargins, r.PrintMargins);
			Assert.Equal(w.ArchivePosition, r.ArchivePosition);
			Assert.Equal(culture, r.Culture);
			Assert.Equal(text.ToArgb(), r.TextColor.ToArgb());
		}

		// Rests the mouse on the note window: the caption bar's timer starts only while the
		// floating caption is on.
		static bool Hovered(NoteForm f) {
			f.timerCaptionBar.Enabled = false;
			Desk.Call(f, "OnMouseHover", EventArgs.Empty);
			return f.timerCaptionBar.Enabled;
		}
	}
}
