using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DeskNotes.Properties;
using Microsoft.Win32;
using Xunit;

namespace DeskNotes.Tests {
	public class NoteJobTests {
		static Program Start() {
			Settings.Default.ShowInitialDeskNote = false;
			Settings.Default.NewSwitchable = false;
			Settings.Default.Font = new Font(FontFamily.GenericSansSerif, 10f);
			return Desk.Start(Desk.NewDir());
		}

		static Note New(Program p, string text) {
			return p.Data().CreateNewNote(text, new Rectangle(100, 100, 200, 150));
		}

		static DeskNoteDB.DeskNoteRow Only(DeskNoteDB.DeskNoteDataTable t) {
			return t.Rows.Cast<DeskNoteDB.DeskNoteRow>().Single();
		}

		/// <summary>The one note stored in the data file.</summary>
		static DeskNoteDB.DeskNoteRow Stored() {
			DeskNoteDB db = new DeskNoteDB();
			db.ReadXml(Settings.Default.DataFile);
			return Only(db._DeskNote);
		}

		static RichTextBox Box(Note n) { return n.MyForm.txtNote; }

		static void Key(Note n, Keys keys) {
			Desk.Call(n.MyForm, "NoteForm_KeyDown", Box(n), new KeyEventArgs(keys));
		}

		/// <summary>Exit saves the notes, the unsaved archive and the settings.</summary>
		[Fact]
		public void ExitSavesNotesArchiveAndSettings() {
			Settings.Default.DragDropToArchive = false;
			Settings.Default.InsertOnlyDate = false;
			string dir = Desk.NewDir();
			new DeskNotesData().CreateArchiveFile(Path.Combine(dir, "archive.xml"));
			Program p = Desk.Start(dir);
			try {
				Note kept = New(p, "kept note");
				Desk.Click(New(p, "archived note").MyForm, "menuArchive_Click");
				kept.BackgroundColor = Color.LightPink;
				Settings.Default.InsertOnlyDate = true;
			} finally {
				p.Stop();
			}
			Assert.Contains("archived note", File.ReadAllText(Settings.Default.ArchiveFile));
			DeskNoteDB.DeskNoteRow row = Stored();
			Assert.Contains("kept note", row.text);
			Assert.Equal(Color.LightPink.ToArgb(), row.backColor);
			Assert.True(new Settings().InsertOnlyDate);
		}

		/// <summary>Autosave writes an edit on the UI thread: not while that thread is busy, once it is free.</summary>
		[Fact]
		public void AutosaveWaitsForTheUiThread() {
			string dir = Desk.NewDir();
			Program p = Desk.Start(dir);
			New(p, "first text");
			p.Stop();
			p = Desk.Start(dir);
			try {
				Note n = Desk.Get<System.Collections.Generic.List<Note>>(p.Data(), "notes").Single();
				n.Text = "autosaved text";
				Desk.Get<System.Timers.Timer>(p.Data(), "saveTimer").Interval = 10;
				System.Threading.Thread.Sleep(300);
				Assert.DoesNotContain("autosaved text", File.ReadAllText(Settings.Default.DataFile));
				for (int i = 0; i < 20; i++) {
					Desk.Pump();
					System.Threading.Thread.Sleep(10);
				}
				Assert.Equal("autosaved text", Stored().text);
			} finally {
				p.Stop();
			}
		}

		/// <summary>A note hidden from its menu or closed; tray menu's show all and hide all.</summary>
		[Fact]
		public void HideAllAndShowAll() {
			Program p = Start();
			try {
				// Show all with no note yet leaves its flag down
				Desk.Click(p.Main(), "menuShowAll_Click");
				Assert.False(p.Data().ShowingAllNotes);

				Note a = New(p, "a"), b = New(p, "b");
				Desk.Click(a.MyForm, "menuHide_Click");
				Assert.True(a.Hidden);
				Assert.False(a.MyForm.Visible);
				// closing the window only hides the note
				FormClosingEventArgs close = new FormClosingEventArgs(CloseReason.UserClosing, false);
				b.MyForm.NoteForm_FormClosing(null, close);
				Assert.True(close.Cancel);
				Assert.True(b.Hidden);

				Desk.Click(p.Main(), "menuShowAll_Click");
				Assert.True(a.MyForm.Visible && b.MyForm.Visible);
				Assert.False(a.Hidden || b.Hidden);

				Desk.Click(p.Main(), "menuHideAll_Click");
				Assert.False(a.MyForm.Visible || b.MyForm.Visible);
				Assert.True(p.Data()._DeskNote.Rows.Cast<DeskNoteDB.DeskNoteRow>().All(r => r.hidden));
			} finally {
				p.Stop();
			}
		}

