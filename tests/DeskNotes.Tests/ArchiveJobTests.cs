/*
 * Drives the archive window through its handlers, called by name through Desk, instead of real
 * mouse and keyboard input. Each test starts a program on a new folder and opens the window with
 * the tray menu's Archive handler. It then changes the tree or the note editor and usually reopens
 * the window, which saves on close and reads the archive file again, to check what was kept.
 * Settings.Default is shared with every other test, so Start sets again the values these tests
 * rely on. Answer must be armed before the click that shows a message box, because that click
 * returns only once the box is answered.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CoolPrintPreview;
using DeskNotes.Properties;
using Xunit;

namespace DeskNotes.Tests {
	/// <summary>The archive window's jobs, through the handlers of its menus, buttons and keys.</summary>
	public class ArchiveJobTests {
		/// <summary>
		/// The archive file is made only when missing, so a later start on the same folder reads
		/// what an earlier one wrote. Settings.Default outlives each test, so these values are set
		/// again here; with ShowInitialDeskNote off, the desktop note counts asserted below cover
		/// only the notes the tests make.
		/// </summary>
		static Program Start(string dir) {
			string archive = Path.Combine(dir, "archive.xml");
			if (!File.Exists(archive))
				new DeskNotesData().CreateArchiveFile(archive);
			Settings s = Settings.Default;
			s.DragDropToArchive = false;
			s.ShowInitialDeskNote = false;
			s.SelectedNodeId = -1;
			return Desk.Start(dir);
		}

		/// <summary>The tray menu's Archive.</summary>
		static ArchiveForm Open(Program p) {
			// Pump processes the messages the click left queued before the archiveForm field is
			// read.
			Desk.Click(p.Main(), "menuArchive_Click");
			Desk.Pump();
			return p.Data().archiveForm;
		}

		/// <summary>Closes the window (saving a modified archive) and reads it again from the file.</summary>
		static ArchiveForm Reopen(Program p, ArchiveForm f) {
			// The window returned is a new one read from the file, so callers overwrite f with it
			// and must find their nodes again through it.
			f.Close();
			Desk.Pump();
			return Open(p);
		}

		static TreeView Tree(ArchiveForm f) { return Desk.Get<TreeView>(f, "treeArchive"); }
		/// <summary>
		/// Root is the tree's first top-level node cast to a category; it throws if that node is of
		/// any other kind.
		/// </summary>
		static CategoryNode Root(ArchiveForm f) { return (CategoryNode)Tree(f).Nodes[0]; }
		/// <summary>
		/// Find returns the first node in pre-order whose text contains the given part, and throws
		/// when no node does.
		/// </summary>
		static TreeNode Find(ArchiveForm f, string text) { return All(Tree(f).Nodes).First(n => n.Text.Contains(text)); }
		/// <summary>
		/// Each node is yielded before its descendants, so for a tree with one root the root comes
		/// first, which the Skip(1) calls below drop.
		/// </summary>
		static IEnumerable<TreeNode> All(TreeNodeCollection nodes) {
			return nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(All(n.Nodes)));
		}

		/// <summary>Archives a new desktop note into the selected category.</summary>
		static ArchivedNoteNode Archive(Program p, ArchiveForm f, string text) {
			// Archive puts the note into the selected category and selects its new node, which
			// this cast relies on; a selection of any other kind throws.
			f.Archive(p.Data().CreateNewNote(text, new Rectangle(100, 100, 200, 200)));
			return (ArchivedNoteNode)Tree(f).SelectedNode;
		}

		/// <summary>Types a label into the tree's label editor and ends the edit.</summary>
		static void Type(ArchiveForm f, TreeNode node, string label, bool cancel = false) {
			// NewCategory leaves the new node already editing its label, so BeginEdit is called
			// only when no edit is running.
			if (!node.IsEditing)
				node.BeginEdit();
			// edit_text_box is the tree's private label editor, reached by reflection; the label
			// is set there, and EndEdit with cancel true keeps the old name.
			Desk.Get<TextBox>(Tree(f), "edit_text_box").Text = label;
			node.EndEdit(cancel);
			Desk.Pump();
		}

		/// <summary>New category under the selected one, renamed at once.</summary>
		static CategoryNode NewCategory(ArchiveForm f, TreeNode parent, string name) {
			// The menu adds the category under the selected node and then selects the new node,
			// which is already editing its label.
			Tree(f).SelectedNode = parent;
			Desk.Click(f, "menuNewCategory_Click");
			CategoryNode cat = (CategoryNode)Tree(f).SelectedNode;
			Assert.True(cat.IsEditing);
			Type(f, cat, name);
			return cat;
		}

		/// <summary>Answers the next message box (Mono's is a Form) with Yes or No.</summary>
		static void Answer(bool yes) {
			// A message box blocks the click that shows it, so this timer answers it: it is
			// started before the click, polls every 50 ms and disposes itself at the first visible
			// box, so it answers one box only.
			Timer t = new Timer();
			t.Interval = 50;
			t.Tick += delegate {
				Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(b => b.Visible && b.GetType().Name == "MessageBoxForm");
				if (box != null) {
					t.Dispose();
					Desk.Call(box, yes ? "YesClick" : "NoClick", null, EventArgs.Empty);
				}
			};
			t.Start();
		}

		[Fact]
		public void NewCategoryIsRenamedAtOnceAndRenamesAreReadBack() {
			Program p = Start(Desk.NewDir());
			try {
				ArchiveForm f = Open(p);
				CategoryNode work = NewCategory(f, Root(f), "Work");
				// The trailing star in the title marks an archive with unsaved changes.
				Assert.EndsWith(" *", f.Text);
				CategoryNode home = NewCategory(f, Root(f), "Home");
				// a cancelled edit keeps the name; a note's label can't be edited
				Type(f, home, "Garden", true);
				Tree(f).SelectedNode = work;
				ArchivedNoteNode note = Archive(p, f, "pay the rent");
				// BeginEdit on a note node starts no edit.
				note.BeginEdit();
				Assert.False(note.IsEditing);
				Type(f, work, "Office");

				// Closing saves, so the names and order below come from the file: Office keeps the
				// rename, and Home ignores the cancelled Garden.
				f = Reopen(p, f);
				Assert.Equal(new[] { "Office", "Home" }, Root(f).Nodes.Cast<TreeNode>().Where(n => n is CategoryNode).Select(n => n.Text));
				Assert.Contains("pay the rent", Find(f, "Office").Nodes[0].Text);
			} finally { p.Stop(); }
		}

		[Fact]
		public void RemovedCategoryTakesItsSubcategoriesAndNotes() {
			Program p = Start(Desk.NewDir());
			try {
				ArchiveForm f = Open(p);
				CategoryNode old = NewCategory(f, Root(f), "Old");
				Archive(p, f, "old bill");
				NewCategory(f, old, "Older");
				Archive(p, f, "older bill");
				// Each Archive goes into the selection of that moment, so the tree is now Root
				// holding Old (old bill, and Older with older bill) and kept bill directly under
				// Root.
				Tree(f).SelectedNode = Root(f);
				Archive(p, f, "kept bill");

				// No keeps the category
				Tree(f).SelectedNode = old;
				// No leaves Old where it was; Yes removes it together with everything below it.
				Answer(false);
				Desk.Click(f, "menuRemoveCategory_Click");
				Assert.Same(Root(f), old.Parent);
				Answer(true);
				Desk.Click(f, "menuRemoveCategory_Click");
				// A null TreeView shows that the node left the tree; the selection falls back to
				// the root, and of the three archived rows only kept bill's is left.
				Assert.Null(old.TreeView);
				Assert.Same(Root(f), Tree(f).SelectedNode);
				Assert.Single(p.Data().Archive.ArchivedNote.Rows.Cast<ArchivedNotes.ArchivedNoteRow>());
				// The single item that the search for old returns is not a result, so neither
				// removed note is still found.
				Assert.IsNotType<SearchResultItem>(Assert.Single(SearchTests.Search(f, "old").Items));
				Desk.Click(f, "btnSave_Click");

				f = Reopen(p, f);
				// Skip(1) drops the root, which leaves only kept bill after the save and reload.
				Assert.Equal(new[] { "kept bill" }, All(Tree(f).Nodes).Skip(1).Select(n => n.Text.Trim()));
			} finally { p.Stop(); }
		}

		/// <summary>The end of a drag onto a node of the tree.</summary>
		static void Drop(ArchiveForm f, object data, TreeNode target) {
			// DragEventArgs carries screen coordinates, so the centre of the target's bounds is
			// turned from tree coordinates into a screen point where the handler places the drop.
			Rectangle b = target.Bounds;
			Point at = Tree(f).PointToScreen(new Point(b.Left + b.Width / 2, b.Top + b.Height / 2));
			DragEventArgs e = new DragEventArgs(new DataObject(data), 0, at.X, at.Y, DragDropEffects.Move, DragDropEffects.Move);
			Desk.Call(f, "treeArchive_DragDrop", Tree(f), e);
		}

		[Fact]
		public void NoteAndCategoryDroppedOnAnotherCategoryMoveThere() {
			Program p = Start(Desk.NewDir());
			try {
				ArchiveForm f = Open(p);
				CategoryNode a = NewCategory(f, Root(f), "Alpha");
				ArchivedNoteNode note = Archive(p, f, "moving note");
				CategoryNode b = NewCategory(f, Root(f), "Beta");
				CategoryNode c = NewCategory(f, a, "Gamma");
				Archive(p, f, "gamma note");
				// Saving first means that the star asserted after the drop comes from the drop
				// itself.
				Desk.Click(f, "btnSave_Click");

				// The tree is Root holding Alpha (moving note, and Gamma with gamma note) and
				// Beta; each drop moves a node under Beta.
				Drop(f, note, b);
				Assert.Same(b, note.Parent);
				Assert.EndsWith(" *", f.Text);
				Drop(f, c, b);
				Assert.Same(b, c.Parent);
				// a desktop note dropped on the tree is found at once
				Drop(f, p.Data().CreateNewNote("dropped note", new Rectangle(100, 100, 200, 200)), Root(f));
				Assert.IsType<SearchResultItem>(Assert.Single(SearchTests.Search(f, "dropped").Items));

				f = Reopen(p, f);
				TreeNode beta = Find(f, "Beta");
				// Gamma took its own note along, and Alpha is left with nothing.
				Assert.Equal(new[] { "Gamma", "moving note" }, beta.Nodes.Cast<TreeNode>().Select(n => n.Text.Trim()));
				Assert.Contains("gamma note", beta.Nodes[0].Nodes[0].Text);
				Assert.Empty(Find(f, "Alpha").Nodes);
			} finally { p.Stop(); }
		}

		[Fact]
		public void EditedNoteIsMarkedUntilSavedWithCtrlSOrTheMenu() {
			Program p = Start(Desk.NewDir());
			try {
				ArchiveForm f = Open(p);
				ArchivedNoteNode note = Archive(p, f, "first draft");
				// After a save the Save button is off and the note shows the plain note image.
				Desk.Click(f, "btnSave_Click");
				ToolStripButton save = Desk.Get<ToolStripButton>(f, "btnSave");
				Assert.False(save.Enabled);
				Assert.Equal(ArchiveForm.NOTE_IMAGE, note.ImageIndex);

				RichTextBox txt = Desk.Get<RichTextBox>(f, "txtNote");
				// Any change to the editor's text marks the selected note as edited: changed
				// image, Save on, and a star in the title.
				txt.Text = "second draft";
				Assert.True(note.Edited);
				Assert.Equal(ArchiveForm.NOTE_CHANGED_IMAGE, note.ImageIndex);
				Assert.True(save.Enabled);
				Assert.EndsWith(" *", f.Text);
				// Ctrl+S in the editor writes the archive file at once, which clears the edit mark
				// and the star.
				Desk.Call(f, "txtNote_KeyDown", txt, new KeyEventArgs(Keys.Control | Keys.S));
				Assert.False(note.Edited);
				Assert.False(f.Text.EndsWith(" *"));
				Assert.Contains("second draft", File.ReadAllText(Settings.Default.ArchiveFile));

				// the toolbar's Bold (Ctrl+B) is an edit too
				string saved = File.ReadAllText(Settings.Default.ArchiveFile);
				// With all text selected, Ctrl+B makes it bold, and the file differs after the
				// menu save, so formatting is stored and not only the text.
				txt.SelectAll();
				Desk.Call(f, "txtNote_KeyDown", txt, new KeyEventArgs(Keys.Control | Keys.B));
				Assert.True(txt.SelectionFont.Bold);
				Assert.True(note.Edited);
				Desk.Click(f, "mnuSave_Click");
				Assert.False(save.Enabled);
				Assert.NotEqual(saved, File.ReadAllText(Settings.Default.ArchiveFile));

				// so is Ctrl+plus, and plain text dropped at the caret keeps the bold
				Desk.Call(f, "txtNote_KeyDown", txt, new KeyEventArgs(Keys.Control | Keys.Oemplus));
				Assert.True(note.Edited);
				txt.Select(0, 0);
				// Dropping "my " at caret 0 gives "my second draft"; Select(5, 3) covers "con",
				// which was bold before the drop and still is.
				Desk.Call(f, "txtNote_DragDrop", txt, new DragEventArgs(new DataObject(DataFormats.Text, "my "), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy));
				Assert.StartsWith("my second draft", txt.Text);
				txt.Select(5, 3);
				Assert.True(txt.SelectionFont.Bold);

				// Ctrl+B on a selection of mixed fonts leaves it as it is
				txt.Select(0, 3);
				txt.SelectionFont = new Font("Arial", 30);
				txt.Select(0, 8);
				Desk.Call(f, "txtNote_KeyDown", txt, new KeyEventArgs(Keys.Control | Keys.B));
				txt.Select(5, 3);
				Assert.True(txt.SelectionFont.Bold);

				// with a category selected, typing and the editor's Print reach no note
				Tree(f).SelectedNode = Root(f);
				txt.Text = "stray";
				Desk.Click(f, "printStripMenuItem_Click");
				Desk.Click(f, "mnuSave_Click");
				Assert.DoesNotContain("stray", File.ReadAllText(Settings.Default.ArchiveFile));
			} finally { p.Stop(); }
		}

		[Fact]
		public void NotesGoBackToTheDesktopAreCopiedOrRemoved() {
			Program p = Start(Desk.NewDir());
			try {
				ArchiveForm f = Open(p);
				ArchivedNoteNode copied = Archive(p, f, "copy me");
				ArchivedNoteNode moved = Archive(p, f, "move me");
				ArchivedNoteNode removed = Archive(p, f, "remove me");
				Desk.Click(f, "btnSave_Click");
				// A count of 0 shows that archiving took each new note off the desktop.
				Assert.Equal(0, p.Data().Count);

				// Copy keeps the node in the tree; Move takes it out and selects the root; Remove
				// deletes it, so the search for move finds no result.
				Tree(f).SelectedNode = copied;
				Desk.Click(f, "menuCopyToDesktop_Click");
				Tree(f).SelectedNode = moved;
				Desk.Click(f, "MenuMoveToDesktop");
				Assert.Null(moved.TreeView);
				Assert.Same(Root(f), Tree(f).SelectedNode);
				Tree(f).SelectedNode = removed;
				Desk.Click(f, "menuRemoveNote_Click");
				Assert.Null(removed.TreeView);
				Assert.IsNotType<SearchResultItem>(Assert.Single(SearchTests.Search(f, "move").Items));

				Note[] desk = new Note[p.Data().Count];
				p.Data().CopyTo(desk);
				// The desktop holds the copied note and the moved note, in that order, and both
				// are shown.
				Assert.Equal(new[] { "copy me", "move me" }, desk.Select(n => n.Text.Trim()));
				Assert.True(desk.All(n => n.MyForm.Visible));

				f = Reopen(p, f);
				// After the close saved the archive, only copy me is left in it.
				Assert.Equal(new[] { "copy me" }, All(Tree(f).Nodes).Skip(1).Select(n => n.Text.Trim()));
			} finally { p.Stop(); }
		}

		[Fact]
		public void ToolbarAndStatusBarHideAndShowAndCtrlNMakesADesktopNote() {
			Program p = Start(Desk.NewDir());
			try {
				ArchiveForm f = Open(p);
				// Each pair is a menu item and the strip it shows or hides; the context menu's
				// Opening handler sets the item's tick from the strip, and each click toggles the
				// strip.
				foreach (string[] bar in new[] { new[] { "toolbarStripMenuItem", "toolStripRTF" }, new[] { "statusbarStripMenuItem", "statusStrip1" } }) {
					ToolStripMenuItem item = Desk.Get<ToolStripMenuItem>(f, bar[0]);
					Control strip = Desk.Get<Control>(f, bar[1]);
					Desk.Call(f, "ctxMenuArchNote_Opening", null, null);
					Assert.True(item.Checked);
					item.PerformClick();
					Assert.False(strip.Visible);
					Desk.Call(f, "ctxMenuArchNote_Opening", null, null);
					Assert.False(item.Checked);
					item.PerformClick();
					Assert.True(strip.Visible);
				}

				// Ctrl+N in the archive window suppresses the key and makes one desktop note.
				KeyEventArgs key = new KeyEventArgs(Keys.Control | Keys.N);
				Desk.Call(f, "ArchiveForm_KeyDown", f, key);
				Assert.True(key.SuppressKeyPress);
				Assert.Equal(1, p.Data().Count);
			} finally { p.Stop(); }
		}

		/// <summary>
		/// Colour 1 of the RTF colour table is pure red and the text uses it, so red pixels in the
		/// preview can come only from this note.
		/// </summary>
		const string RedNote = @"{\rtf1\ansi{\fonttbl{\f0 Arial;}}{\colortbl;\red255\green0\blue0;}\f0\fs24\cf1 Red note text\par}";

		[Fact]
		public void CategoryPrintPreviewShowsTheNotesOfItsSubcategories() {
			// Settings.Default is shared, so margins stored by earlier runs are cleared first.
			Settings.Default.PrintMargins = null;
			Program p = Start(Desk.NewDir());
			try {
				ArchiveForm f = Open(p);
				// a long note outside the category would take two pages of its own
				Archive(p, f, string.Join("\n", Enumerable.Range(1, 100).Select(i => "Line " + i)));
				CategoryNode cat = NewCategory(f, Root(f), "Printed");
				NewCategory(f, cat, "Inner");
				// The note goes into Inner, which NewCategory left selected, so the category
				// itself holds no note directly.
				Archive(p, f, RedNote);
				Tree(f).SelectedNode = cat;
				Desk.Click(f, "menuPrintPreview_Click");
				// The preview opens without blocking the click, so it is found among the open
				// forms and given a Pump to draw its pages.
				CoolPrintPreviewDialog dlg = Application.OpenForms.OfType<CoolPrintPreviewDialog>().Single();
				Desk.Pump();
				Bitmap page = new Bitmap(Assert.Single(Desk.Get<CoolPrintPreviewControl>(dlg, "preview").Pages));
				// The test counts every pixel of the single page with red above 200 and green and
				// blue below 80; more than 10 means the red text was drawn.
				int red = Enumerable.Range(0, page.Width * page.Height).Select(i => page.GetPixel(i % page.Width, i / page.Width)).Count(c => c.R > 200 && c.G < 80 && c.B < 80);
				Assert.True(red > 10);
			} finally { p.Stop(); }
		}
	}
}
