using System;
using System.Drawing;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using DeskNotes.Utils;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace DeskNotes
{
	/// <summary>
	/// A sticky note's state, mirrored into the DeskNote and position tables of the shared dataset;
	/// id 0 means no row exists yet, so the first property set through a setter creates one.
	/// </summary>
	public class Note :  IPrintableNote
	{
		public Note()
		{
		}
		internal Note(long id)
		{
			this.id = id;
			this.position = DefaultPosition;
		}
		public Note(long id, string text, Rectangle pos, Color backColor, Color textColor, Font font, bool switchable)
		{
			this.id = id;
			this.text = text;
			this.position = pos;
			this.backgroundColor = backColor;
			this.textColor = textColor;
			this.switchable = switchable;
			if (font != null)
				this.font = font;
		}
		public Note(long id, string text, Rectangle pos, Color backColor, Color textColor, bool switchable)
		{
			this.id = id;
			this.text = text;
			this.position = pos;
			this.backgroundColor = backColor;
			this.textColor = textColor;
			this.switchable = switchable;
		}
		#region Properties
		/// <summary>
		/// Gets or sets the background color of the note
		/// </summary>
		public Color BackgroundColor
		{
			get
			{
				return backgroundColor;
			}
			set
			{
				backgroundColor = value;

				// reflect the changes to the dataset
				//
				if (id == 0)
					UpdateDataSet();
				else
				{
					DeskNoteDB.DeskNoteRow noteRow =GetMyDataSetRow();
					if (noteRow != null)
						noteRow.backColor = backgroundColor.ToArgb();
				}
			}
		}
		/// <summary>
		/// Gets or sets the text color of the note
		/// </summary>
		public Color TextColor
		{
			get
			{
				return textColor;
			}
			set
			{
				textColor = value;

				// reflect the changes to the dataset
				//
				if (id == 0)
					UpdateDataSet();
				else
				{
					DeskNoteDB.DeskNoteRow noteRow = GetMyDataSetRow();
					if (noteRow != null)
						noteRow.textColor = textColor.ToArgb();
				}
			}
		}
		/// <summary>
		/// gets or sets the note position and size
		/// </summary>
		public Rectangle Position
		{
			get
			{
				return position;
			}
			set
			{
				position = value;

				// reflect the changes to the dataset
				//
				if (id == 0)
					UpdateDataSet();
				else
				{
					DeskNoteDB.DeskNoteRow noteRow = GetMyDataSetRow();
					if (noteRow != null)
					{
						DeskNoteDB.positionRow[] positionRows = noteRow.GetpositionRows();
						if (positionRows.Length > 0)
						{
							positionRows[0].x = value.X;
							positionRows[0].y = value.Y;
							positionRows[0].height = value.Height;
							positionRows[0].width = value.Width;

							// Only the position table's changes are accepted here; the note row
							// change is left pending.
							dataHandler.position.AcceptChanges();
						}
					}
				}
			}
		}
		public Font ExtraFont
		{
			get
			{
				return font;
			}
		}
		/// <summary>
		/// Gets or sets the alarm date
		/// </summary>
		public DateTime Alarm
		{
			get
			{
				return alarm;
			}
			set
			{
				alarm = value;

				// reflect the changes to the dataset
				//
				if (id == 0)
					UpdateDataSet();
				else
				{
					DeskNoteDB.DeskNoteRow noteRow = GetMyDataSetRow();
					if (noteRow != null)
					{
						noteRow.alarm = alarm;
					}
				}
			}
		}
		public string AlarmText
		{
			get
			{
				System.Globalization.DateTimeFormatInfo dtfi = 
					System.Windows.Forms.Application.CurrentCulture.DateTimeFormat;

				return dtfi.GetAbbreviatedDayName(alarm.DayOfWeek) + " " 
					+ alarm.ToString(dtfi.ShortDatePattern) + " " 
					+ alarm.ToString(dtfi.ShortTimePattern);
			}
		}
		/// <summary>
		/// Gets or set the note text
		/// </summary>
		internal string Text
		{
			get
			{
				return text;
			}
			set
			{
				text = value;

				// reflect the changes to the dataset
				//
				if (id == 0)
					UpdateDataSet();
				else
				{
					DeskNoteDB.DeskNoteRow noteRow = GetMyDataSetRow();
					if (noteRow != null)
					{
						noteRow.text = text;
						// The current lastModificationTime is written with the text; this setter
						// does not change it.
						noteRow.LastModificationTime = lastModificationTime;
					}
				}
			}
		}
		internal string PlainText
		{
			get
			{
				return RtfConverter.Text(text);
			}
		}
		internal string ShortPlainText
		{
			get
			{
				string s = RtfConverter.Text(text);
				// Texts over 14 characters are cut to 13; text of exactly 14 stays whole.
				if (s.Length > 14)
				{
					s = s.Substring(0, 13);
				}
				return s;
			}
		}
		/// <summary>
		/// gets or sets the OnTop property of the note which defines whether it has to stay on top of other windows or not
		/// </summary>
		public bool OnTop
		{
			get
			{
				return onTop;
			}
			set
			{
				onTop = value;

				// reflect the changes to the dataset
				//
				if (id == 0)
					UpdateDataSet();
				else
				{
					DeskNoteDB.DeskNoteRow noteRow = GetMyDataSetRow();
					if (noteRow != null)
					{
						noteRow.onTop = onTop;
					}
				}
			}
		}

		/// <summary>
		/// gets or sets the Switchable property of the note 
		/// controls the note's behavior when it loses focus
		/// </summary>
		public bool Switchable
		{
			get
			{
				return switchable;
			}
			set
			{
				// Switching replaces the form, because the switchable mode is fixed when the
				// NoteForm is built. Caret position and toolbar state are saved first and restored
				// on the new form.
				Logger.WriteLine("'{0}' Switchable called set to {1}", ShortPlainText, value);
				switchable = value;
				NoteForm oldForm = myForm;
				int start = oldForm.txtNote.SelectionStart;
				bool editingToolbarVisible = oldForm.toolStripRTF.Visible;
				oldForm.UpdateText();

				// create a new form containing our note
				NoteForm newForm = new NoteForm(switchable);
				newForm.Bounds = Position;


				// assign our note to the form
				newForm.NoteData = this;

				this.MyForm = newForm;
				// Handlers are detached from the old form before it closes, so closing it neither
				// fires deactivation logic nor runs the note's close handling.
				oldForm.Deactivate -= oldForm.NoteForm_Deactivate;

				newForm.Show();
				newForm.SetEditingToolbar(editingToolbarVisible);
				oldForm.FormClosing -= oldForm.NoteForm_FormClosing;
				oldForm.Close();
				// activate it
				newForm.Activated += newForm.NoteForm_Activated;
				dataHandler.ConfirmTopMost();
				myForm.Activate();
				myForm.txtNote.Select();
				myForm.txtNote.SelectionStart = start;
				myForm.SetResizableBorder();



				// reflect the changes to the dataset
				//
				if (id == 0)
					UpdateDataSet();
				else
				{
					DeskNoteDB.DeskNoteRow noteRow = GetMyDataSetRow();
					if (noteRow != null)
					{
						noteRow.switchable = switchable;
					}
				}

			}
		}
		/// <summary>
		/// gets or sets whether the note is hidden or not
		/// </summary>
		public bool Hidden
		{
			get
			{
				return hidden;
			}
			set
			{
				hidden = value;

				// hide the note if requested
				//
				if (hidden)
				{
					// Setting Hidden to false does not show the form; the caller has to show it.
					myForm.Hide();
				}

				// reflect the changes to the dataset
				//
				if (id == 0)
					UpdateDataSet();
				else
				{
					DeskNoteDB.DeskNoteRow noteRow = GetMyDataSetRow();
					if (noteRow != null)
					{
						noteRow.hidden = hidden;
					}
				}
			}
		}
		public double Opacity
		{
			get
			{
				return opacity;
			}
			set
			{
				opacity = value;

				// reflect the changes to the dataset
				//
				if (id == 0)
					UpdateDataSet();
				else
				{
					DeskNoteDB.DeskNoteRow noteRow = GetMyDataSetRow() ;
					if (noteRow != null)
					{
						noteRow.opacity = opacity;
					}
				}
			}
		}
		#endregion
		#region Public Methods
		public void ResetAlarm()
		{
			alarm = DateTime.MinValue;
		}
		#endregion
		//
		// Properties
		//
		public long ID
		{
			get
			{
				return id;
			}
		}
		public bool HasAlarm
		{
			get 
			{
				// DateTime.MinValue, the value the field starts with, means no alarm.
				if (alarm.Equals(DateTime.MinValue))
					return false;
				return true;
			}
		}
		public NoteForm MyForm
		{
			get
			{
				return myForm;
			}
			set
			{
				myForm = value;
				// a handler made for the form before is made again for this one
				missedRemindersHandler = null;
			}
		}

		internal RemindersActionHandler MissedRemindersHandler
		{
			get
			{
				// create the object handle if needed
				//
				if (missedRemindersHandler == null)
				{
					// Created on first use and bound to the form present at that moment; a new
					// form (MyForm) drops it, so it is made again for that form.
					missedRemindersHandler = 
						new RemindersActionHandler(myForm.HandleRemindersAction);
				}

				// return the action handler
				//
				return missedRemindersHandler;
			}
		}

		internal DeskNotesData DataHandler
		{
			get
			{
				return dataHandler;
			}
			set
			{
				dataHandler = value;
			}
		}
		public int LinesCount
		{
			get
			{
				int nLineCount = 1;
				int index = 0;
				// Counts the line breaks in the stored text, plus one; an empty or no text gives 1.
				while (text != null && (index = text.IndexOf("\n", index)) != -1)
				{
					nLineCount++;
					index++;
				}
				return nLineCount;
			}
		}
		#region Private Methods
		
		internal void PlaySound()
		{
			if (DataHandler.PlaySound)
			{
				// launch a separate thread, which lets
				// the sound play alongside the caller
				//
				System.Threading.Thread t = 
					new System.Threading.Thread(new System.Threading.ThreadStart(SoundThreadProc));
				// The sound plays on its own thread so the caller is not blocked; the short sleep
				// gives that thread time to start.
				t.Start();
				
				// give the sound thread some playing time
				//
				System.Threading.Thread.Sleep (5);

			}
			else
			{
				// sound is switched off, play a system sound
				WinImports.MessageBeep(WinImports.IconExclamation);
			}
		}

		private void SoundThreadProc()
		{
			WinImports.PlaySound(Properties.Settings.Default.SoundFile, 0L, 0L);
		}

		internal void UpdateDataSet()
		{
			try
			{

				// A zero id means the note was never stored: insert a new row, otherwise overwrite
				// the existing one. Errors are shown to the user and not rethrown.
				if (id == 0)
				{
					CreateNewRecord();
				}
				else
				{
					UpdateExisting();
				}
			}
			catch (Exception e)
			{
				MessageBox.Show (MainResource.GetString("ERROR_RECORD_UPDATE") + e.Message, 
					MainResource.GetString("APP_TITLE"),
					MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
		internal void Save()
		{
			dataHandler.Save();
		}
		private void CreateNewRecord()
		{
			
			// add the note to the database
			DeskNoteDB.DeskNoteRow note = 
				dataHandler._DeskNote.AddDeskNoteRow(alarm, backgroundColor.ToArgb(), textColor.ToArgb(),
				OnTop, Hidden, text, opacity, outlookEntryID, 
				lastModificationTime, syncTime, switchable, showFormatting);
			// AddDeskNoteRow needs a DateTime, so a missing alarm is stored as DateTime.MinValue
			// first and then nulled.
			if (!HasAlarm)
				note.SetalarmNull();

			// add the note's position record
			dataHandler.position.AddpositionRow(
				note, position.X, position.Y, position.Width, position.Height);

			// accept all changes
			dataHandler.AcceptChanges();

			// assign the new id
			id = note.ID;

			// save the data set
			dataHandler.Save();
		}
		private DeskNoteDB.DeskNoteRow GetMyDataSetRow()
		{
			DeskNoteDB.DeskNoteDataTable noteTable = 
				dataHandler._DeskNote;

			// don't proceed if the database is empty
			if (noteTable.Count == 0)
				return null;

			// find the row, representing us
			DeskNoteDB.DeskNoteRow [] foundRows = 
				(DeskNoteDB.DeskNoteRow[])noteTable.Select("ID = " + id.ToString());
			// No matching row: the note has not been saved yet, and callers skip the update.
			if (foundRows.Length < 1)
				return null;	// haven't been saved yet

			return foundRows[0];

		}
		private void UpdateExisting()
		{
			DeskNoteDB.DeskNoteDataTable noteTable = 
				dataHandler._DeskNote;

			// don't proceed if the database is empty
			if (noteTable.Count == 0)
				return;
			
			// find the row, representing us
			DeskNoteDB.DeskNoteRow [] foundRows = 
				(DeskNoteDB.DeskNoteRow[])noteTable.Select("ID = " + id.ToString());
			if (foundRows.Length < 1)
				return;
			
			DeskNoteDB.DeskNoteRow noteRow = foundRows[0];

			// reflect all changes
			noteRow.text = text;
			if (HasAlarm)
				noteRow.alarm = alarm;
			else 
				noteRow.SetalarmNull();
			noteRow.textColor = textColor.ToArgb();
			noteRow.backColor = backgroundColor.ToArgb();
			noteRow.onTop = OnTop;
			noteRow.hidden = Hidden;
			noteRow.opacity = opacity;
			noteRow.OutlookEntryID = outlookEntryID;
			noteRow.LastModificationTime = lastModificationTime;
			noteRow.SyncTime = syncTime;
			noteRow.switchable = switchable;
			noteRow.ShowFormatting = showFormatting;
			// A note without a position row gets one, so a row in the DeskNote table always ends
			// up with a position.
			DeskNoteDB.positionRow [] foundPos = noteRow.GetpositionRows();
			if (foundPos.Length > 0)
			{
				foundPos[0].x = position.X;
				foundPos[0].y = position.Y;
				foundPos[0].width = position.Width;
				foundPos[0].height = position.Height;
				dataHandler.position.AcceptChanges();
			}
			else
			{
				dataHandler.position.AddpositionRow(
					noteRow, position.X, position.Y, position.Width, position.Height);
				dataHandler.position.AcceptChanges();
			}
		}
		internal void ReadFromDataSet(DeskNoteDB.DeskNoteRow noteRow)
		{
			// assign all fields
			//
			// first we assign the colors (only if they are not null)
			//
			if (!noteRow.IsbackColorNull())
				backgroundColor = System.Drawing.Color.FromArgb(noteRow.backColor);
			else
				backgroundColor = Properties.Settings.Default.BackgroundColor;

			if (!noteRow.IstextColorNull())
				textColor = System.Drawing.Color.FromArgb(noteRow.textColor);
			else
				textColor = Properties.Settings.Default.TextColor;
			if (!noteRow.IsonTopNull())
				onTop = noteRow.onTop;
			if (!noteRow.IshiddenNull())
				hidden = noteRow.hidden;
			if (!noteRow.IsswitchableNull())
				switchable = noteRow.switchable;
			if (!noteRow.IsopacityNull())
				opacity = noteRow.opacity;
			if (!noteRow.IsLastModificationTimeNull())
				lastModificationTime = noteRow.LastModificationTime;
			if (!noteRow.IsSyncTimeNull())
				syncTime = noteRow.SyncTime;
			if (!noteRow.IsShowFormattingNull())
				showFormatting = noteRow.ShowFormatting;
			text = noteRow.text;
			outlookEntryID = noteRow.OutlookEntryID;

			// read position data
			DeskNoteDB.positionRow [] foundPos = noteRow.GetpositionRows();
			if (foundPos.Length > 0)
			{
				position = 
					new Rectangle(foundPos[0].x, foundPos[0].y, foundPos[0].width, foundPos[0].height);
			}

			// read font data
			DeskNoteDB.fontRow [] foundFont = noteRow.GetfontRows();
			if (foundFont.Length > 0)
			{
				System.Drawing.FontStyle style = System.Drawing.FontStyle.Regular;
				bool bold = foundFont[0].bold;
				bool italic = foundFont[0].italic;
				bool strike = foundFont[0].strikeout;
				bool under = foundFont[0].underline;
				// Each stored flag adds its style bit; all false gives Regular.
				style |= (bold ? FontStyle.Bold : FontStyle.Regular);
				style |= (italic ? FontStyle.Italic : 0);
				style |= (strike ? FontStyle.Strikeout : 0);
				style |= (under ? FontStyle.Underline : 0);
				font = new Font(foundFont[0].name, foundFont[0].size, style);
			}

			if (!noteRow.IsalarmNull())
				alarm = noteRow.alarm;
		}
		internal void RemoveRecord()
		{
			// first remove the record from the database, if the deletion is successful, 
			// delete the outlook one, as well
			//
			if (dataHandler.RemoveDeskNote(id))
			{
				DeleteOutlookNote();
				dataHandler.Remove(this);
			}
		}

		internal Outlook.NoteItem OutlookNoteItem
		{
			get
			{
				if (outlookEntryID != null)
				{
					Outlook.Application outlookApp = new Outlook.ApplicationClass();
					Outlook.NameSpace outlookNameSpace =
						outlookApp.GetNamespace("MAPI");
					Outlook.MAPIFolder outlookNotesFolder =
						outlookNameSpace.GetDefaultFolder(Outlook.OlDefaultFolders.olFolderNotes);
					try
					{
						return (Outlook.NoteItem)outlookNameSpace.GetItemFromID(
							outlookEntryID,
							outlookNotesFolder.StoreID);
					}
					catch (COMException exc)
					{
						// An unresolvable entry id is dropped from memory only, so the next sync
						// goes through the OutlookMissing path instead of retrying; the dataset
						// row keeps the old id until the next full update.
						outlookEntryID = null;
						Logger.WriteLine("Note.OutlookNoteItem " + exc.Message + "\n" + exc.StackTrace);
						return null;
					}
				}
				else
					return null;
			}
		}

		void DeleteOutlookNote()
		{
			Outlook.NoteItem item = OutlookNoteItem;

			if (item != null)
			{
				try
				{
					if (DeskNotes.Properties.Settings.Default.RemoveInOutlook)
					{
						// Deleting moves the item to Deleted Items; it is then fetched there by
						// the same entry id and deleted again to remove it for good. Any failure
						// is only logged.
						item.Delete();
						Outlook.Application outlookApp = new Outlook.ApplicationClass();
						Outlook.NameSpace outlookNameSpace = 
							outlookApp.GetNamespace("MAPI");
						Outlook.MAPIFolder outlookDeletedItemsFolder = 
							outlookNameSpace.GetDefaultFolder(Outlook.OlDefaultFolders.olFolderDeletedItems);

						Outlook.NoteItem outlookNote = 
							(Outlook.NoteItem)outlookNameSpace.GetItemFromID(
							outlookEntryID, 
							outlookDeletedItemsFolder.StoreID);
						outlookNote.Delete();
					}
				}
				catch(Exception e)
				{
					Logger.WriteLine(e.Message + "\n" + e.StackTrace);
				}
			}
		}

		internal SynchronizationConflictDlg.Result SynchronizeOutlook(System.Windows.Forms.Form form, ref SynchronizationConflictDlg.Result nextResult)
		{
			Outlook.Application outlook = new Outlook.ApplicationClass();
			Outlook.NoteItem outlookNote;
			if (this.outlookEntryID == null)
			{
				outlookNote = (Outlook.NoteItem)outlook.CreateItem(Outlook.OlItemType.olNoteItem);
				outlookNote.Body = MyForm.TextEx;
				outlookNote.Categories = "DeskNotes";
				outlookNote.Save();
				this.OutlookEntryID = outlookNote.EntryID;
				this.SyncTime = outlookNote.LastModificationTime;
				return SynchronizationConflictDlg.Result.KeepDeskNote;
			}

			Outlook.NoteItem item = OutlookNoteItem;
			if (item == null)
			{
				return SynchronizationConflictDlg.Result.OutlookMissing;
			}

			DateTime outlookLastChangedDate = item.LastModificationTime;
			// compareOut2Sync < 0 means Outlook changed after the last sync; compareSync2Deskn > 0
			// means the note changed after the last sync. These two signs pick one of the branches
			// below.
			int compareOut2Sync = SyncTime.CompareTo(outlookLastChangedDate);
			int compareSync2Deskn = LastModificationTime.CompareTo(SyncTime);

			// Only Outlook changed, or neither side changed but Outlook is newer than the sync
			// stamp: take the Outlook body and stamp both times with Outlook's time so the next
			// run sees no change.
			if (compareSync2Deskn <= 0 && compareOut2Sync < 0)
			{
				MyForm.TextEx = item.Body;
				this.Text = MyForm.TextEx;
				SyncTime = item.LastModificationTime;
				LastModificationTime = item.LastModificationTime;
				return SynchronizationConflictDlg.Result.KeepOutlook;
			}

			// Only the note changed: push the text to Outlook and take the sync time from the
			// saved item, so the Outlook side counts as unchanged next time.
			if (compareSync2Deskn > 0 && compareOut2Sync >= 0)
			{
				item.Body = MyForm.TextEx;
				item.Save();
				SyncTime = item.LastModificationTime;
				return SynchronizationConflictDlg.Result.KeepDeskNote;
			}

			// both sides have changed since the last synchronization
			if (compareSync2Deskn > 0 && compareOut2Sync < 0)
			{
				// check if we need to skip the showing of the dialog
				//
				SynchronizationConflictDlg.Result choice;
				// nextResult carries a choice across notes: any value other than SyncAll or
				// SyncOne is applied without asking; it becomes the dialog's answer only when the
				// user ticks the repeat box.
				if (nextResult != SynchronizationConflictDlg.Result.SyncAll && 
					nextResult != SynchronizationConflictDlg.Result.SyncOne)
					choice = nextResult;
				else
				{
					SynchronizationConflictDlg dlg = new SynchronizationConflictDlg(this, outlookLastChangedDate);
					// The repeat box is offered only when synchronising all notes.
					if (nextResult == SynchronizationConflictDlg.Result.SyncAll)
						dlg.chkSameConflicts.Visible = true;

					choice = dlg.ShowDialog(form);
					if (dlg.chkSameConflicts.Checked)
						nextResult = choice;
					dlg.Dispose();
				}

				// carry out the user's choice
				switch(choice)
				{
					case SynchronizationConflictDlg.Result.KeepDeskNote:
						item.Body = myForm.TextEx;
						item.Save();
						SyncTime = item.LastModificationTime;
						break;
					case SynchronizationConflictDlg.Result.KeepOutlook:
						// The appearance is reset and the default font restored because the
						// Outlook body carries plain text only; UpdateDataSet then writes every
						// field, not only the text.
						myForm.ResetAppearance();
						myForm.TextEx = item.Body;
						SyncTime = item.LastModificationTime;
						LastModificationTime = item.LastModificationTime;
						this.Text = myForm.Rtf;
						font = DeskNotes.Properties.Settings.Default.Font;
						UpdateDataSet();
						break;
					case SynchronizationConflictDlg.Result.Merge:
						// Merged text is this note's plain text, a stamped separator line and the
						// Outlook body; the same string is written to both sides so they match
						// afterwards.
						StringBuilder sb = new StringBuilder(this.MyForm.TextEx);
						sb.Append("\r\n");
						sb.AppendFormat(Resources.AppResource.OutlookMergedText, DateTime.Now.ToShortDateString(), DateTime.Now.ToShortTimeString());
						sb.Append("\r\n");
						sb.Append(item.Body);
						item.Body = sb.ToString();
						item.Save();
						this.MyForm.TextEx = sb.ToString();
						SyncTime = item.LastModificationTime;
						LastModificationTime = item.LastModificationTime;
						this.Text = this.MyForm.TextEx;
						break;
				}
				return choice;
			}

			return SynchronizationConflictDlg.Result.Cancel;
		}
		#endregion

		#region IPrintableNote Members

		public string HeaderText
		{
			get
			{
				return string.Format(MainResource.GetString("REMINDER"), AlarmText);
			}
		}

		public bool	HasHeader
		{
			get 
			{
				return HasAlarm;
			}
		}

		public System.Drawing.StringAlignment HeaderAlign
		{
			get
			{
				return StringAlignment.Center;
			}
		}

		public Font GetOwnFont
		{
			get
			{
				return ExtraFont;
			}
		}

		public string BodyText
		{
			get
			{
				return RtfConverter.Rtf(text);
			}
		}
		
		#endregion

		
		static public Rectangle DefaultPosition = new Rectangle(100, 100, 300, 300);

		//
		// Internal Data
		//
		private string			text						= null;
		private long             id                          = 0; 
		private double           opacity                     = 1;                         
		private DateTime         alarm                       = DateTime.MinValue;        
		private DateTime         lastModificationTime        = DateTime.MinValue;        
		private DateTime         syncTime                    = DateTime.MinValue;        
		private Font             font                        = null;                     
		private Color            textColor;              
		private Color            backgroundColor;             
		private string           outlookEntryID              = null;                     
		private bool             onTop                       = false;                    
		private bool             hidden                      = false;                    
		private bool				 switchable					   = false;							
		private bool				 showFormatting			   = false;
		private Rectangle		 position;                                                        
		private DeskNotesData	 dataHandler					= null;
		private NoteForm		 myForm							= null;
		private RemindersActionHandler	missedRemindersHandler	= null;
		/// <summary>
		/// Unlike the other setters, an unsaved note (id 0) only updates the field here and does
		/// not create a row.
		/// </summary>
		public DateTime SyncTime
		{
			get
			{
				return syncTime;
			}
			set
			{
				syncTime = value;

				// reflect the changes to the dataset
				//
				if (id != 0)
				{
					DeskNoteDB.DeskNoteRow noteRow = GetMyDataSetRow();
					if (noteRow != null)
						noteRow.SyncTime = syncTime;
				}
			}
		}
		public DateTime LastModificationTime
		{
			get
			{
				return lastModificationTime;
			}
			set
			{
				lastModificationTime = value;

				// reflect the changes to the dataset
				//
				if (id != 0)
				{
					DeskNoteDB.DeskNoteRow noteRow = GetMyDataSetRow();
					if (noteRow != null)
						noteRow.LastModificationTime = lastModificationTime;
				}
			}
		}
		public string OutlookEntryID
		{
			get
			{
				return outlookEntryID;
			}
			set
			{
				outlookEntryID = value;

				// reflect the changes to the dataset
				//
				if (id != 0)
				{
					DeskNoteDB.DeskNoteRow noteRow = GetMyDataSetRow();
					if (noteRow != null)
						noteRow.OutlookEntryID = outlookEntryID;
				}
			}
		}
		public bool ShowFormatting
		{
			get
			{
				return showFormatting;
			}
			set
			{
				showFormatting = value;

				// reflect the changes to the dataset
				//
				if (id == 0)
					UpdateDataSet();
				else
				{
					DeskNoteDB.DeskNoteRow noteRow = GetMyDataSetRow();
					if (noteRow != null)
						noteRow.ShowFormatting = showFormatting;
				}
			}
		}
	}
}