		/// <summary>About window's Copy info puts the version texts on the clipboard.</summary>
		[Fact]
		public void CopyInfoPutsTheVersionsOnTheClipboard() {
			Program p = Start();
			try {
				Clipboard.SetText("before");
				Desk.Click(p.Main(), "menuCopy_Click");
				string info = Clipboard.GetText();
				Assert.StartsWith("DeskNotes " + Desk.Get<Label>(p.Main(), "lblVersion").Text + "\r\n", info);
				Assert.Contains(Desk.Get<Label>(p.Main(), "lblNET").Text, info);
				Assert.EndsWith(Environment.OSVersion.ToString(), info);
			} finally {
				p.Stop();
			}
		}

		/// <summary>Edited text is stored with its time on deactivation (title follows) and written by Ctrl+S.</summary>
		[Fact]
		public void EditedTextIsStoredOnDeactivationAndSave() {
			Program p = Start();
			try {
				Note n = New(p, "old");
				DateTime before = DateTime.Now;
				n.MyForm.NoteForm_Deactivate(null, EventArgs.Empty);
				Assert.Equal(DateTime.MinValue, n.LastModificationTime);

				Box(n).Text = "new text of the note";
				n.MyForm.NoteForm_Deactivate(null, EventArgs.Empty);
				Assert.Equal("new text of the note", n.PlainText.TrimEnd());
				Assert.InRange(n.LastModificationTime, before, DateTime.Now);
				Assert.StartsWith("new text of t...", n.MyForm.Text);

				Box(n).Text = "saved text";
				Key(n, Keys.Control | Keys.S);
				Assert.Contains("saved text", Stored().text);
				Assert.Equal(n.LastModificationTime, Stored().LastModificationTime);
			} finally {
				p.Stop();
			}
		}

		/// <summary>Toolbar and keys format the selection (Mono's RichTextBox keeps no indent or bullets); a plain text drop keeps it.</summary>
		[Fact]
		public void ToolbarAndKeysFormatTheSelection() {
			Program p = Start();
			try {
				Note n = New(p, "format me");
				RichTextBox box = Box(n);
				box.SelectAll();
				float size = box.SelectionFont.SizeInPoints;
				Desk.Click(n.MyForm, "btnBold_Click");
				Assert.True(box.SelectionFont.Bold);
				Key(n, Keys.Control | Keys.B);
				Assert.False(box.SelectionFont.Bold);

				Key(n, Keys.Control | Keys.Oemplus);
				Assert.Equal(size + 2, box.SelectionFont.SizeInPoints);
				Key(n, Keys.Control | Keys.Subtract);
				Assert.Equal(size, box.SelectionFont.SizeInPoints);

				// the formatting is kept with the note
				Key(n, Keys.Control | Keys.I);
				n.MyForm.NoteForm_Deactivate(null, EventArgs.Empty);
				Assert.Contains(@"\i", n.Text);

				// plain text dropped at the caret keeps the formatting
				box.Select(0, 0);
				Desk.Call(n.MyForm, "txtNote_DragDrop", box, new DragEventArgs(new DataObject(DataFormats.Text, "please "), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy));
				Assert.StartsWith("please format me", box.Text);
				box.Select(box.Text.IndexOf("me"), 2);
				Assert.True(box.SelectionFont.Italic);

				// Ctrl+minus stops before the size reaches 0
				box.SelectAll();
				for (int i = 0; i < size / 2; i++)
					Key(n, Keys.Control | Keys.Subtract);
				Assert.Equal(2, box.SelectionFont.SizeInPoints);
			} finally {
				p.Stop();
			}
		}

