// SKELETON: replaced by the data set issue.
using System;
using System.Data;
namespace DeskNotes {
	public class ArchivedNotes : DataSet {
		public ArchivedNoteDataTable ArchivedNote { get { return null; } }
		public CategoryDataTable Category { get { return null; } }
		public PositionDataTable Position { get { return null; } }
		public FontDataTable Font { get { return null; } }
		public class ArchivedNoteDataTable : DataTable {
			public ArchivedNoteRow AddArchivedNoteRow(long CategoryID, string text, int textColor, int backColor, DateTime dateArchived, DateTime LastModificationTime) { return null; }
			public void RemoveArchivedNoteRow(ArchivedNoteRow row) { }
		}
		public class CategoryDataTable : DataTable {
			public int Count { get { return 0; } }
			public CategoryRow AddCategoryRow(long parentID, string Name, bool IsExpanded) { return null; }
			public void RemoveCategoryRow(CategoryRow row) { }
		}
		public class PositionDataTable : DataTable {
			public PositionRow AddPositionRow(ArchivedNoteRow parent, int x, int y, int width, int height) { return null; }
			public void RemovePositionRow(PositionRow row) { }
		}
		public class FontDataTable : DataTable {
			public FontRow AddFontRow(string name, float size, bool bold, bool italic, bool strikeout, bool underline, ArchivedNoteRow parent) { return null; }
			public void RemoveFontRow(FontRow row) { }
		}
		public class ArchivedNoteRow : DataRow {
			internal ArchivedNoteRow(DataRowBuilder rb) : base(rb) { }
			public long ID { get; set; }
			public string text { get; set; }
			public long CategoryID { get; set; }
			public DateTime LastModificationTime { get; set; }
			public int backColor { get; set; }
			public int textColor { get; set; }
			public DateTime dateArchived { get; set; }
			public bool IsLastModificationTimeNull() { return false; }
			public bool IsbackColorNull() { return false; }
			public bool IstextColorNull() { return false; }
			public PositionRow[] GetPositionRows() { return null; }
			public FontRow[] GetFontRows() { return null; }
		}
		public class CategoryRow : DataRow {
			internal CategoryRow(DataRowBuilder rb) : base(rb) { }
			public long ID { get; set; }
			public string Name { get; set; }
			public long parentID { get; set; }
			public bool IsExpanded { get; set; }
			public bool IsIsExpandedNull() { return false; }
		}
		public class PositionRow : DataRow {
			internal PositionRow(DataRowBuilder rb) : base(rb) { }
			public int x { get; set; }
			public int y { get; set; }
			public int width { get; set; }
			public int height { get; set; }
		}
		public class FontRow : DataRow {
			internal FontRow(DataRowBuilder rb) : base(rb) { }
			public string name { get; set; }
			public float size { get; set; }
			public bool bold { get; set; }
			public bool italic { get; set; }
			public bool strikeout { get; set; }
			public bool underline { get; set; }
		}
	}
}
