// SKELETON: replaced by the data set issue.
using System.Data;
namespace DeskNotes {
	public class SearchableArchiveDB : DataSet {
		public class NotesRow : DataRow {
			internal NotesRow(DataRowBuilder rb) : base(rb) { }
			public long ID { get; set; }
			public string text { get; set; }
		}
	}
}