		/// <summary>A font changed by Ctrl+plus or in the font dialog is stored by Ctrl+S.</summary>
		[Fact]
		public void FontChangeIsSavedByCtrlS() {
			Program p = Start();
			try {
				Note n = New(p, "bigger");
				Box(n).SelectAll();
				Key(n, Keys.Control | Keys.Oemplus);
				Key(n, Keys.Control | Keys.S);
				Assert.Contains(@"\fs24", Stored().text);

				Desk.OnCommonDialog(dlg => {
					Desk.Get<FontDialog>(n.MyForm, "fontDialog").Font = new Font(FontFamily.GenericSansSerif, 20f);
					dlg.AcceptButton.PerformClick();
				});
				Desk.Click(n.MyForm, "btnFont_Click");
				Key(n, Keys.Control | Keys.S);
				Assert.Contains(@"\fs40", Stored().text);
			} finally {
				p.Stop();
			}
		}

		/// <summary>Insert timestamp puts the date, with the time unless "insert only date", on its own line.</summary>
		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void TimestampIsInsertedOnItsOwnLine(bool onlyDate) {
			Settings.Default.InsertOnlyDate = onlyDate;
			Program p = Start();
			try {
				Note n = New(p, "AB");
				Box(n).Select(1, 0);
				Desk.Click(n.MyForm, "menuInsertTime_Click");
				string date = DateTime.Now.ToString(Application.CurrentCulture.DateTimeFormat.ShortDatePattern);
				string[] lines = Box(n).Text.Split('\n');
				Assert.Equal(new[] { "A", "B" }, new[] { lines[0], lines[2] });
				Assert.StartsWith(date, lines[1]);
				Assert.Equal(onlyDate, lines[1] == date);
			} finally {
				p.Stop();
			}
		}

		/// <summary>
		/// Always on top is held by one note at a time; a new note made from a top-most note
		/// lies over it until it loses focus. A note moved right after Ctrl+S keeps its size.
		/// </summary>
		[Fact]
		public void OnlyOneNoteStaysOnTop() {
			Program p = Start();
			try {
				Note a = New(p, "a"), b = New(p, "b");
				Desk.Click(a.MyForm, "menuAlwaysOnTop_Click");
				Assert.True(a.OnTop && a.MyForm.TopMost);
				Desk.Click(b.MyForm, "menuAlwaysOnTop_Click");
				Assert.True(b.OnTop && b.MyForm.TopMost);
				Assert.False(a.OnTop || a.MyForm.TopMost);

				// the windows take the places the stand-in gave them; b has its resizable frame on
				Action settle = () => {
					for (int i = 0; i < 20; i++) {
						Desk.Pump();
						System.Threading.Thread.Sleep(20);
					}
				};
				settle();
				int count = p.Data().Count;
				Desk.Click(b.MyForm, "CreateNewNote");
				Assert.Equal(count + 1, p.Data().Count);
				Note c = Desk.Get<System.Collections.Generic.List<Note>>(p.Data(), "notes").Last();
				Assert.Equal(new Rectangle(b.Position.Left + 50, b.Position.Top + 30, b.Position.Width, b.Position.Height), c.Position);
				// the new window, without its frame, is where its note says
				settle();
				Assert.Equal(c.Position, Desk.Get<Rectangle>(c.MyForm, "BoundsNoBorder"));
				Assert.Equal(MainResource.GetString("FIRST_NOTE"), c.MyForm.TextEx);
				Assert.False(b.MyForm.TopMost);
				c.MyForm.NoteForm_Deactivate(null, EventArgs.Empty);
				Assert.True(b.MyForm.TopMost);

				Desk.Click(b.MyForm, "menuAlwaysOnTop_Click");
				Assert.False(b.OnTop || b.MyForm.TopMost);

				// a click into the note puts its frame on; Ctrl+S saves it, and with Ctrl still down
				// it is dragged down by 100
				MouseEventArgs press = new MouseEventArgs(MouseButtons.Left, 1, 10, 10, 0);
				Desk.Call(a.MyForm, "MoveStart_OnMouseDown", Box(a), press);
				settle();
				Rectangle before = a.Position;
				Key(a, Keys.Control | Keys.S);
				Desk.Call(a.MyForm, "MoveStart_OnMouseDown", Box(a), press);
				Desk.Call(a.MyForm, "NoteForm_MouseMove", Box(a), new MouseEventArgs(MouseButtons.Left, 0, 10, 110, 0));
				Desk.Call(a.MyForm, "MoveEnd_onMouseUp", Box(a), press);
				a.MyForm.NoteForm_Deactivate(null, EventArgs.Empty);
				Assert.Equal(new Rectangle(before.Left, before.Top + 100, before.Width, before.Height), a.Position);
			} finally {
				p.Stop();
			}
		}

