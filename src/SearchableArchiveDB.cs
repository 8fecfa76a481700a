/*
 * Holds the archive's search index as a DataSet with one table, Notes, keyed by a non-null long ID
 * and carrying a string text column. The table builds its rows as NotesRow through the row-builder
 * overrides, so its add, find and remove helpers can cast to the typed row. Because ID is the
 * primary key, adding an ID already present throws and FindByID returns null when no row has it.
 */
using System;
using System.Data;

namespace DeskNotes
{
	/// <summary>
	/// Typed data set of the archive's search index: the plain text of each archived note by its ID.
	/// </summary>
	public class SearchableArchiveDB : DataSet
	{
		private NotesDataTable tableNotes;

		public SearchableArchiveDB()
		{
			DataSetName = "SearchableArchiveDB";
			tableNotes = new NotesDataTable();
			Tables.Add(tableNotes);
		}

		public NotesDataTable Notes
		{
			get { return tableNotes; }
		}

		public class NotesDataTable : DataTable
		{
			internal DataColumn columnID;
			internal DataColumn columntext;

			internal NotesDataTable() : base("Notes")
			{
				columnID = Columns.Add("ID", typeof(long));
				columnID.AllowDBNull = false;
				columntext = Columns.Add("text", typeof(string));
				PrimaryKey = new DataColumn[] { columnID };
			}

			public NotesRow AddNotesRow(long ID, string text)
			{
				NotesRow row = (NotesRow)NewRow();
				// The row's ID property has no setter, so the key is written through its column
				// here.
				row[columnID] = ID;
				row.text = text;
				Rows.Add(row);
				return row;
			}

			public NotesRow FindByID(long ID)
			{
				return (NotesRow)Rows.Find(ID);
			}

			public void RemoveNotesRow(NotesRow row)
			{
				Rows.Remove(row);
			}

			protected override Type GetRowType()
			{
				return typeof(NotesRow);
			}

			protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
			{
				return new NotesRow(builder);
			}
		}

		public class NotesRow : DataRow
		{
			private NotesDataTable table;

			internal NotesRow(DataRowBuilder rb) : base(rb)
			{
				table = (NotesDataTable)Table;
			}

			public long ID
			{
				get { return (long)this[table.columnID]; }
			}

			public string text
			{
				get
				{
					// A row whose text is DBNull throws here instead of returning null.
					if (IsNull(table.columntext))
						throw new StrongTypingException("The value for column 'text' in table 'Notes' is DBNull.");
					return (string)this[table.columntext];
				}
				set { this[table.columntext] = value; }
			}
		}
	}
}
