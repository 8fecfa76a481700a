using System;
using System.Data;

namespace DeskNotes
{
	/// <summary>
	/// Typed data set of the desktop notes: table DeskNote, and tables position and font whose
	/// rows belong to a note through their DeskNote_Id column.
	/// </summary>
	public class DeskNoteDB : DataSet
	{
		private DeskNoteDataTable tableDeskNote;
		private positionDataTable tableposition;
		private fontDataTable tablefont;

		public DeskNoteDB()
		{
			DataSetName = "DeskNoteDB";
			tableDeskNote = new DeskNoteDataTable();
			Tables.Add(tableDeskNote);
			tableposition = new positionDataTable();
			Tables.Add(tableposition);
			tablefont = new fontDataTable();
			Tables.Add(tablefont);
			// Relations without constraints: Mono reads a file's keyref constraints only into new
			// tables, not into the ones built here.
			Relations.Add(new DataRelation("DeskNote_position",
				tableDeskNote.columnID, tableposition.columnDeskNote_Id, false));
			Relations.Add(new DataRelation("DeskNote_font",
				tableDeskNote.columnID, tablefont.columnDeskNote_Id, false));
		}

		public DeskNoteDataTable _DeskNote
		{
			get { return tableDeskNote; }
		}

		public positionDataTable position
		{
			get { return tableposition; }
		}

