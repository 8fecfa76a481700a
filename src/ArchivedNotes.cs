using System;
using System.Data;

namespace DeskNotes
{
	/// <summary>
	/// Typed data set of the archive: the category tree (Category, the hidden root has parentID
	/// -1), the archived notes, and their Position and Font rows linked by ArchivedNote_Id.
	/// </summary>
	public class ArchivedNotes : DataSet
	{
		private CategoryDataTable tableCategory;
		private ArchivedNoteDataTable tableArchivedNote;
		private PositionDataTable tablePosition;
		private FontDataTable tableFont;

		public ArchivedNotes()
		{
			DataSetName = "ArchivedNotes";
			tableCategory = new CategoryDataTable();
			Tables.Add(tableCategory);
			tableArchivedNote = new ArchivedNoteDataTable();
			Tables.Add(tableArchivedNote);
			tablePosition = new PositionDataTable();
			Tables.Add(tablePosition);
			tableFont = new FontDataTable();
			Tables.Add(tableFont);
			// Relations without constraints: Mono reads a file's keyref constraints only into new
			// tables, not into the ones built here.
			Relations.Add(new DataRelation("ArchivedNote_Position",
				tableArchivedNote.columnID, tablePosition.columnArchivedNote_Id, false));
			Relations.Add(new DataRelation("ArchivedNote_Font",
				tableArchivedNote.columnID, tableFont.columnArchivedNote_Id, false));
		}

		public CategoryDataTable Category
		{
			get { return tableCategory; }
		}

		public ArchivedNoteDataTable ArchivedNote
		{
			get { return tableArchivedNote; }
		}

		public PositionDataTable Position
		{
			get { return tablePosition; }
		}

		public FontDataTable Font
		{
			get { return tableFont; }
		}

		/// <summary>
		/// The value of a column, or StrongTypingException when it is null.
		/// </summary>
		private static object Value(DataRow row, DataColumn column)
		{
			if (row.IsNull(column))
				throw new StrongTypingException("The value for column '" + column.ColumnName +
					"' in table '" + column.Table.TableName + "' is DBNull.");
			return row[column];
		}

		#region Category

		public class CategoryDataTable : DataTable
		{
			internal DataColumn columnID;
			internal DataColumn columnparentID;
			internal DataColumn columnName;
			internal DataColumn columnIsExpanded;

			internal CategoryDataTable() : base("Category")
			{
				// The first category, the hidden root, gets ID 0.
				columnID = Columns.Add("ID", typeof(long));
				columnID.AutoIncrement = true;
				columnID.AllowDBNull = false;
				columnparentID = Columns.Add("parentID", typeof(long));
				columnName = Columns.Add("Name", typeof(string));
				columnIsExpanded = Columns.Add("IsExpanded", typeof(bool));
				PrimaryKey = new DataColumn[] { columnID };
			}

			public int Count
			{
				get { return Rows.Count; }
			}

			public CategoryRow AddCategoryRow(long parentID, string Name, bool IsExpanded)
			{
				CategoryRow row = (CategoryRow)NewRow();
				row.parentID = parentID;
				row.Name = Name;
				row.IsExpanded = IsExpanded;
				Rows.Add(row);
				return row;
			}

			public void RemoveCategoryRow(CategoryRow row)
			{
				Rows.Remove(row);
			}

			protected override Type GetRowType()
			{
				return typeof(CategoryRow);
			}

			protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
			{
				return new CategoryRow(builder);
			}
		}

		public class CategoryRow : DataRow
		{
			private CategoryDataTable table;

			internal CategoryRow(DataRowBuilder rb) : base(rb)
			{
				table = (CategoryDataTable)Table;
			}

			public long ID
			{
				get { return (long)Value(this, table.columnID); }
			}

			public long parentID
			{
				set { this[table.columnparentID] = value; }
			}

			public string Name
			{
				get { return (string)Value(this, table.columnName); }
				set { this[table.columnName] = value; }
			}

			public bool IsExpanded
			{
				get { return (bool)Value(this, table.columnIsExpanded); }
				set { this[table.columnIsExpanded] = value; }
			}