		/// <summary>Switchable moves the note to a new window with a taskbar button, keeping text and caret.</summary>
		[Fact]
		public void SwitchableMovesTheNoteToANewWindow() {
			Program p = Start();
			try {
				Note n = New(p, "first");
				NoteForm old = n.MyForm;
				Box(n).Text = "typed before switching";
				Box(n).Select(5, 0);
				Desk.Click(old, "mnuSwitchable_Click");
				Assert.True(n.Switchable);
				Assert.NotSame(old, n.MyForm);
				Assert.True(old.IsDisposed);
				Assert.True(n.MyForm.ShowInTaskbar);
				Assert.Equal("typed before switching", n.MyForm.TextEx.TrimEnd());
				Assert.Equal(5, Box(n).SelectionStart);

				Desk.Click(n.MyForm, "mnuSwitchable_Click");
				Assert.False(n.Switchable);
				Assert.False(n.MyForm.ShowInTaskbar);
				Assert.False(Only(p.Data()._DeskNote).switchable);
			} finally {
				p.Stop();
			}
		}

		/// <summary>Remove takes the note off the desktop and out of the data.</summary>
		[Fact]
		public void RemovedNoteIsGone() {
			Settings.Default.RemoveInOutlook = false;
			Program p = Start();
			try {
				Note gone = New(p, "to be removed");
				New(p, "stays");
				Desk.Click(gone.MyForm, "menuRemove_Click");
				Assert.False(gone.MyForm.Visible);
				Assert.Equal(1, p.Data().Count);
				Assert.Contains("stays", Only(p.Data()._DeskNote).text);
			} finally {
				p.Stop();
			}
		}

		/// <summary>
		/// Tray menu → Page setup: the margins chosen are kept in the settings and read at the
		/// next start; where the regional measure is metric they are given in millimetres.
		/// </summary>
		[Fact]
		public void PageSetupMarginsAreKept() {
			Settings.Default.PrintMargins = null;
			string dir = Desk.NewDir();
			Program p = Desk.Start(dir);
			try {
				// Mono's dialog shows millimetres: 10 mm on the left, 25 (the 1 inch) elsewhere
				Desk.OnCommonDialog(d => {
					d.Controls.Find("textbox_left", true)[0].Text = "10";
					d.AcceptButton.PerformClick();
				});
				Desk.Click(p.Main(), "menuPageSetup_Click");
				Assert.Equal(new Margins(39, 98, 98, 98), Settings.Default.PrintMargins);
				Assert.Same(p.Data().PageSettings, p.Data().DisplayedPageSettings);

				using (RegistryKey k = Registry.CurrentUser.CreateSubKey(@"Control Panel\International"))
					k.SetValue("iMeasure", "0");
				try {
					Assert.Equal(new Margins(100, 250, 250, 250), p.Data().DisplayedPageSettings.Margins);
					Assert.Equal(new Margins(39, 98, 98, 98), p.Data().PageSettings.Margins);
				} finally {
					using (RegistryKey k = Registry.CurrentUser.CreateSubKey(@"Control Panel\International"))
						k.DeleteValue("iMeasure");
				}
			} finally {
				p.Stop();
			}
			Assert.Equal(new Margins(39, 98, 98, 98), new Settings().PrintMargins);
			p = Desk.Start(dir);
			try {
				Assert.Equal(new Margins(39, 98, 98, 98), p.Data().PageSettings.Margins);
			} finally {
				p.Stop();
			}
		}
	}
}
