/*
 * Exercises the archive window's search against the running program. Each test starts the app in a
 * fresh folder that has an archive file, archives notes through the note menu, then fills the
 * search box and calls Search. It then checks the result list, the note text box or the saved
 * archive file. Helpers pump messages after clicks so the window's handlers have run before
 * anything is checked. Each test stops the program in finally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DeskNotes.Properties;
using Xunit;

namespace DeskNotes.Tests {
	public class SearchTests {
		static Program StartWithArchive(string dir) {
			string archive = Path.Combine(dir, "archive.xml");
			// The archive is created only when it is missing, so the second start in the restart
			// test keeps the notes archived by the first.
			if (!File.Exists(archive))
				new DeskNotesData().CreateArchiveFile(archive);
			Settings.Default.DragDropToArchive = false;
			return Desk.Start(dir);
		}

		/// <summary>The note menu's Archive, without drag and drop.</summary>
		static ArchiveForm Archive(Program p, string text) {
			Note note = p.Data().CreateNewNote(text, Note.DefaultPosition);
			// Pumping lets the click's pending window messages run before archiveForm is read.
			Desk.Click(note.MyForm, "menuArchive_Click");
			Desk.Pump();
			return p.Data().archiveForm;
		}

		internal static ListView Search(ArchiveForm f, string query) {
			Desk.Get<TextBox>(f, "txtSearch").Text = query;
			f.Search();
			Desk.Pump();
			return Desk.Get<ListView>(f, "listSearch");
		}

		[Fact]
		public void ArchivedNoteLeavesTheDesktopAndIsSavedInTheArchive() {
			string dir = Desk.NewDir();
			Program p = StartWithArchive(dir);
			try {
				int before = p.Data().Count;
				ArchiveForm f = Archive(p, "pelican harbour");
				// The count equals the one from before, so the new note was created and then taken
				// off the desktop.
				Assert.Equal(before, p.Data().Count);
				// the tray's Archive shows the same window
				Desk.Click(p.Main(), "menuArchive_Click");
				Assert.Same(f, Assert.Single(Application.OpenForms.OfType<ArchiveForm>()));
				Desk.Click(f, "btnSave_Click");
				Assert.Contains("pelican harbour", File.ReadAllText(Settings.Default.ArchiveFile));
			} finally { p.Stop(); }
		}

		[Fact]
		public void SearchFindsTheNoteWithEveryWordAndMarksThem() {
			Program p = StartWithArchive(Desk.NewDir());
			try {
				Archive(p, "red apple pie");
				ArchiveForm f = Archive(p, "car red");
				// "car red" lacks apple and matching ignores case, so only "red apple pie" is a
				// hit.
				ListView list = Search(f, "APPLE red");
				SearchResultItem hit = Assert.IsType<SearchResultItem>(Assert.Single(list.Items));
				Assert.Contains("apple", hit.Text);
				RichTextBox txt = Desk.Get<RichTextBox>(f, "txtNote");
				// There is one mark per query word. Each mark's start and length must cover its
				// word in the shown text, compared without case.
				Assert.Equal(2, hit.SearchedText.Count);
				foreach (SearchedText word in hit.SearchedText) {
					Assert.Equal(word.searchTerm, txt.Text.Substring(word.selectionStart, word.length), StringComparer.OrdinalIgnoreCase);
					Assert.NotNull(word.selectedRtf);
				}

				// the other hit's note, selected in the tree, keeps its text when entered
				list = Search(f, "red");
				// "red" hits both notes. Exactly one item is unselected, and it belongs to the
				// note not shown.
				SearchResultItem other = list.Items.Cast<SearchResultItem>().Single(i => !i.Selected);
				TreeView tree = Desk.Get<TreeView>(f, "treeArchive");
				// LookUpArchivedNode is private, so it is reached by reflection with the tree's
				// root nodes and the hit's ID.
				tree.SelectedNode = (TreeNode)Desk.Call(f, "LookUpArchivedNode", tree.Nodes, other.ID);
				string text = txt.Text;
				txt.Focus();
				Desk.Pump();
				Assert.Equal(text, txt.Text);
			} finally { p.Stop(); }
		}

		[Fact]
		public void EditAfterASearchHitIsSavedWithoutMarks() {
			Program p = StartWithArchive(Desk.NewDir());
			try {
				ArchiveForm f = Archive(p, "quiet pelican harbour\n");
				Search(f, "pelican");
				RichTextBox txt = Desk.Get<RichTextBox>(f, "txtNote");
				txt.Focus();
				// a click on the empty line below the text
				MouseEventArgs click = new MouseEventArgs(MouseButtons.Left, 1, 30, 50, 0);
				Desk.Call(txt, "OnMouseDown", click);
				Desk.Call(txt, "OnMouseUp", click);
				txt.SelectedText = "zebra";
				Desk.Click(f, "btnSave_Click");
				string saved = File.ReadAllText(Settings.Default.ArchiveFile);
				Assert.Contains("zebra", saved);
				// The marks' colour-table entry must not be saved with the edit.
				Assert.DoesNotContain(@"\red173\green216\blue230", saved);
			} finally { p.Stop(); }
		}

		[Fact]
		public void IndexFollowsEditsAndRemovals() {
			Program p = StartWithArchive(Desk.NewDir());
			try {
				ArchiveForm f = Archive(p, "old words");
				Desk.Get<RichTextBox>(f, "txtNote").Text = "fresh words";
				Desk.Click(f, "btnSave_Click");
				Assert.IsType<SearchResultItem>(Assert.Single(Search(f, "fresh").Items));
				// A search without hits still shows one item, and that item is not a
				// SearchResultItem.
				Assert.IsNotType<SearchResultItem>(Assert.Single(Search(f, "old").Items));

				Desk.Click(f, "menuRemoveNote_Click");
				Assert.IsNotType<SearchResultItem>(Assert.Single(Search(f, "fresh").Items));
			} finally { p.Stop(); }
		}

		[Fact]
		public void IndexRebuiltAtStartFindsNotesOfAnEarlierRun() {
			string dir = Desk.NewDir();
			Program p = StartWithArchive(dir);
			try {
				Desk.Click(Archive(p, "zebra stripes"), "btnSave_Click");
			} finally { p.Stop(); }

			p = StartWithArchive(dir);
			try {
				// The second start rebuilds the index in the background. This waits up to 200 × 50
				// ms, which is 10 s, pumping messages until indexReady is set.
				for (int i = 0; i < 200 && !Desk.Get<bool>(p.Data(), "indexReady"); i++) {
					Desk.Pump();
					Thread.Sleep(50);
				}
				Desk.Click(p.Main(), "menuArchive_Click");
				Desk.Pump();
				// "Zebra" against the stored "zebra stripes" shows that the rebuilt index also
				// ignores case.
				ListView list = Search(p.Data().archiveForm, "Zebra");
				Assert.Contains("zebra stripes", Assert.IsType<SearchResultItem>(Assert.Single(list.Items)).Text);
			} finally { p.Stop(); }
		}
	}
}