			public bool IsIsExpandedNull()
			{
				return IsNull(table.columnIsExpanded);
			}
		}

		#endregion

		#region ArchivedNote

		public class ArchivedNoteDataTable : DataTable
		{
			internal DataColumn columnID;
			internal DataColumn columnCategoryID;
			internal DataColumn columntext;
			internal DataColumn columntextColor;
			internal DataColumn columnbackColor;
			internal DataColumn columndateArchived;
			internal DataColumn columnLastModificationTime;

			internal ArchivedNoteDataTable() : base("ArchivedNote")
			{
				columnID = Columns.Add("ID", typeof(long));
				columnID.AutoIncrement = true;
				columnID.AllowDBNull = false;
				columnCategoryID = Columns.Add("CategoryID", typeof(long));
				columntext = Columns.Add("text", typeof(string));
				columntextColor = Columns.Add("textColor", typeof(int));
				columnbackColor = Columns.Add("backColor", typeof(int));
				columndateArchived = Columns.Add("dateArchived", typeof(DateTime));
				columnLastModificationTime = Columns.Add("LastModificationTime", typeof(DateTime));
				PrimaryKey = new DataColumn[] { columnID };
			}

			public ArchivedNoteRow AddArchivedNoteRow(long CategoryID, string text, int textColor,
				int backColor, DateTime dateArchived, DateTime LastModificationTime)
			{
				ArchivedNoteRow row = (ArchivedNoteRow)NewRow();
				row.CategoryID = CategoryID;
				row.text = text;
				row[columntextColor] = textColor;
				row.backColor = backColor;
				row[columndateArchived] = dateArchived;
				row.LastModificationTime = LastModificationTime;
				Rows.Add(row);
				return row;
			}

			public void RemoveArchivedNoteRow(ArchivedNoteRow row)
			{
				Rows.Remove(row);
			}

			protected override Type GetRowType()
			{
				return typeof(ArchivedNoteRow);
			}

			protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
			{
				return new ArchivedNoteRow(builder);
			}
		}

		public class ArchivedNoteRow : DataRow
		{
			private ArchivedNoteDataTable table;

			internal ArchivedNoteRow(DataRowBuilder rb) : base(rb)
			{
				table = (ArchivedNoteDataTable)Table;
			}

			public long ID
			{
				get { return (long)Value(this, table.columnID); }
			}

			public long CategoryID
			{
				get { return (long)Value(this, table.columnCategoryID); }
				set { this[table.columnCategoryID] = value; }
			}

			public string text
			{
				get { return (string)Value(this, table.columntext); }
				set { this[table.columntext] = value; }
			}

			public int textColor
			{
				get { return (int)Value(this, table.columntextColor); }
			}

			public int backColor
			{
				get { return (int)Value(this, table.columnbackColor); }
				set { this[table.columnbackColor] = value; }
			}

			public DateTime dateArchived
			{
				get { return (DateTime)Value(this, table.columndateArchived); }
			}

			public DateTime LastModificationTime
			{
				get { return (DateTime)Value(this, table.columnLastModificationTime); }
				set { this[table.columnLastModificationTime] = value; }
			}

			public bool IstextColorNull()
			{
				return IsNull(table.columntextColor);
			}

			public bool IsbackColorNull()
			{
				return IsNull(table.columnbackColor);
			}

			public bool IsLastModificationTimeNull()
			{
				return IsNull(table.columnLastModificationTime);
			}

			public PositionRow[] GetPositionRows()
			{
				return (PositionRow[])GetChildRows(Table.ChildRelations["ArchivedNote_Position"]);
			}

			public FontRow[] GetFontRows()
			{
				return (FontRow[])GetChildRows(Table.ChildRelations["ArchivedNote_Font"]);
			}
		}

		#endregion

		#region Position

		public class PositionDataTable : DataTable
		{
			internal DataColumn columnx;
			internal DataColumn columny;
			internal DataColumn columnwidth;
			internal DataColumn columnheight;
			internal DataColumn columnArchivedNote_Id;

