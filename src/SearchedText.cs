namespace DeskNotes
{
	/// <summary>
	/// One word of a search. Selection keeps where the word was marked in the note and the RTF that
	/// the mark covered, so that the mark can be taken off again.
	/// </summary>
	internal class SearchedText
	{
		internal string searchTerm;
		internal int selectionStart;
		internal int length;
		internal string selectedRtf;

		internal SearchedText(string term)
		{
			searchTerm = term;
		}

		internal void Selection(int start, int length, string rtf)
		{
			selectionStart = start;
			this.length = length;
			selectedRtf = rtf;
		}
	}
}
