// SKELETON: replaced by the archive search issue.
using System.Collections.Generic;
using System.Windows.Forms;
namespace DeskNotes {
	internal class SearchResultItem : ListViewItem {
		internal SearchResultItem(string text, long id, List<SearchedText> found) { }
		internal ArchivedNoteNode TreeNode { get; set; }
		internal long ID { get { return 0; } }
		internal List<SearchedText> SearchedText { get { return null; } }
	}
}
