/*
 * Acts as the program's central note handler. It extends the typed data set DeskNoteDB, so the
 * note, position and font tables it inherits are what gets written to the data file. Settings are
 * first copied from the registry into Properties.Settings. OpenDataSet or CreateNewDataSet then
 * loads or creates the XML file, ReadAllData builds Note objects and starts the autosave timer,
 * and ShowDeskNotes opens a NoteForm for each note. Archive methods work on a separate
 * ArchivedNotes data set, which LoadArchive fills and archiveForm_Disposed clears; the rest of the
 * code inserts timestamps and prints on a background thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Text;
using System.Timers;
using System.Windows.Forms;
using System.Xml;

using Microsoft.Win32;

namespace DeskNotes
{
    /// <summary>
    /// Holds two views of the same notes: the inherited DeskNote tables, which are saved to disk,
    /// and the notes list of Note objects that the forms display and edit.
    /// </summary>
    public class DeskNotesData : DeskNoteDB
    {



        // ------------------------ members ------------------------------


        #region members

        #region Keys from the REGISTRY

        private const string IMEASURE_KEY = @"Control Panel\International";
        /// <summary>
        /// IsInchesMeasurement reads this value under IMEASURE_KEY in the current user's hive and
        /// treats the number 1 as inches.
        /// </summary>
        private const string IMEASURE_VALUE = "iMeasure";

        /// <summary>
        /// Constant to convert inch to millimeter.
        /// </summary>
        private const double INCH_MM = 0.254;


        // Keys for the ApplicationData Directory
        internal const string DEFAULT_DATA = "DeskNotes.xml";
        /// <summary>
        /// These are bare file names with no directory part.
        /// </summary>
        internal const string DEFAULT_ARCHIVE = "DeskNotes_Archive.xml";

        #endregion

        #region collections
        /// <summary>
        /// A list of notes (but the data is in the note form/data base handler)
        /// </summary>
        List<Note> notes = new List<Note>();
        #endregion


        //
        // Various program members
        //

        #region archives, tree, flag, printing

        private ArchivedNotes archive;
        /// <summary>
        /// Built on first use by RemindersWindow and set back to null by RemindersDisposed, so the
        /// next use builds a new form.
        /// </summary>
        private RemindersForm remindersForm;
        private NoteForm lastActiveForm;
        private bool groupFormsActivation;

        /// <summary>
        /// These hold the previous default note colours. SetNotesBackgroundColor and
        /// SetNotesTextColor recolour only the notes whose colour still equals them.
        /// </summary>
        internal Color oldBackColor;
        internal Color oldTextColor;
        private Font oldFont;
        /// <summary>
        /// When true, UsageStyle reports OldVersionFound before it checks anything else.
        /// </summary>
        internal bool oldDataFiles;

        /// <summary>
        /// Show one empty note on startup?
        /// </summary>
        private bool showEmptyNote = false;
        /// <summary>
        /// A flag to show only note that is NOT hidden.
        /// </summary>
        private bool showingAllNotes = true;

        //
        // Archive
        //
        internal ArchiveForm archiveForm;
        /// <summary>
        /// SaveArchive writes the archive file only while this is true and clears it after the
        /// write. CreateTreeFromArchive sets it when it adds the root category.
        /// </summary>
        internal bool archiveModified = false;

        //
        // printing members
        //
        private PageSettings pageSettings = new PageSettings();
        /// <summary>
        /// These are the menu items passed to the last print call that the user confirmed.
        /// </summary>
        private ToolStripMenuItem[] disabledPrintMenus;
        /// <summary>
        /// Holds the most recently created print document. A print that is still running keeps its
        /// own document as the async state, so replacing this field does not stop that print from
        /// being disposed.
        /// </summary>
        private NotePrintDocument notePrintDoc;

#endregion

        //
        // Other members
        //

        #region various members

        #region various

        private bool indexReady;

        /// <summary>
        /// A save data timer so that flush data to disk if there's no activity
        /// </summary>
        private System.Timers.Timer saveTimer;

        /// <summary>
        /// Outlook seems to be OK, a message box that warns there's
        /// no Outlook will be published only once. If TRUE, then this
        /// warning was carried out.
        /// </summary>
        private bool outlookOK;

        /// <summary>
        /// To count the interval between saving. It is <c>600000 = 10 min</c>
        /// on the first time, and if not modified to save again 
        /// a second time it is <c>1800000 = 30 min</c>.
        /// </summary>
        private const int SAVE_TIMER_BASIC = 600000;
        /// <summary>
        /// SaveTimerElapsed switches the interval to this value after a tick that finds no changes.
        /// No code here ever sets it back to SAVE_TIMER_BASIC.
        /// </summary>
        private const int SAVE_TIMER_EXT = 1800000;

#endregion

        #endregion

        #endregion // members


        // ------------------------ properties ------------------------------


        #region properties

        /// <summary>
        /// How the program is being used.
        /// </summary>
        public enum UsageType
        {
            /// <summary>
            /// UsageStyle picks one of these values; see its getter for the order in which it
            /// checks them.
            /// </summary>
            FirstTime,
            OldVersionFound,
            Regular
        }

        #region internals

        /// <summary>
        /// Outlook seems to be OK, a message box that warns there's
        /// no Outlook will be published only once. If TRUE, then this
        /// warning was carried out.
        /// </summary>
        internal bool OutlookOK
        {
            get { return outlookOK; }
            set { outlookOK = value; }
        }

        internal NoteForm LastActiveForm
        {
            get { return lastActiveForm; }
            set { lastActiveForm = value; }
        }

        internal bool GroupFormsActivation
        {
            get { return groupFormsActivation; }
            set { groupFormsActivation = value; }
        }

        #endregion

        #region static

        /// <summary>
        /// When debug is set, Read_1_5_Settings opens this key under the current user's hive
        /// instead of the one named by the REGISTRY_KEY resource. The field is public, static and
        /// not read-only, so other code can reassign it.
        /// </summary>
        public static string DEBUG_REGISTRY =
            @"Software\TELDAFEN\DeskNotes\Debug\Main";

        /// <summary>
        /// This sets debugging, only for program developers!
        /// ;-)
        /// <para>Set this static property <c>Debug = "debug"</c> to get
        /// debug features in DeskNotes.</para>
        /// </summary>
        private static bool debug = false;
        /// <summary>
        /// The property is write-only. Only the spellings "debug", "Debug" and "DEBUG" turn
        /// debugging on. Any other value leaves the flag as it is, so the setter can never turn
        /// debugging off.
        /// </summary>
        public static string Debug
        {
            set
            {
                if ("debug" == value || "Debug" == value || "DEBUG" == value)
                    debug = true;
            }
        }

        #endregion

        /// <summary>
        /// Is it showing all the notes? 
        /// </summary>
        internal bool ShowingAllNotes
        {
            get { return showingAllNotes; }
            set { showingAllNotes = value; }
        }

        /// <summary>
        /// Get archive interface.
        /// </summary>
        public ArchivedNotes Archive
        {
            // Null until LoadArchive succeeds, and set back to null by archiveForm_Disposed. Every
            // archive method that goes through this property needs an archive to be loaded.
            get { return archive; }
        }

        /// <summary>
        /// Play any sound ?
        /// </summary>
        public bool PlaySound
        {
            get
            {
                // The check looks only at whether the setting is empty; it does not look for the
                // file itself.
                if ("" != Properties.Settings.Default.SoundFile)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// What is the situation?
        /// </summary>
        public UsageType UsageStyle
        {
            // The checks run in a fixed order. OldVersionFound wins whenever oldDataFiles is set;
            // otherwise an empty DataFile setting gives FirstTime; anything else gives Regular.
            get
            {
                if (oldDataFiles)
                    return UsageType.OldVersionFound;
                if (Properties.Settings.Default.DataFile == "")
                    return UsageType.FirstTime;
                return UsageType.Regular;
            }
        }

        /// <summary>
        /// General application page settings (margins).
        /// </summary>
        internal PageSettings PageSettings
        {
            get { return pageSettings; }
            set
            {
                // The margins are also copied into the PrintMargins setting, which SaveAll writes
                // along with the other settings.
                pageSettings = value;
                Properties.Settings.Default.PrintMargins = value.Margins;
            }
        }

        /// <summary>
        /// General application page settings (margins). Converted to 
        /// millimeters
        /// </summary>
        internal PageSettings DisplayedPageSettings
        {
            get
            {
                // For inch users this returns the stored object itself, not a copy, so any change
                // a caller makes to it also changes pageSettings.
                if (IsInchesMeasurement())
                    return pageSettings;

                // The clone keeps the stored pageSettings unchanged, so only the displayed copy
                // carries metric margins.
                PageSettings mm = (PageSettings)pageSettings.Clone();
                Margins m = mm.Margins;
                // INCH_MM is 0.254, so a margin in hundredths of an inch times it gives
                // millimetres, and rounding then multiplying by 10 gives tenths of a millimetre
                // rounded to whole millimetres. For example, a 100 margin (one inch) gives 25.4,
                // which rounds to 25 and becomes 250.
                mm.Margins.Top = (int)decimal.Round((decimal)(m.Top * INCH_MM), 0) * 10;
                mm.Margins.Left = (int)decimal.Round((decimal)(m.Left * INCH_MM), 0) * 10;
                mm.Margins.Right = (int)decimal.Round((decimal)(m.Right * INCH_MM), 0) * 10;
                mm.Margins.Bottom = (int)decimal.Round((decimal)(m.Bottom * INCH_MM), 0) * 10;

                return mm;
            }
        }

        /// <summary>
        /// Reports whether the user's regional setting measures in inches. iMeasure starts at 1, so
        /// if the key or value is missing or cannot be parsed, the exception is logged and the
        /// method answers true. Any value other than 1 (for example "0") gives false.
        /// </summary>
        internal bool IsInchesMeasurement()
        {
            short iMeasure = 1;
            RegistryKey regkey = Registry.CurrentUser;
            try
            {
                // OpenSubKey returns null when the key is missing. The GetValue call that follows
                // then throws, and the catch below handles that case.
                regkey = regkey.OpenSubKey(IMEASURE_KEY);
                iMeasure = short.Parse((string)regkey.GetValue(IMEASURE_VALUE));
            }
            catch (Exception e)
            {
                Logger.WriteLine("Exception reading iMeasure info: " + e.Message);
            }
            finally
            {
                // The null check is needed because regkey becomes null when the subkey is absent.
                if (regkey != null) regkey.Close();
            }
            if (1 == iMeasure) return true;
            return false;
        }

        #endregion

        // ------------------------ methods ------------------------------


        #region Settings

        #region private/internal methods and event handlers

        internal bool Read1_0Settings()
        {
            // Reads the older settings key named by the REGISTRY_KEY_1_0 resource. It returns
            // false without a message when that key is absent. Values are written into
            // Properties.Settings one at a time, so when a later value fails to parse, the values
            // copied before it stay set even though the method shows an error and returns false.
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser;
            try
            {
                key = key.OpenSubKey(MainResource.GetString("REGISTRY_KEY_1_0"));
                if (key == null)
                {
                    return false;
                }


                Properties.Settings settings = Properties.Settings.Default;

                //
                //  Culture
                //
                string tmp = (string)key.GetValue("Culture");
                // Culture is changed only when the value is present; otherwise the current setting
                // is kept.
                if (tmp != null)
                {
                    settings.Culture = tmp;
                }

                // A missing DataFile value sets the setting to "", which UsageStyle treats as
                // first use.
                settings.DataFile = (string)key.GetValue("DataFile", "");
                // A colour is stored as a signed ARGB integer. Going through ToString lets both a
                // number value and a string value parse. For example, "-256" is 0xFFFFFF00, which
                // gives opaque yellow.
                object o = key.GetValue("BackgroundColor");
                if (null != o)
                {
                    settings.BackgroundColor = Color.FromArgb(int.Parse(o.ToString()));
                    // The loaded colour is recorded as the previous default, so a later change to
                    // the default recolours only the notes that still use this colour.
                    oldBackColor = settings.BackgroundColor;
                }

                o = key.GetValue("TextColor");
                if (null != o)
                {
                    settings.TextColor = Color.FromArgb(int.Parse(o.ToString()));
                    oldTextColor = settings.TextColor;
                }
                string fname = (string)key.GetValue("SoundFile");
                // A missing or empty sound value keeps the current SoundFile setting instead of
                // clearing it.
                if (null != fname && "" != fname)
                {
                    settings.SoundFile = fname;
                }
                string opacity = (string)key.GetValue("Opacity");
                if (null != opacity)
                {
                    // double.Parse uses the current culture's number format. Text it cannot read
                    // throws, and the catch below reports it.
                    settings.Opacity = double.Parse(opacity);
                }

                string font = (string)key.GetValue("Font.Name");
                // Font values are read only when Font.Name exists. Size falls back to 10, and each
                // style flag falls back to false.
                if (font != null)
                {
                    // A missing Font.Size reads as "10".
                    float size = float.Parse((string)key.GetValue("Font.Size", "10"));
                    // Retrieve the FontStyle enumeration.
                    FontStyle style = FontStyle.Regular;
                    // bool.Parse accepts only "true" or "false" in any letter case. Any other text
                    // throws and ends the whole read in the catch block.
                    bool b, i, s, u;
                    b = bool.Parse((string)key.GetValue("Font.Bold", "false"));
                    i = bool.Parse((string)key.GetValue("Font.Italic", "false"));
                    s = bool.Parse((string)key.GetValue("Font.Strikeout", "false"));
                    u = bool.Parse((string)key.GetValue("Font.Underline", "false"));
                    // Each true flag is ORed into the style. For example, bold and underline give
                    // FontStyle.Bold | FontStyle.Underline. The literal 0 adds nothing.
                    style |= (b) ? FontStyle.Bold : 0;
                    style |= (i) ? FontStyle.Italic : 0;
                    style |= (s) ? FontStyle.Strikeout : 0;
                    style |= (u) ? FontStyle.Underline : 0;
                    settings.Font = new Font(font, size, style);
                    oldFont = settings.Font;
                }
                return true;
            }
            catch (Exception e)
            {
                // Any parse or registry failure lands here. The user sees the error text, and the
                // caller gets false.
                MessageBox.Show(MainResource.GetString("ERROR_READ_SETTINGS") + e.Message,
                    MainResource.GetString("APP_TITLE"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Hand);
                return false;
            }
            finally
            {
                if (key != null)
                    key.Close();
            }            
        }

        /// <summary>
        /// Read settings from the Registry
        /// </summary>
        /// <returns></returns>
        internal bool Read_1_5_Settings()
        {
            // Reads the current settings key, or the debug key when Debug was set. The structure
            // matches Read1_0Settings, but this key also carries ArchiveFile, the saved tree
            // selection, InsertOnlyDate and DragDropToArchive.
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser;
            try
            {
                if (debug)
                    key = key.OpenSubKey(DEBUG_REGISTRY);
                else
                    key = key.OpenSubKey(MainResource.GetString("REGISTRY_KEY"));

                if (key == null)
                {
                    // With no current key, the older key is tried instead. In that case
                    // ArchiveFile and the other newer values keep whatever Properties.Settings
                    // already held.
                    return Read1_0Settings();
                }


                Properties.Settings settings = Properties.Settings.Default;

                //
                //  Culture
                //
                string tmp = (string)key.GetValue("Culture");
                if (tmp != null)
                {
                    settings.Culture = tmp;
                }

                // A missing DataFile or ArchiveFile value becomes an empty string. UsageStyle
                // reads an empty DataFile as first use.
                settings.DataFile = (string)key.GetValue("DataFile", "");
                settings.ArchiveFile = (string)key.GetValue("ArchiveFile", "");

                object o = key.GetValue("BackgroundColor");
                if (null != o)
                {
                    settings.BackgroundColor = Color.FromArgb(int.Parse(o.ToString()));
                    oldBackColor = settings.BackgroundColor;
                }

                o = key.GetValue("TextColor");
                if (null != o)
                {
                    settings.TextColor = Color.FromArgb(int.Parse(o.ToString()));
                    oldTextColor = settings.TextColor;
                }

                string fname = (string)key.GetValue("SoundFile");
                if (null != fname && "" != fname)
                {
                    settings.SoundFile = fname;
                }

                string opacity = (string)key.GetValue("Opacity");
                if (null != opacity)
                {
                    settings.Opacity = double.Parse(opacity);
                }


                // The saved tree selection is later matched in AddCategories to choose which
                // archive node is reselected.
                object selId = key.GetValue("SelectedNodeId");
                if (null != selId)
                {
                    settings.SelectedNodeId = long.Parse(selId.ToString());
                }
                object selType = key.GetValue("SelectedNodeType");
                if (null != selType)
                {
                    // byte.Parse throws for values above 255, and that failure ends up in the
                    // catch below.
                    settings.SelectedNodeType = byte.Parse(selType.ToString());
                }

                // A missing value reads as "false". A value that is present must be "true" or
                // "false", or the parse throws.
                settings.InsertOnlyDate = bool.Parse((string)key.GetValue("InsertOnlyDate", "false"));
                settings.DragDropToArchive = 
                    bool.Parse((string)key.GetValue("DragDropToArchive", "false"));

                // Builds the font the same way as Read1_0Settings.
                string font = (string)key.GetValue("Font.Name");
                if (font != null)
                {
                    float size = float.Parse((string)key.GetValue("Font.Size", "10"));
                    // Retrieve the FontStyle enumeration.
                    FontStyle style = FontStyle.Regular;
                    bool b, i, s, u;
                    b = bool.Parse((string)key.GetValue("Font.Bold", "false"));
                    i = bool.Parse((string)key.GetValue("Font.Italic", "false"));
                    s = bool.Parse((string)key.GetValue("Font.Strikeout", "false"));
                    u = bool.Parse((string)key.GetValue("Font.Underline", "false"));
                    style |= (b) ? FontStyle.Bold : 0;
                    style |= (i) ? FontStyle.Italic : 0;
                    style |= (s) ? FontStyle.Strikeout : 0;
                    style |= (u) ? FontStyle.Underline : 0;
                    settings.Font = new Font(font, size, style);
                    oldFont = settings.Font;
                }
                return true;
            }
            catch (Exception e)
            {
                MessageBox.Show(MainResource.GetString("ERROR_READ_SETTINGS") + e.Message,
                    MainResource.GetString("APP_TITLE"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Hand);
                return false;
            }
            finally
            {
                if (key != null)
                    key.Close();
            }            
        }

        /// <summary>
        /// Called when a property change, and writes
        /// the entire note data.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void settings_PropertyChanged(object sender,
            PropertyChangedEventArgs e)
        {
            // Any property name not listed here is ignored.
            switch (e.PropertyName)
            {
                // The notes are recoloured before oldBackColor is updated. SetNotesBackgroundColor
                // looks for notes still showing the previous default, and updating first would
                // make it look for the new colour instead.
                case "BackgroundColor":
                    SetNotesBackgroundColor();
                    oldBackColor = Properties.Settings.Default.BackgroundColor;
                    break;
                // The order matters for the same reason as the background colour: notes are
                // matched against the previous text colour, which is only replaced afterwards.
                case "TextColor":
                    SetNotesTextColor();
                    oldTextColor = Properties.Settings.Default.TextColor;
                    break;
                case "DataFile":
                    if (File.Exists(Properties.Settings.Default.DataFile))
                    {
                        DeskNoteDB dataFile = new DeskNoteDB();
                        dataFile.ReadXml(Properties.Settings.Default.DataFile,
                            XmlReadMode.Auto);
                    }
                    break;
            }
        }

        #endregion

        #region Data file handling

        /// <summary>
        /// Loads the file named by the DataFile setting into this data set and returns true. When
        /// the file is missing, the user is asked whether to create it. Yes writes the current
        /// contents with the schema and sets showEmptyNote so that ShowDeskNotes opens a first
        /// note. No returns false. Read errors are not caught here.
        /// </summary>
        internal bool OpenDataSet()
        {
            string fileName = Properties.Settings.Default.DataFile;
            if (File.Exists(fileName))
            {
                ReadXml(fileName);
                return true;
            }
            else
            {
                string text = string.Format(
                    MainResource.GetString("DATA_FILE_DOES_NOT_EXIST"),
                    fileName);
                if (DialogResult.Yes == MessageBox.Show(text,
                    MainResource.GetString("APP_TITLE"),
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question))
                {
                    // This writes whatever this data set holds at that moment, schema included, so
                    // the new file can be read back with its table layout.
                    WriteXml(fileName, XmlWriteMode.WriteSchema);
                    showEmptyNote = true;
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Create a new DeskNote data set. If the file exists, ask if
        /// we can overwrite it.
        /// </summary>
        public bool CreateNewDataSet(string fileName)
        {
            // newData is a fresh, empty data set used both to test an existing file and to write
            // an empty one.
            DeskNoteDB newData = new DeskNoteDB();
            // An existing file that reads without an XmlException is left untouched. The method
            // still returns true and sets showEmptyNote.
            if (File.Exists(fileName))
            {
                try
                {
                    newData.ReadXml(fileName, XmlReadMode.ReadSchema);
                }
                catch (XmlException e)
                {
                    Logger.WriteLine("Read DeskNotes file error: " + e.Message);
                    string text = string.Format(
                        Resources.AppResource.FileExists, fileName);

                    if (DialogResult.Yes == MessageBox.Show(text,
                        Resources.AppResource.APP_TITLE,
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Question))
                    {
                        // Overwriting replaces the unreadable file with an empty data set plus
                        // schema. Other exception types are not caught and reach the caller.
                        newData.WriteXml(fileName, XmlWriteMode.WriteSchema);
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            else
            {
                newData.WriteXml(fileName, XmlWriteMode.WriteSchema);
            }
            showEmptyNote = true;
            return true;
        }

        /// <summary>
        /// Builds a Note for each DeskNote row, removes rows that are unusable because their text
        /// is null, starts the autosave timer and then marks the data set unchanged.
        /// </summary>
        public void ReadAllData()
        {
            DeskNoteDataTable table = _DeskNote;
            // With no rows, the method returns before the autosave timer is created, so no timed
            // saves happen in that case.
            if (table.Count == 0)
            {
                return;
            }

            // if bad data - remove later
            long[] bad = new long[table.Count];
            int count = 0;

            Note note;
            foreach (DeskNoteRow dataRow in table.Rows)
            {
                note = new Note(dataRow.ID);
                try
                {
                    note.ReadFromDataSet(dataRow);
                    // A note joins the list only when its row was read successfully.
                    notes.Add(note);
                }
                catch (StrongTypingException se)
                {
                    // can't read data, probably a bad set with no text
                    if (dataRow.IstextNull())
                    {
                        bad[count++] = dataRow.ID;
                    }
                    Logger.WriteLine(se.Message + "\n" + se.StackTrace);
                }
            }

            // remove unmatched notes
            if (count > 0)
            {
                // Rows are removed only after the loop, because deleting them inside the foreach
                // would change table.Rows while it is being enumerated. Each RemoveDeskNote call
                // also saves the file.
                for (int n = 0; n < count; n++)
                {
                    RemoveDeskNote(bad[n]);
                }
            }

            // Autosave every some time
            saveTimer = new System.Timers.Timer(SAVE_TIMER_BASIC);
            // Elapsed is raised through a control of this, the UI, thread, so the data set is
            // saved between the user's edits, not during one.
            Control uiThread = new Control();
            // CreateControl creates the control's window handle on the calling thread. The handle
            // must exist for the timer to invoke through it, so ReadAllData has to run on the UI
            // thread.
            uiThread.CreateControl();
            saveTimer.SynchronizingObject = uiThread;
            saveTimer.Elapsed += new ElapsedEventHandler(SaveTimerElapsed);
            saveTimer.Enabled = true;

            // Marking every loaded row as unchanged means HasChanges in SaveTimerElapsed reports
            // only edits made after loading.
            AcceptChanges();
        }

        /// <summary>
        /// Remove a DeskNote by ID
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        internal bool RemoveDeskNote(long id)
        {
            // Deletes a note's row together with its position and font rows, then saves the data
            // file at once. Returns false when the table is empty or no row has that ID.
            DeskNoteDataTable table = _DeskNote;
            if (table.Count == 0)
            {
                return false;
            }
            // For example, id 42 gives the filter "ID = 42". Only the first matching row is
            // removed.
            string filter = "ID = " + id.ToString();
            DeskNoteRow[] rows = (DeskNoteRow[])table.Select(filter);
            if (rows.Length >= 1)
            {
                // The child position and font rows are deleted before the note row, so no rows for
                // this note remain in those tables.
                positionRow[] pr = rows[0].GetpositionRows();
                if (pr.Length > 0)
                {
                    foreach (positionRow p in pr)
                    {
                        p.Delete();
                    }
                    // AcceptChanges on the child table makes the deletions final right away, so
                    // they are removed and not just marked as deleted.
                    position.AcceptChanges();
                }

                fontRow[] fr = rows[0].GetfontRows();
                if (fr.Length > 0)
                {
                    foreach (fontRow f in fr)
                    {
                        f.Delete();
                    }
                    font.AcceptChanges();
                }

                rows[0].Delete();

                // update changes permenently NOW
                table.AcceptChanges();
                // Save writes the whole data set to the file named by the DataFile setting.
                Save();

                return true;
            }
            return false;
        }

        /// <summary>
        /// Removes position and font rows whose DeskNote_Id is null. This runs only while the
        /// OrphansRemoved setting is false.
        /// </summary>
        internal void CleanOrphans()
        {
            bool needSave = false;
            Properties.Settings s = Properties.Settings.Default;
            try
            {
                if (!s.OrphansRemoved)
                {
                    // A null DeskNote_Id means the row belongs to no note.
                    positionRow[] posOrphans = (positionRow[])
                        position.Select("DeskNote_Id IS Null");
                    Logger.WriteLine("CleanOrphans will remove {0} Position records",
                        posOrphans.Length);
                    if (posOrphans.Length > 0)
                    {
                        needSave = true;
                        foreach (positionRow pos in posOrphans)
                        {
                            pos.Delete();
                        }
                        position.AcceptChanges();
                    }
                    fontRow[] fonOrphans = (fontRow[])
                        font.Select("DeskNote_Id IS Null");
                    Logger.WriteLine("CleanOrphans will remove {0} Fonts records",
                        fonOrphans.Length);
                    if (fonOrphans.Length > 0)
                    {
                        needSave = true;
                        foreach (fontRow fon in fonOrphans)
                        {
                            fon.Delete();
                        }
                        font.AcceptChanges();
                    }
                    // The data file is written only when at least one row was removed.
                    if (needSave)
                        Save();
                }
            }
            catch (Exception e)
            {
                Logger.WriteLine("CleanOrphans exception {0}, " + e.StackTrace, e.Message);
            }
            finally
            {
                // The flag is set and saved in finally, so even a run that threw is never tried
                // again.
                s.OrphansRemoved = true;
                s.Save();
            }
        }

        #endregion

        #endregion


#region Core DeskNote methods

        /// <summary>
        /// Show all the DeskNotes.
        /// </summary>
        internal void ShowDeskNotes()
        {
            // With no notes, a first note is created only when OpenDataSet or CreateNewDataSet
            // asked for one and the ShowInitialDeskNote setting allows it.
            if (notes.Count == 0)
            {
                if (showEmptyNote &&
                    Properties.Settings.Default.ShowInitialDeskNote)
                    CreateNewNote(MainResource.GetString("FIRST_NOTE"), Note.DefaultPosition);
            }
            else
            {
                NoteForm f;
                Note topMostNote = null;
                foreach (Note n in notes)
                {
                    // Each note gets this handler as its DataHandler before any form is built for
                    // it.
                    n.DataHandler = this;

                    // Notes that are not on top get their forms right away, sized and placed from
                    // the stored position.
                    if (!n.OnTop)
                    {
                        f = new NoteForm(n.Switchable);
                        f.NoteData = n;
                        f.Bounds = n.Position;
                        f.Show();
                        // The form is shown before it is hidden, so even a hidden note's form is
                        // created and loaded; it is then hidden again.
                        if (n.Hidden)
                            f.Hide();
                    }
                    else
                    {
                        // This is always true in the else branch. With several OnTop notes only
                        // the last one seen gets a form.
                        if (n.OnTop)
                            topMostNote = n;
                    }
                }
                // The on-top note's form is opened last, after all the other forms.
                if (topMostNote != null)
                {
                    NoteForm topNoteForm = new NoteForm(topMostNote.Switchable);
                    topNoteForm.NoteData = topMostNote;
                    topNoteForm.Show();
                }
            }
            // This is set to false after startup display, whichever branch ran.
            ShowingAllNotes = false;
        }

        /// <summary>
        /// Create a new blank, empty note.
        /// </summary>
        /// <returns></returns>
        public Note CreateNewNote(string text, System.Drawing.Rectangle position)
        {
            // Creates a note with ID 0 in the default colours, adds it to the list and the data
            // set, shows its form, and selects all of its text so that typing replaces it.
            Properties.Settings s = Properties.Settings.Default;

            Note n = new Note(0, text, position,
                s.BackgroundColor, s.TextColor,
                s.NewSwitchable);
            NoteForm newForm = new NoteForm(n.Switchable);
            newForm.NoteData = n;
            n.DataHandler = this;
            // The note joins the list before UpdateDataSet, so it is already counted by
            // ConfirmTopMost and SaveAll.
            notes.Add(n);
            n.UpdateDataSet();

            newForm.Show();
            // Is this TopMost ?
            ConfirmTopMost();
            newForm.SetResizableBorder();

            newForm.txtNote.Select();
            newForm.txtNote.SelectAll();

            return n;
        }

        /// <summary>
        /// Opens a note taken from the archive, such as one built by GetNoteFromArchive. It is
        /// registered and shown like a new note, but its text is not selected. It always returns
        /// true.
        /// </summary>
        internal bool ShowArchivedNote(Note note)
        {
            NoteForm newForm  = new NoteForm(note.Switchable);
            newForm.NoteData = note;
            note.DataHandler = this;
            notes.Add(note);
            note.UpdateDataSet();

            newForm.Show();
            ConfirmTopMost();

            return true;
        }

        /// <summary>
        /// To select the current <c>OnTop</c> form
        /// </summary>
        internal void ConfirmTopMost()
        {
            // Only the first note in list order that has OnTop set gets TopMost. The loop stops
            // there, and each note it reaches needs a form in MyForm.
            foreach (Note n in notes)
            {
                if (n.OnTop)
                {
                    n.MyForm.TopMost = true;
                    break;
                }
            }
        }

        /// <summary>
        /// Clears OnTop on every note and TopMost on each of their forms, so a caller can then mark
        /// one note as the on-top note.
        /// </summary>
        internal void ResetCurrentTopMost()
        {
            foreach (Note n in notes)
            {
                if (n.OnTop)
                {
                    n.OnTop = false;
                    n.MyForm.TopMost = false;
                }
            }
        }

        /// <summary>
        /// Save data to disk without user interaction
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        private void SaveTimerElapsed(object source, ElapsedEventArgs e)
        {
            // Raised through the timer's SynchronizingObject, so this runs on the UI thread.
            if (HasChanges())
            {
                // AcceptChanges comes before Save so that the next tick sees only edits made after
                // this save. The interval is left as it is.
                AcceptChanges();
                Save();
            }
            else
            {
                // A tick with no changes stretches the wait from 10 to 30 minutes. A later tick
                // that does find changes keeps the 30-minute interval.
                if (saveTimer.Interval == SAVE_TIMER_BASIC)
                    saveTimer.Interval = SAVE_TIMER_EXT;
            }
        }

        /// <summary>
        /// Save all notes to the XML database.
        /// </summary>
        internal void Save()
        {
            // Writes every table, with schema, to the file named by the DataFile setting. Other
            // exception types reach the caller.
            try
            {
                WriteXml(Properties.Settings.Default.DataFile, XmlWriteMode.WriteSchema);
            }
            catch (System.Security.SecurityException se)
            {
                string text = string.Format(
                    MainResource.GetString("ERROR_WRITE_DATA"),
                    Properties.Settings.Default.DataFile,
                    se.Message + "\n");
                // Yes writes the file again; No leaves it unsaved.
                if (DialogResult.Yes == MessageBox.Show(text,
                    MainResource.GetString("APP_TITLE"),
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Hand))
                {
                    // Yes calls Save again, so the write keeps being retried until it succeeds or
                    // the user answers No.
                    Save();
                }
            }
            catch (System.IO.IOException e)
            {
                Logger.WriteLine("Save() error: " + e.Message);
                Logger.WriteLine("   " + e.TargetSite.Name + "; " + e.StackTrace);
                if (DialogResult.Yes == MessageBox.Show(string.Format(
                    MainResource.GetString("ERROR_WRITE_DATA"),
                    Properties.Settings.Default.DataFile, e.Message + "\n"),
                    MainResource.GetString("APP_TITLE"),
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Hand))
                {
                    Save();
                }
            }
        }

        internal void SaveArchive()
        {
            // Nothing is written unless an archive is loaded and has been marked as modified.
            // Write errors are not caught here.
            if (archive != null && archiveModified)
            {
                archive.WriteXml(Properties.Settings.Default.ArchiveFile, XmlWriteMode.WriteSchema);
                archiveModified = false;
            }
        }

        /// <summary>
        /// Exit the application.
        /// </summary>
        internal void Exit()
        {
            Application.Exit();
        }

        /// <summary>
        /// Save application state, settings and data.
        /// </summary>
        internal void SaveAll()
        {
            try
            {
                // The order is fixed: the archive first, then each note copies its current state
                // into the data set, then the data file is written. SystemExceptions from these
                // steps are logged and do not stop the settings save.
                SaveArchive();
                foreach (Note note in notes)
                {
                    note.UpdateDataSet();
                }
                Save();
            }
            catch (SystemException se)
            {
                Logger.WriteLine("SaveArchive error: " + se.Message);
                Logger.WriteLine("   " + se.TargetSite.Name + "; " + se.StackTrace);
            }
            finally
            {
                // The logger is closed before the settings are saved, so a failure there is shown
                // to the user in a message box rather than logged.
                Logger.Close();
            }
            try
            {
                Properties.Settings.Default.Save();
            }
            catch (Exception e)
            {
                MessageBox.Show(Resources.AppResource.ERROR_WRITE_SETTINGS + e.Message,
                    Resources.AppResource.APP_TITLE,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Hand);
            }
        }

#endregion


        #region Archive handling

        /// <summary>
        /// Makes sure an archive file can be used, following the same rules as CreateNewDataSet. A
        /// readable existing file is kept, a missing one is created empty, and an unreadable one is
        /// overwritten only if the user says yes; otherwise the method returns false.
        /// </summary>
        internal bool CreateArchiveFile(string archiveFileName)
        {
            ArchivedNotes a = new ArchivedNotes();
            if (File.Exists(archiveFileName))
            {
                try
                {
                    a.ReadXml(archiveFileName, XmlReadMode.ReadSchema);
                }
                catch (XmlException e)
                {
                    Logger.WriteLine("Read Archive error: " + e.Message);
                    string text = string.Format(
                        Resources.AppResource.FileExists, archiveFileName);

                    if (DialogResult.Yes == MessageBox.Show(text,
                        Resources.AppResource.APP_TITLE,
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Question))
                    {
                        a.WriteXml(archiveFileName, XmlWriteMode.WriteSchema);
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            else
            {
                a.WriteXml(archiveFileName, XmlWriteMode.WriteSchema);
                return true;
            }
            // Reached only when an existing file was read without an XmlException.
            return true;
        }

        /// <summary>
        /// Returns true at once when an archive is already loaded. Otherwise it loads the file
        /// named by the ArchiveFile setting. When that file is missing, the user is asked to pick
        /// or name a file, which is created if needed and stored as the new setting. Only
        /// IOExceptions are caught.
        /// </summary>
        internal bool LoadArchive()
        {
            string archiveFile;
            try
            {
                if (archive == null)
                {
                    archiveFile = Properties.Settings.Default.ArchiveFile;
                    if (!File.Exists(archiveFile))
                    {
                        OpenFileDialog ofd = new OpenFileDialog();
                        ofd.Title = MainResource.GetString("ARCHIVE_FILE_OPEN");
                        ofd.FileName = archiveFile;
                        // CheckFileExists is false so the user can type a new name, which
                        // CreateArchiveFile then creates.
                        ofd.CheckFileExists = false;
                        ofd.DefaultExt = "xml";
                        ofd.Filter = "XML file|*.xml|All files|*.*";
                        if (DialogResult.OK == ofd.ShowDialog())
                        {
                            archiveFile = ofd.FileName;
                            if (CreateArchiveFile(archiveFile))
                            {
                                // The setting changes only after the chosen file has been checked
                                // or created.
                                Properties.Settings.Default.ArchiveFile = archiveFile;
                                archive = new ArchivedNotes();
                                archive.ReadXml(archiveFile);
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            MessageBox.Show(MainResource.GetString("ERROR_ARCHIVE_FILE_NOT_SELECTED"),
                                MainResource.GetString("APP_TITLE"),
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);
                            return false;
                        }
                    }
                    else
                    {
                        archive = new ArchivedNotes();
                        archive.ReadXml(archiveFile);
                        return true;
                    }
                }
                else
                {
                    return true;
                }
            }
            catch (System.IO.IOException e)
            {
                string text = string.Format(
                    MainResource.GetString("ERROR_WRONG_FILE"),
                    Properties.Settings.Default.ArchiveFile,
                    e.Message);
                MessageBox.Show(text,
                    MainResource.GetString("APP_TITLE"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Hand);
                return false;
            }
        }

        #region Index
        /// <summary>
        /// Deletes the search index file named by the SearchableArchiveUrl setting. Failures are
        /// only logged. File.Delete does not throw for a file that does not exist.
        /// </summary>
        internal void DeleteArchiveIndex()
        {
            Properties.Settings s = Properties.Settings.Default;
            string idx = s.SearchableArchiveUrl;
            try
            {
                File.Delete(idx);
            }
            catch (Exception e)
            {
                Logger.WriteLine(e.Message + "\n" + e.StackTrace);
            }
        }

        /// <summary>
        /// Builds the search index from the archive file, but only when that file exists. Progress
        /// and completion are reported back through the two handlers below.
        /// </summary>
        internal void CreateArchiveIndex()
        {
            SearchableArchive idxFile = new SearchableArchive();
            Properties.Settings s = Properties.Settings.Default;
            idxFile.Filename = s.SearchableArchiveUrl;
            if (File.Exists(s.ArchiveFile))
            {
                idxFile.FillData(s.ArchiveFile,
                    new ProgressChangedEventHandler(index_ProgressChanged),
                    new RunWorkerCompletedEventHandler(index_RunWorkerCompleted));
            }
        }

        private void index_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }

        private void index_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // indexReady becomes true only when the index build finished without being cancelled.
            if (!e.Cancelled)
                indexReady = true;
        }

        #endregion

        #region archive form handler

        internal void archiveForm_Disposed(object sender, EventArgs e)
        {
            // Both references are cleared, so the next LoadArchive reads the archive file again.
            archiveForm = null;
            archive = null;
        }

        #endregion // archive form handling

#endregion // archive handling


        //
        // Some helpers
        //

        #region helpers

        /// <summary>
        /// Set notes background color
        /// </summary>
        public void SetNotesBackgroundColor()
        {
            // Colours are compared as ARGB integers because Color equality also compares how the
            // colour was named. Color.Yellow and Color.FromArgb(-256) are not equal as Colors, but
            // they give the same ARGB value.
            if (notes.Count != 0)
            {
                Color backColor = Properties.Settings.Default.BackgroundColor;
                int oldBack = oldBackColor.ToArgb();
                foreach (Note note in notes)
                {
                    if (oldBack == note.BackgroundColor.ToArgb())
                    {
                        note.BackgroundColor = backColor;
                        // Both the note data and its open form are updated, so each note must have
                        // a form in MyForm.
                        note.MyForm.BackgroundColor = backColor;
                    }
                }
            }
        }

        public void SetNotesTextColor()
        {
            if (notes.Count != 0)
            {
                Color textColor = Properties.Settings.Default.TextColor;
                foreach (Note note in notes)
                {
                    // Only notes still showing the previous default colour follow the new default.
                    // Colours are compared by ARGB value, as in SetNotesBackgroundColor.
                    if (note.TextColor.ToArgb() == oldTextColor.ToArgb())
                    {
                        note.TextColor = textColor;
                        note.MyForm.TextColor = textColor;
                    }
                }
            }
        }

        #endregion



        #region Time Stamp


        /// <summary>
        /// Gives the current date in the culture's short date pattern. Unless InsertOnlyDate is
        /// set, a space and the short time follow.
        /// </summary>
        internal string TimeStamp
        {
            get
            {
                System.Globalization.DateTimeFormatInfo dfi =
                    Application.CurrentCulture.DateTimeFormat;
                StringBuilder stamp = new StringBuilder(20);
                stamp.Append(System.DateTime.Now.ToString(dfi.ShortDatePattern));
                if (!Properties.Settings.Default.InsertOnlyDate)
                {
                    stamp.Append(" ");
                    stamp.Append(System.DateTime.Now.ToString(dfi.ShortTimePattern));
                }
                return stamp.ToString();
            }
        }

        /// <summary>
        /// Inserts a timestamp into text at position and returns the new text. Through ref,
        /// position is moved to where the caret should go. position must be between 0 and
        /// text.Length, because the character before it is read.
        /// </summary>
        internal string InsertTimestamp(string text, ref int position)
        {
            System.Globalization.DateTimeFormatInfo dfi =
                Application.CurrentCulture.DateTimeFormat;
            StringBuilder stamp = new StringBuilder(20);
            stamp.Append(System.DateTime.Now.ToString(dfi.ShortDatePattern));
            if (!Properties.Settings.Default.InsertOnlyDate)
            {
                stamp.Append(" ");
                stamp.Append(System.DateTime.Now.ToString(dfi.ShortTimePattern));
            }

            int start = position;

            // At the start of the text, or after a newline, the stamp is followed by two newlines,
            // and the caret ends up between them. For example, with a 10-character stamp at 0 in
            // "abc", the result is the stamp, "\n\nabc", and position becomes 11.
            if (position == 0)
            {
                stamp.Append("\n\n");
                start = start + stamp.Length - 1;
            }
            else if ("\n" == text.Substring(position - 1, 1))
            {
                stamp.Append("\n\n");
                start = start + stamp.Length - 1;
            }
            else
            {
                // In the middle of a line, the stamp gets a newline on each side, and the caret
                // lands after the closing newline. For example, a 10-character stamp at 3 in "abc"
                // gives "abc\n" + stamp + "\n", and position becomes 15.
                stamp.Insert(0, "\n");
                stamp.Append("\n");
                start = start + stamp.Length;
            }
            string tmp = text.Insert(position, stamp.ToString());
            position = start;

            return tmp;
        }

        #endregion

        #region Reminders

        /// <summary>
        /// Builds the reminders form on first access and returns the same form until
        /// RemindersDisposed clears it.
        /// </summary>
        internal RemindersForm RemindersWindow
        {
            get
            {
                if (remindersForm == null)
                    remindersForm = new RemindersForm(this);
                return remindersForm;
            }
        }

        public void RemindersDisposed(object sender, EventArgs e)
        {
            remindersForm = null;
        }

#endregion


# region Archive Data Interface

        /// <summary>
        /// Update a category by ID.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="text"></param>
        internal bool UpdateCategory(long id, TreeNode parent, string text,
            bool isExpanded)
        {
            // Renames a category, moves it under parent when parent is not null, and stores its
            // expanded state. Returns false when no row has that id. An archive must be loaded.
            ArchivedNotes.CategoryDataTable table = Archive.Category;
            ArchivedNotes.CategoryRow[] rows = 
                (ArchivedNotes.CategoryRow[])table.Select("id = " + id.ToString());
            if (rows.Length != 0)
            {
                rows[0].Name = text;
                if (parent != null)
                    rows[0].parentID = ((DeskNotesTreeNode)parent).ID;
                rows[0].IsExpanded = isExpanded;
                // The row's edit is committed at once.
                rows[0].AcceptChanges();
                return true;
            }
            return false;
        }

        internal bool UpdateCategoryExpanded(long id, bool isExpanded)
        {
            ArchivedNotes.CategoryDataTable table = Archive.Category;
            ArchivedNotes.CategoryRow[] rows =
                (ArchivedNotes.CategoryRow[])table.Select("id = " + id.ToString());
            if (rows.Length != 0)
            {
                rows[0].IsExpanded = isExpanded;
                rows[0].AcceptChanges();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Update an existing note by the given ID
        /// </summary>
        /// <param name="note"></param>
        /// <param name="catID"></param>
        internal bool UpdateArchivedNote(ArchivedNoteNode note, long catID)
        {
            ArchivedNotes.ArchivedNoteDataTable table = Archive.ArchivedNote;
            ArchivedNotes.ArchivedNoteRow[] rows =
                (ArchivedNotes.ArchivedNoteRow[])table.Select("id = " + note.ID.ToString());
            if (rows.Length != 0)
            {
                // Only the text, category, modification time and background colour are updated.
                // The text colour, position and font rows are left as they are.
                rows[0].text = note.NoteText;
                rows[0].CategoryID = catID;
                rows[0].LastModificationTime = note.LastModificationTime;
                rows[0].backColor = note.PanelBackColor.ToArgb();
                rows[0].AcceptChanges();
                return true;
            }
            return false;

        }

        internal bool RemoveArchivedNote(long id)
        {
            ArchivedNotes.ArchivedNoteDataTable table = Archive.ArchivedNote;
            ArchivedNotes.ArchivedNoteRow[] rows =
                (ArchivedNotes.ArchivedNoteRow[])table.Select("id = " + id.ToString());
            if (rows.Length != 0)
            {
                // The note's position and font rows are removed outright before the note row
                // itself. Returns false when no note has that id.
                ArchivedNotes.PositionRow[] pos = rows[0].GetPositionRows();
                foreach (ArchivedNotes.PositionRow p in pos)
                {
                    Archive.Position.RemovePositionRow(p);
                    Archive.Position.AcceptChanges();
                }

                ArchivedNotes.FontRow[] fon = rows[0].GetFontRows();
                foreach (ArchivedNotes.FontRow f in fon)
                {
                    Archive.Font.RemoveFontRow(f);
                    Archive.Font.AcceptChanges();
                }

                Archive.ArchivedNote.RemoveArchivedNoteRow(rows[0]);
                Archive.ArchivedNote.AcceptChanges();
                return true;
            }
            return false;
        }

        internal CategoryNode CreateTreeFromArchive(ref TreeNode selectedNode)
        {
            CategoryNode cat;
            ArchivedNotes.CategoryDataTable cdt = Archive.Category;
            // An empty category table gets a root category, which is saved to the archive file at
            // once. A non-empty table must already contain its root.
            if (cdt.Count == 0)
            {
                cat = new CategoryNode(MainResource.GetString("DEFAULT_ARCHIVE_CATEGORY"));
                // add default category with PK==0, this is a hidden row!
                ArchivedNotes.CategoryRow row =
                    Archive.Category.AddCategoryRow(0, cat.Text, false);
                // parentID -1 marks the root. The else branch below looks for it on later loads.
                row.parentID = -1;
                cdt.AcceptChanges();
                archiveModified = true;
                SaveArchive();
            }
            else
            {
                // A row with parentID -1 must exist whenever the table is not empty. If there are
                // several, the first one returned is used.
                ArchivedNotes.CategoryRow[] rows =
                    (ArchivedNotes.CategoryRow[])cdt.Select("parentID = -1");
                cat = new CategoryNode(rows[0].Name, rows[0].ID);
                if (!rows[0].IsIsExpandedNull())
                    cat.IsExpanded = rows[0].IsExpanded;
            }
            AddCategories(cat, cat.ID, ref selectedNode);
            return cat;
        }

        /// <summary>
        /// Fills parent with its subcategories first, each one with its whole subtree, and then
        /// with the notes that belong to category id. Along the way, selectedNode is set to the
        /// node that matches the saved SelectedNodeType and SelectedNodeId.
        /// </summary>
        internal void AddCategories(CategoryNode parent, long id, ref TreeNode selectedNode)
        {
            CategoryNode c;
            // first the sub categories
            ArchivedNotes.CategoryDataTable table = Archive.Category;
            ArchivedNotes.CategoryRow[] rows =
                (ArchivedNotes.CategoryRow[])table.Select("parentID = " + id.ToString());
            if (rows.Length >= 1)
            {
                foreach (ArchivedNotes.CategoryRow r in rows)
                {
                    try
                    {
                        c = new CategoryNode(r.Name, r.ID);
                    }
                    catch (StrongTypingException se)
                    {
                        // A category whose name cannot be read gets the default category name and
                        // keeps its ID.
                        c = new CategoryNode(Resources.AppResource.DEFAULT_ARCHIVE_CATEGORY, r.ID);
                        Logger.WriteLine(se.Message + "\n" + se.StackTrace);
                    }
                    if (!r.IsIsExpandedNull())
                        c.IsExpanded = r.IsExpanded;
                    if (Properties.Settings.Default.SelectedNodeType == DeskNotesTreeNode.CATEGORY &&
                        Properties.Settings.Default.SelectedNodeId == r.ID)
                    {
                        selectedNode = c;
                    }
                    parent.Nodes.Add(c);
                    // The recursion builds each subtree before the loop moves to the next sibling.
                    AddCategories(c, r.ID, ref selectedNode);
                }
            }
            // then the notes in this category
            ArchivedNotes.ArchivedNoteDataTable ntable = Archive.ArchivedNote;
            ArchivedNotes.ArchivedNoteRow[] nrows =
                (ArchivedNotes.ArchivedNoteRow[])ntable.Select("CategoryID = " + id.ToString());
            if (nrows.Length >= 1)
            {
                ArchivedNoteNode anode;
                foreach (ArchivedNotes.ArchivedNoteRow r in nrows)
                {
                    anode = new ArchivedNoteNode(r.text, r.ID);
                    anode.ArchivedTime = r.dateArchived;
                    if (!r.IsLastModificationTimeNull())
                        anode.LastModificationTime = r.LastModificationTime;

                    if (!r.IsbackColorNull())
                        anode.PanelBackColor = Color.FromArgb(r.backColor);
                    if (!r.IstextColorNull())
                        anode.PanelTextColor = Color.FromArgb(r.textColor);
                    // GetFont returns null when the note has no font row.
                    anode.Font = GetFont(r);
                    if (Properties.Settings.Default.SelectedNodeType == DeskNotesTreeNode.NOTE &&
                        Properties.Settings.Default.SelectedNodeId == r.ID)
                    {
                        selectedNode = anode;
                    }
                    parent.Nodes.Add(anode);
                }
            }
        }

        
        /// <summary>
        /// Builds a Font from the note's first font row. It returns null when the note has none,
        /// for example when the note uses the default font.
        /// </summary>
        private Font GetFont(ArchivedNotes.ArchivedNoteRow noteRow)
        {
            ArchivedNotes.FontRow[] fontRow = noteRow.GetFontRows();
            if (fontRow.Length > 0)
            {
                // Retrieve the FontStyle enumeration.
                FontStyle style = FontStyle.Regular;
                bool b = fontRow[0].bold;
                bool i = fontRow[0].italic;
                bool s = fontRow[0].strikeout;
                bool u = fontRow[0].underline;
                style |= (b) ? FontStyle.Bold : 0;
                style |= (i) ? FontStyle.Italic : 0;
                style |= (s) ? FontStyle.Strikeout : 0;
                style |= (u) ? FontStyle.Underline : 0;
                return new Font(fontRow[0].name, fontRow[0].size, style);
            }
            return null;
        }

        /// <summary>
        /// Copies a live note into the archive as a note row, a position row and, if the note has
        /// an extra font, a font row. node.Parent must be a DeskNotesTreeNode, and its ID becomes
        /// the note's category.
        /// </summary>
        internal bool ArchiveDeskNote(ArchivedNoteNode node, Note note)
        {
            ArchivedNotes.ArchivedNoteRow newNoteRow =
                archive.ArchivedNote.AddArchivedNoteRow(((DeskNotesTreeNode)node.Parent).ID,
                note.Text, note.TextColor.ToArgb(), note.BackgroundColor.ToArgb(),
                node.ArchivedTime, node.LastModificationTime);

            archive.Position.AddPositionRow(newNoteRow, 
                note.Position.X, note.Position.Y,
                note.Position.Width, note.Position.Height);

            if (note.ExtraFont != null)
            {
                archive.Font.AddFontRow(note.ExtraFont.Name,
                    note.ExtraFont.Size,
                    note.ExtraFont.Bold,
                    note.ExtraFont.Italic,
                    note.ExtraFont.Strikeout,
                    note.ExtraFont.Underline,
                    newNoteRow);

            }
            archive.AcceptChanges();
            // After the rows are committed, the tree node takes the ID the new row received, so
            // later updates and removals can find it.
            node.ID = newNoteRow.ID;
            return true;
        }

        /// <summary>
        /// node.Parent must be a CategoryNode, and its ID becomes the parentID of the new row. The
        /// node then takes the new row's ID.
        /// </summary>
        internal bool AddArchiveCategory(CategoryNode node)
        {
            ArchivedNotes.CategoryRow newCategoryRow =
                archive.Category.AddCategoryRow(((CategoryNode)node.Parent).ID,
                node.Text, node.IsExpanded);

            archive.Category.AcceptChanges();
            node.ID = newCategoryRow.ID;
            return true;
        }

        /// <summary>
        /// Removes a category and everything below it, depth first: subcategories first, then this
        /// category's notes with their position and font rows, then the category row itself.
        /// </summary>
        internal bool RemoveCategory(long id)
        {
            ArchivedNotes.CategoryRow[] rows =
                (ArchivedNotes.CategoryRow[])archive.Category.Select("parentID = " + id.ToString());
            foreach (ArchivedNotes.CategoryRow r in rows)
            {
                RemoveCategory(r.ID);
            }
            ArchivedNotes.ArchivedNoteRow[] nrows =
                (ArchivedNotes.ArchivedNoteRow[])archive.ArchivedNote.Select("CategoryID = " + id.ToString());
            foreach (ArchivedNotes.ArchivedNoteRow r in nrows)
            {
                ArchivedNotes.PositionRow[] prows = r.GetPositionRows();
                // Each archived note must have a position row, which ArchiveDeskNote always adds.
                // A font row is optional.
                archive.Position.RemovePositionRow(prows[0]);
                ArchivedNotes.FontRow[] frows = r.GetFontRows();
                if (frows.Length > 0)
                    archive.Font.RemoveFontRow(frows[0]);
                archive.ArchivedNote.RemoveArchivedNoteRow(r);
            }
            ArchivedNotes.CategoryRow[] crows =
                (ArchivedNotes.CategoryRow[])archive.Category.Select("ID = " + id.ToString());
            // The category itself must exist; otherwise crows[0] throws.
            archive.Category.RemoveCategoryRow(crows[0]);

            archive.AcceptChanges();
            return true;
        }

        /// <summary>
        /// Builds a new Note with ID 0 from an archived row. It takes the row's colours and its
        /// first position row, or Note.DefaultPosition when the row has none, plus its font.
        /// Returns null when no row has that id.
        /// </summary>
        internal Note GetNoteFromArchive(long id)
        {
            ArchivedNotes.ArchivedNoteDataTable table = Archive.ArchivedNote;
            ArchivedNotes.ArchivedNoteRow[] rows =
                (ArchivedNotes.ArchivedNoteRow[])table.Select("id = " + id.ToString());
            if (rows.Length != 0)
            {
                Color textColor = Color.FromArgb(rows[0].textColor);
                Color backColor = Color.FromArgb(rows[0].backColor);
                Rectangle position = Note.DefaultPosition;
                ArchivedNotes.PositionRow[] pos = rows[0].GetPositionRows();
                if (pos.Length != 0)
                {
                    position = new Rectangle(pos[0].x, pos[0].y, pos[0].width, pos[0].height);
                }
                Font font = GetFont(rows[0]);
                Note note;
                Properties.Settings s = Properties.Settings.Default;
                if (font != null)
                {
                    note = new Note(0, rows[0].text, position, backColor,
                        textColor, font, s.NewSwitchable);
                }
                else
                {
                    note = new Note(0, rows[0].text, position, backColor,
                        textColor, null, s.NewSwitchable);                
                }
                if (!rows[0].IsLastModificationTimeNull())
                {
                    note.LastModificationTime = rows[0].LastModificationTime;
                }
                return note;
            }
            return null;
        }

        /// <summary>
        /// Returns an empty string when the note or its category cannot be found.
        /// </summary>
        internal string GetCategoryNameFromNoteID(long id)
        {
            ArchivedNotes.ArchivedNoteDataTable table = Archive.ArchivedNote;
            ArchivedNotes.ArchivedNoteRow[] rows =
                (ArchivedNotes.ArchivedNoteRow[])table.Select("id = " + id.ToString());
            if (rows.Length > 0)
            {
                ArchivedNotes.CategoryRow[] catRow =
                    (ArchivedNotes.CategoryRow[])Archive.Category.Select("id = " +
                        rows[0].CategoryID.ToString());
                if (0 < catRow.Length)
                {
                    return catRow[0].Name;
                }
            }
            return "";
        }

#endregion


# region Print Handling

        /// <summary>
        /// Runs on a thread-pool thread started by BeginInvoke. Any printing error is caught and
        /// shown there.
        /// </summary>
        private void PrintInBackground()
        {
            try
            {
                EnablePrintMenus = false;
                notePrintDoc.Print();
            }
            catch (Exception e)
            {
                EnablePrintMenus = true;
                MessageBox.Show(e.Message,
                    Application.ProductName,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Hand);
            }
        }

        private delegate void PrintInBackgroundDelegate();

        /// <summary>
        /// Runs on the pool thread after PrintInBackground returns, including when printing failed.
        /// </summary>
        private void PrintInBackgroundComplete(IAsyncResult r)
        {
            EnablePrintMenus = true;
            // The document that this print was given is disposed on completion; notePrintDoc is
            // cleared only while it is still that one, not a second print's.
            ((NotePrintDocument)r.AsyncState).Dispose();
            if (notePrintDoc == r.AsyncState)
                notePrintDoc = null;
        }

        /// <summary>
        /// Inside this method, notes means the parameter, not the notes field. Each call replaces
        /// notePrintDoc, and the document is printed only if the user confirms the dialog.
        /// </summary>
        internal void PrintNotes(IPrintableNote[] notes,
            params ToolStripMenuItem[] disableMe)
        {
            notePrintDoc = new NotePrintDocument(pageSettings, notes);
            PrintDialog pd = new PrintDialog();
            pd.AllowSelection = true;
            pd.AllowSomePages = true;
            pd.Document = notePrintDoc;
            // Displays the Dialog
            if (DialogResult.OK == pd.ShowDialog())
            {
                // StandardPrintController prints without a status dialog. PrintOneNote does not
                // set it, so that path keeps the document's default controller.
                notePrintDoc.PrintController = new StandardPrintController();
                disabledPrintMenus = disableMe;
                PrintInBackgroundDelegate printDelegate =
                    new PrintInBackgroundDelegate(PrintInBackground);
                // The document goes in as the async state, so the completion callback disposes
                // exactly this document even after notePrintDoc has been replaced.
                printDelegate.BeginInvoke(PrintInBackgroundComplete, notePrintDoc);
            }
        }

        /// <summary>
        /// Works like PrintNotes but for a single note.
        /// </summary>
        internal void PrintOneNote(IPrintableNote note,
            params ToolStripMenuItem[] disableMe)
        {
            notePrintDoc = new NotePrintDocument(pageSettings, note);
            PrintDialog pd = new PrintDialog();
            pd.AllowSelection = true;
            pd.AllowSomePages = true;
            pd.Document = notePrintDoc;
            // Displays the Dialog
            if (DialogResult.OK == pd.ShowDialog())
            {
                disabledPrintMenus = disableMe;
                PrintInBackgroundDelegate printDelegate =
                    new PrintInBackgroundDelegate(PrintInBackground);
                printDelegate.BeginInvoke(PrintInBackgroundComplete, notePrintDoc);
            }
        }

        private bool EnablePrintMenus
        {
            set
            {
            }
        }

#endregion


#region Implement IEnumarable

        #region IEnumarable

        /// <summary>
        /// Enumerates the Note objects in list order, not the table rows.
        /// </summary>
        internal System.Collections.IEnumerator GetEnumerator()
        {
            return notes.GetEnumerator();
        }

        #endregion

        #region ICollection

        /// <summary>
        /// Counts Note objects, which can differ from the row count after ReadAllData has skipped
        /// unreadable rows.
        /// </summary>
        internal int Count
        {
            get { return notes.Count; }
        }

        /// <summary>
        /// Removes the note from the list only. Its rows stay in the data set, and RemoveDeskNote
        /// is what deletes those.
        /// </summary>
        internal void Remove(Note note)
        {
            notes.Remove(note);
        }

#endregion

#region IList

        /// <summary>
        /// noteArray must be large enough to hold every note; List.CopyTo throws otherwise.
        /// </summary>
        internal void CopyTo(Note[] noteArray)
        {
            notes.CopyTo(noteArray);
        }        

#endregion

#endregion
    }   // class
}   // namespace
