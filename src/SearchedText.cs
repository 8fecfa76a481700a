// SKELETON: replaced by the archive search issue.
namespace DeskNotes {
	internal class SearchedText {
		internal string searchTerm;
		internal int selectionStart;
		internal int length;
		internal string selectedRtf;
		internal void Selection(int start, int length, string rtf) { }
	}
}
