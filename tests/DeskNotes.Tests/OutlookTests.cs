using System;
using System.IO;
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

		[Fact]
		public void SynchronizeAllTakesTheTextChangedInOutlook() {
			Program p = StartWithOutlook();
			try {
				Note note = p.Data().CreateNewNote("call Anna", Note.DefaultPosition);
				string item = Copy(note);
				File.WriteAllText(item, File.ReadAllText(item).Replace("call Anna", "call Anna at noon"));
				File.SetLastWriteTime(item, DateTime.Now.AddMinutes(1));
				Desk.Click(p.Main(), "menuSyncAll_Click");
				Assert.Equal("call Anna at noon", note.MyForm.TextEx.TrimEnd());
			} finally { p.Stop(); }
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