		public fontDataTable font
		{
			get { return tablefont; }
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

		#region DeskNote

		public class DeskNoteDataTable : DataTable
		{
			internal DataColumn columnID;
			internal DataColumn columnalarm;
			internal DataColumn columnbackColor;
			internal DataColumn columntextColor;
			internal DataColumn columnonTop;
			internal DataColumn columnhidden;
			internal DataColumn columntext;
			internal DataColumn columnopacity;
			internal DataColumn columnOutlookEntryID;
			internal DataColumn columnLastModificationTime;
			internal DataColumn columnSyncTime;
			internal DataColumn columnswitchable;
			internal DataColumn columnShowFormatting;

			internal DeskNoteDataTable() : base("DeskNote")
			{
				columnID = Columns.Add("ID", typeof(long));
				columnID.AutoIncrement = true;
				columnID.AutoIncrementSeed = 1;
				columnID.AllowDBNull = false;
				columnalarm = Columns.Add("alarm", typeof(DateTime));
				columnbackColor = Columns.Add("backColor", typeof(int));
				columntextColor = Columns.Add("textColor", typeof(int));
				columnonTop = Columns.Add("onTop", typeof(bool));
				columnhidden = Columns.Add("hidden", typeof(bool));
				columntext = Columns.Add("text", typeof(string));
				columnopacity = Columns.Add("opacity", typeof(double));
				columnOutlookEntryID = Columns.Add("OutlookEntryID", typeof(string));
				columnLastModificationTime = Columns.Add("LastModificationTime", typeof(DateTime));
				columnSyncTime = Columns.Add("SyncTime", typeof(DateTime));
				columnswitchable = Columns.Add("switchable", typeof(bool));
				columnShowFormatting = Columns.Add("ShowFormatting", typeof(bool));
				PrimaryKey = new DataColumn[] { columnID };
			}

			public int Count
			{
				get { return Rows.Count; }
			}

			public DeskNoteRow AddDeskNoteRow(DateTime alarm, int backColor, int textColor,
				bool onTop, bool hidden, string text, double opacity, string OutlookEntryID,
				DateTime LastModificationTime, DateTime SyncTime, bool switchable,
				bool ShowFormatting)
			{
				DeskNoteRow row = (DeskNoteRow)NewRow();
				row.alarm = alarm;
				row.backColor = backColor;
				row.textColor = textColor;
				row.onTop = onTop;
				row.hidden = hidden;
				row.text = text;
				row.opacity = opacity;
				row.OutlookEntryID = OutlookEntryID;
				row.LastModificationTime = LastModificationTime;
				row.SyncTime = SyncTime;
				row.switchable = switchable;
				row.ShowFormatting = ShowFormatting;
				Rows.Add(row);
				return row;
			}

			protected override Type GetRowType()
			{
				return typeof(DeskNoteRow);
			}

			protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
			{
				return new DeskNoteRow(builder);
			}
		}

		public class DeskNoteRow : DataRow
		{
			private DeskNoteDataTable table;

			internal DeskNoteRow(DataRowBuilder rb) : base(rb)
			{
				table = (DeskNoteDataTable)Table;
			}

			public long ID
			{
				get { return (long)Value(this, table.columnID); }
			}

			public DateTime alarm
			{
				get { return (DateTime)Value(this, table.columnalarm); }
				set { this[table.columnalarm] = value; }
			}

			public int backColor
			{
				get { return (int)Value(this, table.columnbackColor); }
				set { this[table.columnbackColor] = value; }
			}

			public int textColor
			{
				get { return (int)Value(this, table.columntextColor); }
				set { this[table.columntextColor] = value; }
			}

			public bool onTop
			{
				get { return (bool)Value(this, table.columnonTop); }
				set { this[table.columnonTop] = value; }
			}

			public bool hidden
			{
				get { return (bool)Value(this, table.columnhidden); }
				set { this[table.columnhidden] = value; }
			}

			public string text
			{
				get { return (string)Value(this, table.columntext); }
				set { this[table.columntext] = value; }
			}

			public double opacity
			{
				get { return (double)Value(this, table.columnopacity); }
				set { this[table.columnopacity] = value; }
			}

			/// <summary>
			/// The note's Outlook item, null when it was never copied to Outlook.
			/// </summary>
			public string OutlookEntryID
			{
				get
				{
					if (IsNull(table.columnOutlookEntryID))
						return null;
					return (string)this[table.columnOutlookEntryID];
				}
				set { this[table.columnOutlookEntryID] = value; }
			}

			public DateTime LastModificationTime
			{
				get { return (DateTime)Value(this, table.columnLastModificationTime); }
				set { this[table.columnLastModificationTime] = value; }
			}

			public DateTime SyncTime
			{
				get { return (DateTime)Value(this, table.columnSyncTime); }
				set { this[table.columnSyncTime] = value; }
			}

			public bool switchable
			{
				get { return (bool)Value(this, table.columnswitchable); }
				set { this[table.columnswitchable] = value; }
			}

			public bool ShowFormatting
			{
				get { return (bool)Value(this, table.columnShowFormatting); }
				set { this[table.columnShowFormatting] = value; }
			}

			public bool IsalarmNull()
			{
				return IsNull(table.columnalarm);
			}

			public void SetalarmNull()
			{
				this[table.columnalarm] = DBNull.Value;
			}

			public bool IsbackColorNull()
			{
				return IsNull(table.columnbackColor);
			}

			public bool IstextColorNull()
			{
				return IsNull(table.columntextColor);
			}

			public bool IsonTopNull()
			{
				return IsNull(table.columnonTop);
			}

			public bool IshiddenNull()
			{
				return IsNull(table.columnhidden);
			}

			public bool IsswitchableNull()
			{
				return IsNull(table.columnswitchable);
			}

			public bool IsopacityNull()
			{
				return IsNull(table.columnopacity);
			}

			public bool IsLastModificationTimeNull()
			{
				return IsNull(table.columnLastModificationTime);
			}

			public bool IsSyncTimeNull()
			{
				return IsNull(table.columnSyncTime);
			}

			public bool IsShowFormattingNull()
			{
				return IsNull(table.columnShowFormatting);
			}

			public bool IstextNull()
			{
				return IsNull(table.columntext);
			}

			public positionRow[] GetpositionRows()
			{
				return (positionRow[])GetChildRows(Table.ChildRelations["DeskNote_position"]);
			}

			public fontRow[] GetfontRows()
			{
				return (fontRow[])GetChildRows(Table.ChildRelations["DeskNote_font"]);
			}
		}

		#endregion

		#region position

		public class positionDataTable : DataTable
		{
			internal DataColumn columnx;
			internal DataColumn columny;
			internal DataColumn columnwidth;
			internal DataColumn columnheight;
			internal DataColumn columnDeskNote_Id;

			internal positionDataTable() : base("position")
			{
				columnx = Columns.Add("x", typeof(int));
				columny = Columns.Add("y", typeof(int));
				columnwidth = Columns.Add("width", typeof(int));
				columnheight = Columns.Add("height", typeof(int));
				columnDeskNote_Id = Columns.Add("DeskNote_Id", typeof(long));
			}

			public positionRow AddpositionRow(DeskNoteRow parentDeskNoteRowByDeskNote_position,
				int x, int y, int width, int height)
			{
				positionRow row = (positionRow)NewRow();
				row.x = x;
				row.y = y;
				row.width = width;
				row.height = height;
				row.SetParentRow(parentDeskNoteRowByDeskNote_position,
					ParentRelations["DeskNote_position"]);
				Rows.Add(row);
				return row;
			}

			protected override Type GetRowType()
			{
				return typeof(positionRow);
			}

			protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
			{
				return new positionRow(builder);
			}
		}

		public class positionRow : DataRow
		{
			private positionDataTable table;

			internal positionRow(DataRowBuilder rb) : base(rb)
			{
				table = (positionDataTable)Table;
			}

			public int x
			{
				get { return (int)Value(this, table.columnx); }
				set { this[table.columnx] = value; }
			}

			public int y
			{
				get { return (int)Value(this, table.columny); }
				set { this[table.columny] = value; }
			}

			public int width
			{
				get { return (int)Value(this, table.columnwidth); }
				set { this[table.columnwidth] = value; }
			}

			public int height
			{
				get { return (int)Value(this, table.columnheight); }
				set { this[table.columnheight] = value; }
			}
		}

		#endregion

		#region font

		public class fontDataTable : DataTable
		{
			internal DataColumn columnname;
			internal DataColumn columnsize;
			internal DataColumn columnbold;
			internal DataColumn columnitalic;
			internal DataColumn columnstrikeout;
			internal DataColumn columnunderline;
			internal DataColumn columnDeskNote_Id;

			internal fontDataTable() : base("font")
			{
				columnname = Columns.Add("name", typeof(string));
				columnsize = Columns.Add("size", typeof(float));
				columnbold = Columns.Add("bold", typeof(bool));
				columnitalic = Columns.Add("italic", typeof(bool));
				columnstrikeout = Columns.Add("strikeout", typeof(bool));
				columnunderline = Columns.Add("underline", typeof(bool));
				columnDeskNote_Id = Columns.Add("DeskNote_Id", typeof(long));
			}

			protected override Type GetRowType()
			{
				return typeof(fontRow);
			}

			protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
			{
				return new fontRow(builder);
			}
		}

		public class fontRow : DataRow
		{
			private fontDataTable table;

			internal fontRow(DataRowBuilder rb) : base(rb)
			{
				table = (fontDataTable)Table;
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