			internal PositionDataTable() : base("Position")
			{
				columnx = Columns.Add("x", typeof(int));
				columny = Columns.Add("y", typeof(int));
				columnwidth = Columns.Add("width", typeof(int));
				columnheight = Columns.Add("height", typeof(int));
				columnArchivedNote_Id = Columns.Add("ArchivedNote_Id", typeof(long));
			}

			public PositionRow AddPositionRow(ArchivedNoteRow parentArchivedNoteRowByArchivedNote_Position,
				int x, int y, int width, int height)
			{
				PositionRow row = (PositionRow)NewRow();
				row[columnx] = x;
				row[columny] = y;
				row[columnwidth] = width;
				row[columnheight] = height;
				row.SetParentRow(parentArchivedNoteRowByArchivedNote_Position,
					ParentRelations["ArchivedNote_Position"]);
				Rows.Add(row);
				return row;
			}

			public void RemovePositionRow(PositionRow row)
			{
				Rows.Remove(row);
			}

			protected override Type GetRowType()
			{
				return typeof(PositionRow);
			}

			protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
			{
				return new PositionRow(builder);
			}
		}

		public class PositionRow : DataRow
		{
			private PositionDataTable table;

			internal PositionRow(DataRowBuilder rb) : base(rb)
			{
				table = (PositionDataTable)Table;
			}

			public int x
			{
				get { return (int)Value(this, table.columnx); }
			}

			public int y
			{
				get { return (int)Value(this, table.columny); }
			}

			public int width
			{
				get { return (int)Value(this, table.columnwidth); }
			}

			public int height
			{
				get { return (int)Value(this, table.columnheight); }
			}
		}

		#endregion

		#region Font

		public class FontDataTable : DataTable
		{
			internal DataColumn columnname;
			internal DataColumn columnsize;
			internal DataColumn columnbold;
			internal DataColumn columnitalic;
			internal DataColumn columnstrikeout;
			internal DataColumn columnunderline;
			internal DataColumn columnArchivedNote_Id;

			internal FontDataTable() : base("Font")
			{
				columnname = Columns.Add("name", typeof(string));
				columnsize = Columns.Add("size", typeof(float));
				columnbold = Columns.Add("bold", typeof(bool));
				columnitalic = Columns.Add("italic", typeof(bool));
				columnstrikeout = Columns.Add("strikeout", typeof(bool));
				columnunderline = Columns.Add("underline", typeof(bool));
				columnArchivedNote_Id = Columns.Add("ArchivedNote_Id", typeof(long));
			}

			public FontRow AddFontRow(string name, float size, bool bold, bool italic,
				bool strikeout, bool underline, ArchivedNoteRow parentArchivedNoteRowByArchivedNote_Font)
			{
				FontRow row = (FontRow)NewRow();
				row[columnname] = name;
				row[columnsize] = size;
				row[columnbold] = bold;
				row[columnitalic] = italic;
				row[columnstrikeout] = strikeout;
				row[columnunderline] = underline;
				row.SetParentRow(parentArchivedNoteRowByArchivedNote_Font,
					ParentRelations["ArchivedNote_Font"]);
				Rows.Add(row);
				return row;
			}

			public void RemoveFontRow(FontRow row)
			{
				Rows.Remove(row);
			}

			protected override Type GetRowType()
			{
				return typeof(FontRow);
			}

			protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
			{
				return new FontRow(builder);
			}
		}

		public class FontRow : DataRow
		{
			private FontDataTable table;

			internal FontRow(DataRowBuilder rb) : base(rb)
			{
				table = (FontDataTable)Table;
			}

			public string name
			{
				get { return (string)Value(this, table.columnname); }
			}

			public float size
			{
				get { return (float)Value(this, table.columnsize); }
			}

			public bool bold
			{
				get { return (bool)Value(this, table.columnbold); }
			}

			public bool italic
			{
				get { return (bool)Value(this, table.columnitalic); }
			}

			public bool strikeout
			{
				get { return (bool)Value(this, table.columnstrikeout); }
			}

			public bool underline
			{
				get { return (bool)Value(this, table.columnunderline); }
			}
		}

		#endregion
	}
}
