// SKELETON: replaced by the archive search issue.
using System.Collections.Generic;
using System.ComponentModel;
namespace DeskNotes {
	internal class SearchableArchive {
		internal string Filename { set { } }
		internal void FillData(string archiveFile, ProgressChangedEventHandler progress, RunWorkerCompletedEventHandler completed) { }
		internal void Open() { }
		internal void Save() { }
		internal void Dispose() { }
		internal void Update(string text, long id) { }
		internal void Add(string text, long id) { }
		internal void Remove(long id) { }
		internal SearchableArchiveDB.NotesRow[] Search(string text, ref List<SearchedText> found) { return null; }
	}
}
