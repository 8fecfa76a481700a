// SKELETON: replaced by the data set issue.
using System;
using System.Data;
namespace DeskNotes {
	public class DeskNoteDB : DataSet {
		public DeskNoteDataTable _DeskNote { get { return null; } }
		public positionDataTable position { get { return null; } }
		public fontDataTable font { get { return null; } }
		public class DeskNoteDataTable : DataTable {
			public int Count { get { return 0; } }
			public DeskNoteRow AddDeskNoteRow(DateTime alarm, int backColor, int textColor, bool onTop, bool hidden, string text, double opacity, string OutlookEntryID, DateTime LastModificationTime, DateTime SyncTime, bool switchable, bool ShowFormatting) { return null; }
		}
		public class positionDataTable : DataTable {
			public positionRow AddpositionRow(DeskNoteRow parent, int x, int y, int width, int height) { return null; }
		}
		public class fontDataTable : DataTable { }
		public class DeskNoteRow : DataRow {
			internal DeskNoteRow(DataRowBuilder rb) : base(rb) { }
			public long ID { get; set; }
			public DateTime alarm { get; set; }
			public int backColor { get; set; }
			public int textColor { get; set; }
			public bool onTop { get; set; }
			public bool hidden { get; set; }
			public string text { get; set; }
			public double opacity { get; set; }
			public string OutlookEntryID { get; set; }
			public DateTime LastModificationTime { get; set; }
			public DateTime SyncTime { get; set; }
			public bool switchable { get; set; }
			public bool ShowFormatting { get; set; }
			public bool IsalarmNull() { return false; }
			public void SetalarmNull() { }
			public bool IsbackColorNull() { return false; }
			public bool IstextColorNull() { return false; }
			public bool IsonTopNull() { return false; }
			public bool IshiddenNull() { return false; }
			public bool IsswitchableNull() { return false; }
			public bool IsopacityNull() { return false; }
			public bool IsLastModificationTimeNull() { return false; }
			public bool IsSyncTimeNull() { return false; }
			public bool IsShowFormattingNull() { return false; }
			public bool IstextNull() { return false; }
			public positionRow[] GetpositionRows() { return null; }
			public fontRow[] GetfontRows() { return null; }
		}
		public class positionRow : DataRow {
			internal positionRow(DataRowBuilder rb) : base(rb) { }
			public int x { get; set; }
			public int y { get; set; }
			public int width { get; set; }
			public int height { get; set; }
		}
		public class fontRow : DataRow {
			internal fontRow(DataRowBuilder rb) : base(rb) { }
			public string name { get; set; }
			public float size { get; set; }
			public bool bold { get; set; }
			public bool italic { get; set; }
			public bool strikeout { get; set; }
			public bool underline { get; set; }
		}
	}
}
