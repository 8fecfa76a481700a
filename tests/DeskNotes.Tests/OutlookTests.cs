using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DeskNotes.Properties;
using Xunit;

namespace DeskNotes.Tests {
	public class OutlookTests {
		static string outlookDir;

		static Program StartWithOutlook() {
			string dir = Desk.NewDir();
			outlookDir = Path.Combine(dir, "outlook");
			Environment.SetEnvironmentVariable("DESKNOTES_OUTLOOK_DIR", outlookDir);
			return Desk.Start(dir);
		}

		/// <summary>A note copied to Outlook through its menu; returns the item's file.</summary>
		static string Copy(Note note) {
			Desk.Click(note.MyForm, "menuSaveInOutlook_Click");
			Assert.NotNull(note.OutlookEntryID);
			return Path.Combine(outlookDir, note.OutlookEntryID + ".txt");
		}

		[Fact]
		public void CopyToOutlookGivesTheNoteAnItemWithItsText() {
			Program p = StartWithOutlook();
			try {
				Note note = p.Data().CreateNewNote("buy milk", Note.DefaultPosition);
				Assert.EndsWith("buy milk", File.ReadAllText(Copy(note)).TrimEnd());
			} finally { p.Stop(); }
		}

		/// <summary>
		/// Synchronise all takes a text changed in Outlook, and gives Outlook an edit still in a
		/// note's box; the note, left alone then, takes the next change made in Outlook as well,
		/// without a conflict dialog.
		/// </summary>
		[Fact]
		public void SynchronizeAllTakesTheTextChangedInOutlook() {
			Program p = StartWithOutlook();
			int asked = 0;
			Timer t = new Timer();
			t.Interval = 50;
			t.Tick += delegate {
				SynchronizationConflictDlg d = Application.OpenForms.OfType<SynchronizationConflictDlg>().FirstOrDefault(f => f.Visible);
				if (d != null) {
					asked++;
					d.DialogResult = DialogResult.Cancel;
				}
			};
			try {
				Note note = p.Data().CreateNewNote("call Anna", Note.DefaultPosition);
				string item = Copy(note);
				Note typed = p.Data().CreateNewNote("post the letter", Note.DefaultPosition);
				string typedItem = Copy(typed);
				typed.MyForm.txtNote.Text = "post the letter today";
				File.WriteAllText(item, File.ReadAllText(item).Replace("call Anna", "call Anna at noon"));
				// not later than now: the note's deactivation below comes after the time it takes
				File.SetLastWriteTime(item, DateTime.Now);
				Desk.Click(p.Main(), "menuSyncAll_Click");
				Assert.Equal("call Anna at noon", note.MyForm.TextEx.TrimEnd());
				Assert.EndsWith("post the letter today", File.ReadAllText(typedItem).TrimEnd());
				Assert.Equal("post the letter today", typed.PlainText.TrimEnd());
				note.MyForm.NoteForm_Deactivate(null, EventArgs.Empty);
				File.WriteAllText(item, File.ReadAllText(item).Replace("at noon", "at one"));
				File.SetLastWriteTime(item, DateTime.Now.AddMinutes(1));
				t.Start();
				Desk.Click(p.Main(), "menuSyncAll_Click");
				Assert.Equal(0, asked);
				Assert.Equal("call Anna at one", note.MyForm.TextEx.TrimEnd());
			} finally { t.Dispose(); p.Stop(); }
		}

		[Fact]
		public void RemovingANoteRemovesItsItemWhenSoSet() {
			Program p = StartWithOutlook();
			try {
				Settings.Default.RemoveInOutlook = true;
				Note note = p.Data().CreateNewNote("old reminder", Note.DefaultPosition);
				string item = Copy(note);
				Desk.Click(note.MyForm, "menuRemove_Click");
				Assert.False(File.Exists(item));
			} finally { p.Stop(); }
		}
	}
}
