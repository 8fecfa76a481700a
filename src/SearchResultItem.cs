using System.Collections.Generic;
using System.Windows.Forms;

namespace DeskNotes
{
	/// <summary>
	/// A line of the search results: the note's text, and a second column for its category.
	/// </summary>
	internal class SearchResultItem : ListViewItem
	{
		private long id;
		private List<SearchedText> found;
		private ArchivedNoteNode treeNode;

		internal SearchResultItem(string text, long id, List<SearchedText> found) : base(new string[] { text, "" })
		{
			this.id = id;
			this.found = found;
		}

		/// <summary>The tree node of the note, once it has been looked up.</summary>
		internal ArchivedNoteNode TreeNode
		{
			get { return treeNode; }
			set { treeNode = value; }
		}

		internal long ID
		{
			get { return id; }
		}

		/// <summary>The words searched for, to be marked in the note.</summary>
		internal List<SearchedText> SearchedText
		{
			get { return found; }
		}
	}
}
