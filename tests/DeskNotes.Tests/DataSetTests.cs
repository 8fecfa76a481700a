/*
 * Checks that DeskNotesData keeps notes, positions and archive categories across separate reads of
 * the same folder, and that orphan clean-up runs only while the OrphansRemoved setting is false.
 * Open reads a folder as the program does. It first sets the file paths in Settings.Default, where
 * DeskNotesData reads them, then calls OpenDataSet before ReadAllData. It stops the autosave timer
 * so that it writes into no later test's files.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DeskNotes.Properties;
using Xunit;

namespace DeskNotes.Tests {
	public class DataSetTests {
		/// <summary>A DeskNotesData on a new data file in a folder of its own, read as Program does.</summary>
		static DeskNotesData Open(string dir) {
			Settings s = Settings.Default;
			s.DataFile = Path.Combine(dir, "notes.xml");
			s.ArchiveFile = Path.Combine(dir, "archive.xml");
			DeskNotesData d = new DeskNotesData();
			// The archive file is made only together with a new data file, so a second Open on the
			// folder reads both files as they were left.
			if (!File.Exists(s.DataFile)) {
				d.CreateNewDataSet(s.DataFile);
				d.CreateArchiveFile(s.ArchiveFile);
			}
			d.OpenDataSet();
			d.ReadAllData();
			// no autosave into the data files of later tests
			System.Timers.Timer autosave = Desk.Get<System.Timers.Timer>(d, "saveTimer");
			if (autosave != null)
				autosave.Stop();
			return d;
		}

		[Fact]
		public void NotesAreKept() {
			string dir = Desk.NewDir();
			// An alarm two days ahead at 9:00; the second start must return exactly this value.
			DateTime alarm = DateTime.Today.AddDays(2).AddHours(9);
			Program p = Desk.Start(dir);
			try {
				Note a = p.Data().CreateNewNote("first note", new Rectangle(10, 20, 200, 150));
				a.BackgroundColor = Color.LightBlue;
				a.Alarm = alarm;
				p.Data().CreateNewNote("second note", new Rectangle(300, 40, 180, 120));
			} finally {
				p.Stop();
			}

			// A second start on the same folder reads what the first one saved at Stop.
			p = Desk.Start(dir);
			try {
				List<Note> notes = Desk.Get<List<Note>>(p.Data(), "notes");
				Assert.Equal(2, notes.Count);
				Note first = notes.Find(n => n.Text.Contains("first note"));
				Note second = notes.Find(n => n.Text.Contains("second note"));
				Assert.Equal(new Rectangle(10, 20, 200, 150), first.Position);
				Assert.Equal(Color.LightBlue.ToArgb(), first.BackgroundColor.ToArgb());
				Assert.Equal(alarm, first.Alarm);
				Assert.False(second.HasAlarm);
				Assert.Equal(new Rectangle(300, 40, 180, 120), second.Position);
				// saved again, the note keeps its rectangle
				Desk.Click(first.MyForm, "menuSave_Click");
				Assert.Equal(new Rectangle(10, 20, 200, 150), first.Position);

				// a note made after the reload gets an ID of its own
				p.Data().CreateNewNote("third note", Note.DefaultPosition);
				Assert.Equal(3, notes.Select(n => n.ID).Distinct().Count());
				Assert.Equal(3, p.Data()._DeskNote.Count);
			} finally {
				p.Stop();
			}
		}

		[Fact]
		public void OrphansAreRemovedOnce() {
			string dir = Desk.NewDir();
			DeskNoteDB db = new DeskNoteDB();
			// One note with a position row tied to it, plus a position row and a font row that
			// belong to no note; these two are the orphans.
			DeskNoteDB.DeskNoteRow note = db._DeskNote.AddDeskNoteRow(DateTime.MinValue, 0, 0,
				false, false, "kept", 1.0, null, DateTime.Now, DateTime.Now, false, false);
			note.SetalarmNull();
			db.position.AddpositionRow(note, 1, 2, 3, 4);
			db.position.Rows.Add(db.position.NewRow());
			db.font.Rows.Add(db.font.NewRow());
			db.WriteXml(Path.Combine(dir, "notes.xml"), System.Data.XmlWriteMode.WriteSchema);

			// once done, the clean-up is not run again
			Settings.Default.OrphansRemoved = true;
			DeskNotesData d = Open(dir);
			// With the flag already true, CleanOrphans changes nothing, so both position rows
			// stay.
			d.CleanOrphans();
			Assert.Equal(2, d.position.Rows.Count);

			Settings.Default.OrphansRemoved = false;
			// With the flag false the clean-up runs and sets the flag.
			d.CleanOrphans();
			Assert.True(Settings.Default.OrphansRemoved);

			// Read again from the file, only the note's own position row is left and no font row
			// remains, so the removal reached the file; AddpositionRow(note, 1, 2, 3, 4) gives the
			// rectangle (1, 2, 3, 4).
			DeskNotesData e = Open(dir);
			Assert.Equal(1, e.position.Rows.Count);
			Assert.Equal(0, e.font.Rows.Count);
			Note kept = Desk.Get<List<Note>>(e, "notes")[0];
			Assert.Equal(new Rectangle(1, 2, 3, 4), kept.Position);
		}

		[Fact]
		public void ArchiveCategoriesReadBack() {
			string dir = Desk.NewDir();
			DeskNotesData d = Open(dir);
			Assert.True(d.LoadArchive());
			TreeNode selected = null;
			// The tree comes from the new archive file; the child is added both to the tree and to
			// the archive data, which is then written straight to the archive file.
			CategoryNode root = d.CreateTreeFromArchive(ref selected);
			CategoryNode child = new CategoryNode("child");
			root.Nodes.Add(child);
			d.AddArchiveCategory(child);
			d.Archive.WriteXml(Settings.Default.ArchiveFile, System.Data.XmlWriteMode.WriteSchema);

			// the root made in the first session is found with its child after a reload
			DeskNotesData e = Open(dir);
			Assert.True(e.LoadArchive());
			// A fresh instance reads that file, and its root has exactly that one child.
			root = e.CreateTreeFromArchive(ref selected);
			Assert.Equal("child", Assert.Single(root.Nodes.Cast<TreeNode>()).Text);
		}
	}
}
