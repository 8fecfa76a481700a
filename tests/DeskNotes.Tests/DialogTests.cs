/*
 * Tests the dialogs that note and tray handlers open modally. ShowDialog blocks the handler, so
 * each test arms Desk.OnDialog before the click. The callback fills in the dialog and sets
 * DialogResult, which closes it and lets the handler go on with the answer. The sync tests point
 * synchronisation at a folder named by the DESKNOTES_OUTLOOK_DIR variable and change the item
 * files there so that both sides differ. Each test sets at its start the Settings.Default values
 * it depends on, since they outlast each test.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DeskNotes.Properties;
using Xunit;

namespace DeskNotes.Tests {
	/// <summary>
	/// The dialogs, each answered through the handler that opens it.
	/// </summary>
	public class DialogTests {
		/// <summary>
		/// New default colours reach the notes read at start that still have the old ones; a note
		/// with a text colour of its own keeps it.
		/// </summary>
		[Fact]
		public void SettingsDialogAppliesAndSavesNoteColourAndInsertOnlyDate() {
			// The notes made in the first session get these defaults; the program is then
			// restarted so that the notes are read at start.
			Settings s = Settings.Default;
			s.BackgroundColor = Color.Yellow;
			s.TextColor = Color.Black;
			s.InsertOnlyDate = false;
			s.SoundFile = "";
			string dir = Desk.NewDir();
			Program p = Desk.Start(dir);
			try {
				p.Data().CreateNewNote("plain", Note.DefaultPosition);
				// This note gets a text colour other than the default, so it must not take the new
				// one.
				p.Data().CreateNewNote("own", Note.DefaultPosition).TextColor = Color.Blue;
			} finally {
				p.Stop();
			}
			p = Desk.Start(dir);
			try {
				System.Collections.Generic.List<Note> notes = Desk.Get<System.Collections.Generic.List<Note>>(p.Data(), "notes");
				Note note = notes.Find(n => n.Text.Contains("plain")), own = notes.Find(n => n.Text.Contains("own"));
				Desk.OnDialog<SettingsDialog>(d => {
					// Navy text on a light blue background, as the assertions below check.
					d.SetPreviewColors(Color.Navy, Color.LightBlue);
					d.chkInsertOnlyDate.Checked = true;
					d.DialogResult = DialogResult.OK;
				});
				Desk.Click(p.Main(), "menuOptions_Click");
				Assert.Equal(Color.LightBlue.ToArgb(), note.BackgroundColor.ToArgb());
				Assert.Equal(Color.Navy.ToArgb(), note.TextColor.ToArgb());
				Assert.Equal(Color.Navy.ToArgb(), Desk.Get<RichTextBox>(note.MyForm, "txtNote").ForeColor.ToArgb());
				Assert.Equal(Color.Blue.ToArgb(), own.TextColor.ToArgb());
				// Reload reads the stored settings again, so the new values were saved and not
				// only set.
				s.Reload();
				Assert.Equal(Color.LightBlue.ToArgb(), s.BackgroundColor.ToArgb());
				Assert.True(s.InsertOnlyDate);
			} finally {
				p.Stop();
			}
		}

		[Fact]
		public void SettingsDialogKeepsOrTurnsOffTheSound() {
			Settings s = Settings.Default;
			// A sound file is set before start; OK without changes must keep it.
			s.SoundFile = "/tmp/ding.wav";
			Program p = Desk.Start(Desk.NewDir());
			try {
				// OK with the sound left on keeps its file.
				Desk.OnDialog<SettingsDialog>(d => d.DialogResult = DialogResult.OK);
				Desk.Click(p.Main(), "menuOptions_Click");
				Assert.Equal("/tmp/ding.wav", s.SoundFile);
				Assert.True(p.Data().PlaySound);
				// Unticked, the sound is off.
				Desk.OnDialog<SettingsDialog>(d => {
					d.chkSound.Checked = false;
					// Unticking the sound disables its file box at once.
					Assert.False(d.txtSound.Enabled);
					d.DialogResult = DialogResult.OK;
				});
				Desk.Click(p.Main(), "menuOptions_Click");
				Assert.False(p.Data().PlaySound);
			} finally {
				p.Stop();
			}
		}

		[Fact]
		public void FirstStartCreatesTheChosenFiles() {
			string dir = Desk.NewDir();
			Settings s = Settings.Default;
			// Empty paths, saved as well, make the start find no data file, so it asks for the
			// files through SetDataStorageDlg.
			s.DataFile = "";
			s.ArchiveFile = "";
			s.SearchableArchiveUrl = Path.Combine(dir, "index.xml");
			s.ShowInitialDeskNote = true;
			s.Save(); // a first start finds no data file in the saved settings either
			string data = Path.Combine(dir, "mine.xml"), archive = Path.Combine(dir, "myarchive.xml");
			Desk.OnDialog<SetDataStorageDlg>(d => {
				d.storageControl.DataFileName = data;
				d.storageControl.ArchiveFileName = archive;
				d.DialogResult = DialogResult.OK;
			});
			// The program is built directly, because Desk.Start would fill in the paths; the start
			// creates both chosen files and stores them, and with ShowInitialDeskNote on it has a
			// note.
			Program p = new Program();
			try {
				Assert.True(File.Exists(data));
				Assert.True(File.Exists(archive));
				Assert.Equal(data, s.DataFile);
				Assert.Equal(archive, s.ArchiveFile);
				Assert.NotEmpty(Desk.Get<System.Collections.Generic.List<Note>>(p.Data(), "notes"));
			} finally {
				p.Stop();
			}
		}

		[Fact]
		public void ReminderIsStoredAndShown() {
			Program p = Desk.Start(Desk.NewDir());
			try {
				Note note = p.Data().CreateNewNote("call", Note.DefaultPosition);
				// An alarm two days ahead at 9:30; the note keeps exactly the value the dialog
				// returns and shows its reminder panel with the note's alarm text.
				DateTime at = DateTime.Today.AddDays(2).AddHours(9).AddMinutes(30);
				Desk.OnDialog<AlarmDialog>(d => {
					d.Alarm = at;
					d.DialogResult = DialogResult.OK;
				});
				Desk.Click(note.MyForm, "SetAlarm");
				Assert.Equal(at, note.Alarm);
				Assert.True(Desk.Get<Panel>(note.MyForm, "panel").Visible);
				Assert.Equal(note.AlarmText, Desk.Get<ReminderControl>(note.MyForm, "reminder").Label);
			} finally {
				p.Stop();
			}
		}

		[Fact]
		public void OpacityIsStored() {
			Program p = Desk.Start(Desk.NewDir());
			try {
				Note note = p.Data().CreateNewNote("faint", Note.DefaultPosition);
				Desk.OnDialog<OpacityDialog>(d => {
					// The dialog opens at 100% and its label follows the track bar; 60 is stored
					// as 0.6 on the note and on its window.
					Assert.Equal("100%", d.lblOpacity.Text);
					d.trackBar.Value = 60;
					Assert.Equal("60%", d.lblOpacity.Text);
					d.DialogResult = DialogResult.OK;
				});
				Desk.Click(note.MyForm, "menuOpacity_Click");
				Assert.Equal(0.6, note.Opacity, 3);
				Assert.Equal(0.6, note.MyForm.Opacity, 2);
			} finally {
				p.Stop();
			}
		}
	
		/// <summary>
		/// Synchronise all with two notes changed on both sides: the answer given once with
		/// "the same for the next conflicts" is applied to the second note without asking.
		/// </summary>
		[Fact]
		public void ConflictAnswerRepeatsForTheNextConflicts() {
			string dir = Desk.NewDir(), outlook = Path.Combine(dir, "outlook");
			// The variable sends synchronisation to a folder of this test's own.
			Environment.SetEnvironmentVariable("DESKNOTES_OUTLOOK_DIR", outlook);
			Program p = Desk.Start(dir);
			// The timer is created before try so that finally can dispose it whatever fails.
			Timer t = new Timer();
			try {
				Note[] notes = { p.Data().CreateNewNote("one", Note.DefaultPosition), p.Data().CreateNewNote("two", Note.DefaultPosition) };
				foreach (Note n in notes) {
					// Saving makes an item file named after the note's entry ID. Text is appended
					// to it and its write time set a minute ahead, with the note modified two
					// minutes ahead, so both sides have changed.
					Desk.Click(n.MyForm, "menuSaveInOutlook_Click");
					string item = Path.Combine(outlook, n.OutlookEntryID + ".txt");
					File.WriteAllText(item, File.ReadAllText(item).TrimEnd() + " outlook");
					File.SetLastWriteTime(item, DateTime.Now.AddMinutes(1));
					n.LastModificationTime = DateTime.Now.AddMinutes(2);
				}
				int asked = 0;
				t.Interval = 50;
				t.Tick += delegate {
					foreach (Form f in Application.OpenForms) {
						SynchronizationConflictDlg d = f as SynchronizationConflictDlg;
						// Only a visible dialog still without a result is answered, so a tick that
						// comes while the dialog closes does not count it twice.
						if (d != null && d.Visible && d.DialogResult == DialogResult.None) {
							asked++;
							// The tick box together with the Keep button applies the item's side
							// to this conflict and every later one.
							d.chkSameConflicts.Checked = true;
							Desk.Get<Button>(d, "btnKeepOutlook").PerformClick();
							return;
						}
					}
				};
				t.Start();
				Desk.Click(p.Main(), "menuSyncAll_Click");
				// One question for two conflicts: the second took the same answer, and both notes
				// now have the item's text.
				Assert.Equal(1, asked);
				Assert.Equal("one outlook", notes[0].MyForm.TextEx.TrimEnd());
				Assert.Equal("two outlook", notes[1].MyForm.TextEx.TrimEnd());
			} finally {
				t.Dispose();
				p.Stop();
			}
		}

		/// <summary>A conflict answered with Merge leaves the same plain text on both sides: note, stamped line, Outlook.</summary>
		[Fact]
		public void ConflictAnsweredWithMergeLeavesThePlainTextOnBothSides() {
			string dir = Desk.NewDir(), outlook = Path.Combine(dir, "outlook");
			Environment.SetEnvironmentVariable("DESKNOTES_OUTLOOK_DIR", outlook);
			Program p = Desk.Start(dir);
			try {
				Note n = p.Data().CreateNewNote("milk", Note.DefaultPosition);
				Desk.Click(n.MyForm, "menuSaveInOutlook_Click");
				string item = Path.Combine(outlook, n.OutlookEntryID + ".txt");
				// The note becomes milk and bread while the item becomes milk and eggs with a
				// later write time, so the save meets a conflict.
				Desk.Get<RichTextBox>(n.MyForm, "txtNote").Text = "milk and bread";
				File.WriteAllText(item, File.ReadAllText(item).TrimEnd() + " and eggs");
				File.SetLastWriteTime(item, DateTime.Now.AddMinutes(1));
				Desk.OnDialog<SynchronizationConflictDlg>(d => Desk.Get<Button>(d, "btnMerge").PerformClick());
				Desk.Click(n.MyForm, "menuSaveInOutlook_Click");
				string[] lines = n.MyForm.TextEx.Split(new[] { "\r\n" }, StringSplitOptions.None);
				// Merge joins the note's text, a stamp line and the item's text as three CRLF
				// lines; only the stamp's start is fixed, so lines[1] is taken as it stands.
				Assert.Equal(new[] { "milk and bread", lines[1], "milk and eggs" }, lines);
				Assert.StartsWith("--- Merged with Outlook ", lines[1]);
				// The item file then ends with a blank line followed by the merged text.
				Assert.EndsWith("\r\n\r\n" + n.MyForm.TextEx, File.ReadAllText(item));
			} finally {
				p.Stop();
			}
		}
	}
}
