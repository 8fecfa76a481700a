/*
 * Starts a desktop-notes Windows Forms application. Main reads command-line switches for debug
 * mode or a log target, logs some window border system metrics, then runs a Program context. Its
 * constructor builds the shared DeskNotesData, loads or migrates user settings, sets the UI
 * culture, shows the main form and then opens the data files. How the files are opened depends on
 * the usage style: first use asks for storage paths, old-version settings offer to copy the files,
 * and regular use opens them directly. If the user declines, an exit is posted. On application
 * exit, all data is saved.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing.Printing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DeskNotes.Utils;
using DeskNotes.Properties;
using System.Globalization;
using System.Configuration;

namespace DeskNotes
{
	/// <summary>
	/// Derives from ApplicationContext with no MainForm assigned, so Application.Run keeps the
	/// message loop alive until Application.Exit is called, not when a form closes.
	/// </summary>
	internal class Program : ApplicationContext
	{
		/// <summary>
		/// Created first in the constructor because settings reading, the main form and the exit
		/// handler all work on this one instance.
		/// </summary>
		private DeskNotesData deskNotes;
		private MainForm mainForm;

		[STAThread]
		static void Main(string[] args)
		{
			Application.SetCompatibleTextRenderingDefault(false);
			Thread.CurrentThread.Name = "UI";
			// Switches are matched case-sensitively against the spellings listed, so for example
			// "/Logfile" falls through to the usage text.
			if (args.Length > 0)
			{
				foreach (string arg in args)
				{
					switch (arg)
					{
						case "/debug":
						case "/DEBUG":
						case "/Debug":
							// Stores the switch without its leading slash, keeping the typed case:
							// "/DEBUG" gives "DEBUG".
							DeskNotesData.Debug = arg.Substring(1);
							break;
						case "/logfile":
						case "/LOGFILE":
							Logger.Open(Logger.Output.File);
							break;
						case "/console":
						case "/CONSOLE":
							Logger.Open(Logger.Output.Console);
							break;
						default:
							Console.WriteLine("DeskNotes accepts following arguments: ");
							Console.WriteLine("     /debug - to run in debug mode");
							Console.WriteLine("     /logfile - to write log messages into file: " + 
										Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) 							
										+ "\\MB\\DeskNotes\\" + Logger.logFile);
							Console.WriteLine("     /console - to write log messages into Console");
							// Any unrecognised argument prints the usage and leaves Main, so the
							// application never starts, even if earlier switches were valid.
							return;
					}
				}
			}
			// log Windows Sytem Metrics 
			Logger.WriteLine("SM_CXBORDER: {0}", WinImports.GetSystemMetrics(WinImports.SM_CXBORDER));
			Logger.WriteLine("SM_CXEDGE: {0}", WinImports.GetSystemMetrics(WinImports.SM_CXEDGE));
			Logger.WriteLine("SM_CXFIXEDFRAME: {0}", WinImports.GetSystemMetrics(WinImports.SM_CXFIXEDFRAME));
			Logger.WriteLine("SM_CXFOCUSBORDER: {0}", WinImports.GetSystemMetrics(WinImports.SM_CXFOCUSBORDER));
			Logger.WriteLine("SM_CXSIZEFRAME: {0}", WinImports.GetSystemMetrics(WinImports.SM_CXSIZEFRAME));

			// Blocks here until Application.Exit ends the message loop.
			Application.Run(new Program());
		}

		public Program()
		{
			this.deskNotes = new DeskNotesData();
			// Must run before the culture line because Settings.Default.Culture may only get its
			// value once earlier settings are reloaded or upgraded here.
			ReadApplicationSettings();

			// Load Culture
			Thread.CurrentThread.CurrentUICulture = new CultureInfo(Settings.Default.Culture);

			// Allow DeskNotes to process ApplicationExit
			EventHandler appExitEvent = new EventHandler(this.OnApplicationExit);
			// The same delegate instance is also handed to the main form below.
			Application.ApplicationExit += appExitEvent;

			// Create MenuForm
			this.mainForm = new MainForm(deskNotes);
			this.mainForm.ApplicationExitEventHandler = appExitEvent;
			// The form is shown before the data is opened, so the dialogs in OpenDeskNotes can use
			// it as their owner; they check mainForm.Visible for that.
			this.mainForm.Show();

			// Open/create data files defined in the configuration file
			OpenDeskNotes();
		}

		/// <summary>
		/// Populates Archive and DataSet Filename properties - using DeskNotes6 or previous version settings
		/// </summary>
		private void ReadApplicationSettings()
		{
			Settings settings = Settings.Default;
			try
			{
				// An empty DataFile means the current settings name no data file, so
				// earlier-version settings are copied and reloaded or upgraded; DataFile is
				// checked again after this.
				if ("" == settings.DataFile)
				{
					// no Settings.DataFile defined by current release
					TryGetPreviousUserSettings();
				}

				// Runs only while no name is stored. The name is a non-negative random integer
				// between a fixed prefix and ".xml" under the roaming application data folder, for
				// example DeskNotes_ArchIndex184467.xml, and it persists once the settings are
				// saved.
				if ("" == settings.SearchableArchiveUrl)
				{
					// create random searchable Archive name
					Random r = new Random();
					StringBuilder url = new StringBuilder(300);
					url.Append(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)+ "\\MB\\DeskNotes\\DeskNotes_ArchIndex");
					url.Append(r.Next().ToString());
					url.Append(".xml");
					settings.SearchableArchiveUrl = url.ToString();
				}
				// remove old stuff
				deskNotes.DeleteArchiveIndex();

				// validate usage style
				if ("" != settings.DataFile)
				{
					// user file is defined in user.config

					// set Margins from user.config
					if (null != settings.PrintMargins)
					{
						// Margins are replaced only when user.config holds them; otherwise
						// PageSettings keeps its current margins.
						deskNotes.PageSettings.Margins = settings.PrintMargins;
					}

					// try Outlook
					try
					{
						// Outlook is probed by creating and deleting a note item. Any exception
						// sets OutlookOK to false and is logged, without aborting the rest of
						// settings reading.
						Microsoft.Office.Interop.Outlook.Application olApp = new Microsoft.Office.Interop.Outlook.Application();
						Microsoft.Office.Interop.Outlook.NoteItem noteItem = (Microsoft.Office.Interop.Outlook.NoteItem)olApp.CreateItem(Microsoft.Office.Interop.Outlook.OlItemType.olNoteItem);
						noteItem.Delete();
						deskNotes.OutlookOK = true;
					}
					catch (Exception olEx)
					{
						deskNotes.OutlookOK = false;
						Logger.WriteLine(olEx.Message + "\n" + olEx.StackTrace);
					}
				}
				else
				{
					// read user settings of version 150
					deskNotes.oldDataFiles = deskNotes.Read_1_5_Settings();
				}
			}
			catch (Exception exc)
			{
				// Any failure while reading settings is only reported; the constructor still goes
				// on to set the culture and open the data.
				MessageBox.Show(mainForm, MainResource.GetString("ERROR_READ_SETTINGS") + exc.Message, MainResource.GetString("APP_TITLE"), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				// Runs even when reading failed, so the original background and text colours are
				// recorded before change notifications start.
				deskNotes.oldBackColor = settings.BackgroundColor;
				deskNotes.oldTextColor = settings.TextColor;
				settings.PropertyChanged += new PropertyChangedEventHandler(deskNotes.settings_PropertyChanged);
			}
		}

		/// <summary>
		/// Picks a preparation step by UsageStyle; only when that step returns true are settings
		/// saved and the data set opened, read, shown, indexed and cleaned, in that order.
		/// </summary>
		private void OpenDeskNotes()
		{
			try
			{
				bool readDeskNotes = true;
				switch (deskNotes.UsageStyle)
				{
					// A usage style not listed here leaves readDeskNotes true, so the data is
					// opened as for regular use.
					case DeskNotesData.UsageType.FirstTime:
						// data files do not already exist
						readDeskNotes = InitializeDataFile();
						break;
					case DeskNotesData.UsageType.OldVersionFound:
						// found DeskNotes 1.5 settings, use at start without propagate, propagate = true if is choosed by user
						readDeskNotes = CopyOldDataFiles();
						break;
					case DeskNotesData.UsageType.Regular:
						// Data files exist and are readable
						readDeskNotes = true;
						break;
					default:
						break;
				}
				// use data files
				if (readDeskNotes)
				{
					// user decided to continue; propagate current settings
					Settings.Default.Save();
					deskNotes.OpenDataSet();
					deskNotes.ReadAllData();
					deskNotes.ShowDeskNotes();
					deskNotes.CreateArchiveIndex();
					
					// Optimize data after opening if needed
					deskNotes.CleanOrphans();
				}
				else
				{
					// user decided to stop running the application; the message loop that Exit
					// ends starts only after this constructor, so Exit waits for it
					mainForm.BeginInvoke(new MethodInvoker(Application.Exit));
				}
			}
			catch (Exception exc)
			{
				MessageBox.Show(mainForm, MainResource.GetString("ERROR_READ_DATA") + exc.Message, MainResource.GetString("APP_TITLE"), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Create new deskNotesSet datafiles, inform user if any unforseen problem occured
		/// </summary>
		private bool InitializeDataFile()
		{
			// Returns true only after OK with every changed file created. It returns false when a
			// creation fails, the data name stays empty, the user cancels, or an exception occurs.
			try
			{
				Settings settings = Settings.Default;

				SetDataStorageDlg storageDialog = new SetDataStorageDlg();
				storageDialog.storageControl.CheckFileExists = false;
				// Empty stored paths fall back to fixed names in the user's Documents folder.
				if ("" == settings.ArchiveFile)
				{
					storageDialog.storageControl.ArchiveFileName = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "\\DeskNotes_Archive.xml";
				}
				else
				{
					storageDialog.storageControl.ArchiveFileName = settings.ArchiveFile;
				}
				if ("" == settings.DataFile)
				{
					storageDialog.storageControl.DataFileName = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "\\DeskNotes.xml";
				}
				else
				{
					storageDialog.storageControl.DataFileName = settings.DataFile;
				}
				DialogResult result = storageDialog.ShowDialog(mainForm.Visible ? mainForm : null);
				if (DialogResult.OK == result)
				{
					// A file is created only when the chosen name differs from the stored one. The
					// archive is handled first, so if it fails DataFile is left unchanged.
					if (storageDialog.storageControl.ArchiveFileName != settings.ArchiveFile)
					{
						if (deskNotes.CreateArchiveFile(storageDialog.storageControl.ArchiveFileName))
						{
							Settings.Default.ArchiveFile = storageDialog.storageControl.ArchiveFileName;
						}
						else
						{
							return false;
						}
					}
					if (storageDialog.storageControl.DataFileName != settings.DataFile)
					{
						if (deskNotes.CreateNewDataSet(storageDialog.storageControl.DataFileName))
						{
							settings.DataFile = storageDialog.storageControl.DataFileName;
						}
						else
						{
							return false;
						}
					}
					else if ("" == storageDialog.storageControl.DataFileName)
					{
						return false;
					}
					return true;
				}
				else
				{
					// if the user pressed cancel
					Settings.Default.ArchiveFile = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "\\DeskNotes_Archive.xml";
					Settings.Default.DataFile = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "\\DeskNotes.xml";
					deskNotes.CreateNewDataSet(Settings.Default.DataFile);
					Settings.Default.ShowInitialDeskNote = false;
					Settings.Default.Save();
					// Although a default data set was created and the settings saved, false still
					// makes the caller post Application.Exit.
					return false;
				}
			}
			catch (Exception exc)
			{
				MessageBox.Show(mainForm, Resources.AppResource.ERROR_INIT_DATA + exc.Message, Resources.AppResource.APP_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
		}

		/// <summary>
		/// On OK, copies the old data file (and the archive only when one is stored) to the chosen
		/// names, overwriting, and points the settings at the copies. On cancel, it asks whether to
		/// use the old files in place. Yes keeps the paths and returns true; No clears both paths
		/// and returns false.
		/// </summary>
		private bool CopyOldDataFiles()
		{
			try
			{
				Settings settings = Settings.Default;

				UpgradeDataStorageDlg upgradeDialog = new UpgradeDataStorageDlg();
				upgradeDialog.OldDataFile = settings.DataFile;
				upgradeDialog.OldArchiveFile = settings.ArchiveFile;
				upgradeDialog.storageControl.CheckFileExists = false;
				upgradeDialog.storageControl.OpenDirectory = true;
				DialogResult result = upgradeDialog.ShowDialog(mainForm.Visible ? mainForm : null);
				if (DialogResult.OK == result)
				{
					// If this copy succeeds and the archive copy throws, DataFile already names
					// the new copy while ArchiveFile still names the old one.
					File.Copy(settings.DataFile, upgradeDialog.storageControl.DataFileName, true);
					settings.DataFile = upgradeDialog.storageControl.DataFileName;
					if ("" != settings.ArchiveFile)
					{
						File.Copy(settings.ArchiveFile, upgradeDialog.storageControl.ArchiveFileName, true);
						settings.ArchiveFile = upgradeDialog.storageControl.ArchiveFileName;
					}
					return true;
				}
				else
				{
					string msg = string.Format(Resources.AppResource.ConfirmOverwriteDataFiles, settings.DataFile, settings.ArchiveFile);
					if (DialogResult.Yes == MessageBox.Show(mainForm, msg, Resources.AppResource.APP_TITLE, MessageBoxButtons.YesNo, MessageBoxIcon.Question))
					{
						return true;
					}
					else
					{
						settings.DataFile = "";
						settings.ArchiveFile = "";
						return false;
					}
				}
			}
			catch (Exception exc)
			{
				MessageBox.Show(mainForm, Resources.AppResource.ERROR_INIT_DATA + exc.Message, Resources.AppResource.APP_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
		}


		/// <summary>
		/// Runs on Application.ApplicationExit. Every exception is swallowed so that exit goes on,
		/// which means a throw from SaveAll skips the remaining steps.
		/// </summary>
		void OnApplicationExit(object sender, EventArgs e)
		{
			try
			{
				deskNotes.SaveAll();
				RtfConverter.TheBox.Dispose();
				mainForm.ni.Visible = false;
			}
			// ReSharper disable EmptyGeneralCatchClause
			catch
			{
			}
			// ReSharper restore EmptyGeneralCatchClause
		}

		const string DEBUG_DATA_FILE = "\\Debug_Notes.xml";
		const string DEBUG_ARCHIVE_FILE = "\\Debug_Notes_Archive.xml";

		#region TEST_FIRST_TIME_USAGE
		/// <summary>
		/// When a settings folder was found, Reload is used if its version equals the running
		/// assembly version, because the copy then sits at the current config path. Otherwise
		/// Upgrade pulls values from an earlier version's settings; that includes when nothing was
		/// found.
		/// </summary>
		internal void TryGetPreviousUserSettings()
		{
			// run first time with this version
			string _assemblyVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
			string _copiedVersion = null;
			if (CopyLatestSettingsDir(GetLatestSettingsDir(out _copiedVersion)))
			{
				if (_copiedVersion == _assemblyVersion)
				{
					// read user settings of assembly version
					Settings.Default.Reload();
					Logger.WriteLine("TryGetPreviousUserSettings, same version found, copied and settings Reloaded");
				}
				else
				{
					// update settings
					Settings.Default.Upgrade();
					Logger.WriteLine("TryGetPreviousUserSettings, older version found, copied and settings Upgraded");
				}
			}
			else
			{
				// update settings
				Settings.Default.Upgrade();
				Logger.WriteLine("TryGetPreviousUserSettings, nothing was copied, tryed Upgrade");
			}
		}

		/// <summary>
		/// Returns false only for a null or missing folder. An existing folder gives true even when
		/// no file is copied because the target already exists.
		/// </summary>
		public static bool CopyLatestSettingsDir(FileSystemInfo settingsFolder)
		{
			if (null == settingsFolder) return false;

			Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);
			Logger.WriteLine("Local user config path: {0}", config.FilePath);

			string fromPath = settingsFolder.FullName;
			string toPath = config.FilePath;
			if (settingsFolder.Exists)
			{
				// create path from new Version Roaming to new version Local
				toPath = toPath.Substring(0, toPath.LastIndexOf("\\"));
				toPath = toPath.Substring(0, toPath.LastIndexOf("\\"));
				string version = fromPath.Substring(fromPath.LastIndexOf("\\") + 1);
				toPath = toPath + "\\" + version;

				Directory.CreateDirectory(toPath);
				toPath += "\\user.config";
				// An existing user.config at the target is never overwritten.
				if (!File.Exists(toPath))
				{
					File.Copy(fromPath + "\\user.config", toPath, false);
					Logger.WriteLine("Settings copied from {0}, to {1}", fromPath, toPath);
				}
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Finds the settings folder of the running version if one exists, otherwise the folder of
		/// the highest lower version, and returns it together with its version string, or null.
		/// </summary>
		public static FileSystemInfo GetLatestSettingsDir(out string version)
		{
			// Removing the last two segments of LocalUserAppDataPath (product and version) leaves
			// the folder that holds the per-executable settings folders.
			string appDir = Application.LocalUserAppDataPath;
			appDir = appDir.Substring(0, appDir.LastIndexOf(Path.DirectorySeparatorChar));
			appDir = appDir.Substring(0, appDir.LastIndexOf(Path.DirectorySeparatorChar));
			// Matches folders named after the process followed by ".", anything, "_Url_" and
			// anything.
			string subdir = Process.GetCurrentProcess().ProcessName + ".*_Url_*";

			DirectoryInfo appDataDir = new DirectoryInfo(appDir);
			FileSystemInfo[] dirInfos = appDataDir.GetFileSystemInfos(subdir);
			SortedList<Version, FileSystemInfo> versionsSortedList = new SortedList<Version, FileSystemInfo>();

			// loop all possible settings dir
			foreach (FileSystemInfo dirInfo in dirInfos)
			{
				// test if it is a directory
				if (0 != (dirInfo.Attributes & FileAttributes.Directory))
				{
					// Each child of a matching folder is treated as a version folder and keyed by
					// its name parsed as a Version, so the list stays in ascending version order.
					FileSystemInfo[] versions = ((DirectoryInfo)dirInfo).GetFileSystemInfos();
					foreach (FileSystemInfo versionDir in versions)
					{
						try
						{
							// The same version can appear under several matching folders; Add then
							// throws on the duplicate key, and the catch keeps the entry with the
							// later last-access time.
							versionsSortedList.Add(new Version(versionDir.Name), versionDir);
						}
						catch 
						{ 
							// duplicit versions can be found, use the most recent
							Logger.WriteLine("Duplicit versions folders found on system: " + versionDir.Name);
							Version v = new Version(versionDir.Name);
							FileSystemInfo fsi;
							if (versionsSortedList.TryGetValue(v, out fsi))
							{
								if (fsi.LastAccessTimeUtc.CompareTo(versionDir.LastAccessTimeUtc) < 0)
								{
									versionsSortedList.Remove(v);
									versionsSortedList.Add(v, versionDir);
								}
							}
						}
					}
				}
			}
			// now get the current assembly version and try to find index for it in sorted list
			Version assemblyVersion = Assembly.GetExecutingAssembly().GetName().Version;
			try
			{
				// The running version is added with a null value only to find its position. If it
				// is already present, its own folder is returned at once.
				if (!versionsSortedList.ContainsKey(assemblyVersion))
				{
					versionsSortedList.Add(assemblyVersion,null);
				}
				else
				{
					FileSystemInfo fsi;
					if (versionsSortedList.TryGetValue(assemblyVersion, out fsi))
					{
						Logger.WriteLine("Current version settings found at: " + fsi.FullName);
						version = assemblyVersion.ToString();
						return fsi;
					}
				}
			}
			catch (Exception ex)
			{
				Logger.WriteLine("Exception when adding current version: " + ex.StackTrace);
			}
			// this is the index (+1) of previous version
			int index = versionsSortedList.IndexOfKey(assemblyVersion);
			if (index > 0)
			{
				// desired version found
				IList<FileSystemInfo> values = versionsSortedList.Values;
				int ndx = 0;
				// Walks the values to position index - 1; the version returned is that folder's
				// name.
				foreach (FileSystemInfo value in values)
				{
					if (ndx == index - 1)
					{
						Logger.WriteLine("Previous version settings are in: " + value.FullName);
						version = value.Name;
						return value;
					}
					ndx++;
				}
			}
			// no version found
			version = null;
			return null;
		}
		#endregion
	}
}
