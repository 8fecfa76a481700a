/*
 * Runs the application from a notification-area icon whose context menu drives every note-wide
 * action, while the form itself stays hidden and is shown only as an About window. The data
 * constructor receives the shared DeskNotesData collection and records how many fixed items
 * mainMenu has. Each time the menu opens it drops the per-note items past that count and adds one
 * item per note. The menu handlers walk the collection's enumerator to create, show, hide,
 * activate, synchronize, print or archive notes. The settings handler copies Settings.Default into
 * a dialog, writes back changed values, and restarts the application when a data file name
 * changes.
 */
namespace DeskNotes {
	using System;
	using System.Drawing;
	using System.Drawing.Printing;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Resources;
	using System.Reflection;
	using System.Xml.XPath;
	using System.Data;

	using DeskNotes.Utils;
	using DeskNotes.Resources;
	using DeskNotes.Properties;
	using CoolPrintPreview;

	public class MainForm : System.Windows.Forms.Form {
		/// <summary>
		/// Its context menu is mainMenu; a double-click creates a note through menuNew_Click, and
		/// other clicks go to ni_MouseClick.
		/// </summary>
		internal System.Windows.Forms.NotifyIcon ni;
		private System.Windows.Forms.Label label1;
		private IContainer components;
		private System.Windows.Forms.SaveFileDialog newDataSet;
		private System.Windows.Forms.OpenFileDialog openDataSet;
		/// <summary>
		/// Set only by the data constructor; the parameterless constructor leaves it null, and
		/// every menu handler that uses it then fails.
		/// </summary>
		private DeskNotesData deskNotes;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.Label lblVersion;
		private System.Windows.Forms.PageSetupDialog pageSetupDialog;
		private System.Windows.Forms.Label lblNET;
		internal DeskNotes.ArchiveForm archiveForm;
		private System.Windows.Forms.ContextMenuStrip mainMenu;
		private System.Windows.Forms.ToolStripMenuItem newStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem showAllStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem synchronizeAllStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem hideAllStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem settingsStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem archiveStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem printPreviewStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem pageSetupStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem aboutStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem printAllStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem exitStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
		private System.Windows.Forms.ContextMenuStrip menuCopyInfo;
		private System.Windows.Forms.HelpProvider helpProvider1;
		private System.Windows.Forms.ToolStripMenuItem menuHelp;
		private System.Windows.Forms.ToolStripMenuItem copyInfoStripMenuItem;
		internal delegate void CallWhenShown();
		private delegate void ShowNotes();
		/// <summary>
		/// Count of the fixed items in mainMenu; items at or past this index are per-note entries
		/// that mainMenu_Opening rebuilds.
		/// </summary>
		int lastMenuIndex;
		/// <summary>
		/// Detached from Application.ApplicationExit just before Application.Restart in
		/// menuOptions_Click, so it is not invoked by that restart.
		/// </summary>
		internal EventHandler ApplicationExitEventHandler;
		/// <summary>
		/// Assigned by every constructor, so the most recently built form wins; TwipsPerPixel reads
		/// it and needs a MainForm to exist first.
		/// </summary>
		internal static MainForm theInstance;

		public MainForm() {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			theInstance = this;
		}

		internal MainForm(DeskNotesData deskNotes) 
			: this() {
			this.deskNotes = deskNotes;

			// Reading Handle forces the native window to be created now, although the form is kept
			// invisible.
			IntPtr ptr = this.Handle;
			RtfConverter.TheBox = new RichTextBox();
			// Save initial MenuItem count, it will be used for "Clear" function
			lastMenuIndex = mainMenu.Items.Count;
			Version v = Assembly.GetExecutingAssembly().GetName().Version;
			string s = MainResource.GetString("VERSION_INFO");
			string infoString = String.Format(s, v.Major, v.Minor, v.Revision, v.Build);
			lblVersion.Text = infoString;
			// The same format is then applied to the running CLR version.
			v = System.Environment.Version;
			s = MainResource.GetString("CLR_VERSION_INFO");
			infoString = String.Format(s, v.Major, v.Minor, v.Revision, v.Build);
			lblNET.Text = infoString;
			Visible = false;
		}

		private void MainForm_Shown(object sender, System.EventArgs e) {
			Logger.WriteLine("MainForm_Shown started");
			try {
				// The form starts minimized and is hidden again here, so only the tray icon and
				// its 5000 ms balloon tip appear.
				Visible=false;
				ni.ShowBalloonTip(5000);
			} catch(Exception ex) {
				MessageBox.Show(this, MainResource.GetString("APP_ERROR")+ex.Message, MainResource.GetString("APP_TITLE"),
					MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			// Outside the try block, so it runs even when the balloon tip throws.
			WinImports.SetForegroundWindow(Handle);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Converts a pixel count to twips using the screen's horizontal logical DPI and 1440 twips
		/// per inch; at 96 dpi, 1 pixel gives 1/96*1440 = 15, and at 120 dpi it gives 12. The cast
		/// truncates any fraction.
		/// </summary>
		internal int GetTwipsPerPixels(long pixels) {
			Graphics graphics = CreateGraphics();
			IntPtr dc = graphics.GetHdc();
			long logPixels = WinImports.GetDeviceCaps(dc, (int)Resolutions.LOGPIXELSX);
			// The device context must be released before the Graphics object is disposed.
			graphics.ReleaseHdc(dc);
			graphics.Dispose();
			return (int)(((double)pixels)/logPixels*1440d);
		}

		/// <summary>
		/// Zero means the value has not been computed yet.
		/// </summary>
		static int twipsPerPixel = 0;
		public static int TwipsPerPixel {
			get {
				if(twipsPerPixel==0) {
					// Computed once, on first access, from the form in theInstance.
					twipsPerPixel = theInstance.GetTwipsPerPixels(1);
				}
				return twipsPerPixel;
			}
		}
	
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.ni = new System.Windows.Forms.NotifyIcon(this.components);
            this.mainMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.newStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.showAllStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.synchronizeAllStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.hideAllStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.settingsStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.archiveStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.printPreviewStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.printAllStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pageSetupStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.menuHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.exitStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.label1 = new System.Windows.Forms.Label();
            this.menuCopyInfo = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.copyInfoStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newDataSet = new System.Windows.Forms.SaveFileDialog();
            this.openDataSet = new System.Windows.Forms.OpenFileDialog();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.lblVersion = new System.Windows.Forms.Label();
            this.btnClose = new System.Windows.Forms.Button();
            this.pageSetupDialog = new System.Windows.Forms.PageSetupDialog();
            this.lblNET = new System.Windows.Forms.Label();
            this.helpProvider1 = new System.Windows.Forms.HelpProvider();
            this.mainMenu.SuspendLayout();
            this.menuCopyInfo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // ni
            // 
            this.ni.BalloonTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            resources.ApplyResources(this.ni, "ni");
            this.ni.ContextMenuStrip = this.mainMenu;
            this.ni.DoubleClick += new System.EventHandler(this.menuNew_Click);
            this.ni.MouseClick += new System.Windows.Forms.MouseEventHandler(this.ni_MouseClick);
            // 
            // mainMenu
            // 
            this.mainMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newStripMenuItem,
            this.toolStripSeparator1,
            this.showAllStripMenuItem,
            this.synchronizeAllStripMenuItem,
            this.hideAllStripMenuItem,
            this.toolStripSeparator2,
            this.settingsStripMenuItem,
            this.archiveStripMenuItem,
            this.toolStripSeparator3,
            this.printPreviewStripMenuItem,
            this.printAllStripMenuItem,
            this.pageSetupStripMenuItem,
            this.toolStripSeparator4,
            this.menuHelp,
            this.aboutStripMenuItem,
            this.toolStripSeparator5,
            this.exitStripMenuItem,
            this.toolStripSeparator6});
            this.mainMenu.Name = "contextMenuStrip1";
            this.helpProvider1.SetShowHelp(this.mainMenu, ((bool)(resources.GetObject("mainMenu.ShowHelp"))));
            resources.ApplyResources(this.mainMenu, "mainMenu");
            this.mainMenu.Opening += new System.ComponentModel.CancelEventHandler(this.mainMenu_Opening);
            // 
            // newStripMenuItem
            // 
            resources.ApplyResources(this.newStripMenuItem, "newStripMenuItem");
            this.newStripMenuItem.Name = "newStripMenuItem";
            this.newStripMenuItem.Click += new System.EventHandler(this.menuNew_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // showAllStripMenuItem
            // 
            this.showAllStripMenuItem.Name = "showAllStripMenuItem";
            resources.ApplyResources(this.showAllStripMenuItem, "showAllStripMenuItem");
            this.showAllStripMenuItem.Click += new System.EventHandler(this.menuShowAll_Click);
            // 
            // synchronizeAllStripMenuItem
            // 
            resources.ApplyResources(this.synchronizeAllStripMenuItem, "synchronizeAllStripMenuItem");
            this.synchronizeAllStripMenuItem.Name = "synchronizeAllStripMenuItem";
            this.synchronizeAllStripMenuItem.Click += new System.EventHandler(this.menuSyncAll_Click);
            // 
            // hideAllStripMenuItem
            // 
            this.hideAllStripMenuItem.Name = "hideAllStripMenuItem";
            resources.ApplyResources(this.hideAllStripMenuItem, "hideAllStripMenuItem");
            this.hideAllStripMenuItem.Click += new System.EventHandler(this.menuHideAll_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // settingsStripMenuItem
            // 
            this.settingsStripMenuItem.Name = "settingsStripMenuItem";
            resources.ApplyResources(this.settingsStripMenuItem, "settingsStripMenuItem");
            this.settingsStripMenuItem.Click += new System.EventHandler(this.menuOptions_Click);
            // 
            // archiveStripMenuItem
            // 
            this.archiveStripMenuItem.Name = "archiveStripMenuItem";
            resources.ApplyResources(this.archiveStripMenuItem, "archiveStripMenuItem");
            this.archiveStripMenuItem.Click += new System.EventHandler(this.menuArchive_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // printPreviewStripMenuItem
            // 
            this.printPreviewStripMenuItem.Name = "printPreviewStripMenuItem";
            resources.ApplyResources(this.printPreviewStripMenuItem, "printPreviewStripMenuItem");
            this.printPreviewStripMenuItem.Click += new System.EventHandler(this.menuPrintPreview_Click);
            // 
            // printAllStripMenuItem
            // 
            resources.ApplyResources(this.printAllStripMenuItem, "printAllStripMenuItem");
            this.printAllStripMenuItem.Name = "printAllStripMenuItem";
            this.printAllStripMenuItem.Click += new System.EventHandler(this.menuPrintAll_Click);
            // 
            // pageSetupStripMenuItem
            // 
            resources.ApplyResources(this.pageSetupStripMenuItem, "pageSetupStripMenuItem");
            this.pageSetupStripMenuItem.Name = "pageSetupStripMenuItem";
            this.pageSetupStripMenuItem.Click += new System.EventHandler(this.menuPageSetup_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
            // 
            // menuHelp
            // 
            this.menuHelp.Name = "menuHelp";
            resources.ApplyResources(this.menuHelp, "menuHelp");
            this.menuHelp.Click += new System.EventHandler(this.menuHelp_Click);
            // 
            // aboutStripMenuItem
            // 
            this.aboutStripMenuItem.Name = "aboutStripMenuItem";
            resources.ApplyResources(this.aboutStripMenuItem, "aboutStripMenuItem");
            this.aboutStripMenuItem.Click += new System.EventHandler(this.menuAbout_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
            // 
            // exitStripMenuItem
            // 
            this.exitStripMenuItem.Name = "exitStripMenuItem";
            resources.ApplyResources(this.exitStripMenuItem, "exitStripMenuItem");
            this.exitStripMenuItem.Click += new System.EventHandler(this.ExitSelected);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            resources.ApplyResources(this.toolStripSeparator6, "toolStripSeparator6");
            // 
            // label1
            // 
            this.label1.ContextMenuStrip = this.menuCopyInfo;
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            this.helpProvider1.SetShowHelp(this.label1, ((bool)(resources.GetObject("label1.ShowHelp"))));
            // 
            // menuCopyInfo
            // 
            this.menuCopyInfo.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.copyInfoStripMenuItem});
            this.menuCopyInfo.Name = "menuCopyInfo";
            this.helpProvider1.SetShowHelp(this.menuCopyInfo, ((bool)(resources.GetObject("menuCopyInfo.ShowHelp"))));
            resources.ApplyResources(this.menuCopyInfo, "menuCopyInfo");
            // 
            // copyInfoStripMenuItem
            // 
            resources.ApplyResources(this.copyInfoStripMenuItem, "copyInfoStripMenuItem");
            this.copyInfoStripMenuItem.Name = "copyInfoStripMenuItem";
            this.copyInfoStripMenuItem.Click += new System.EventHandler(this.menuCopy_Click);
            // 
            // newDataSet
            // 
            this.newDataSet.DefaultExt = "xml";
            this.newDataSet.FileName = "Notes.xml";
            resources.ApplyResources(this.newDataSet, "newDataSet");
            // 
            // openDataSet
            // 
            this.openDataSet.DefaultExt = "xml";
            this.openDataSet.FileName = "Notes.xml";
            resources.ApplyResources(this.openDataSet, "openDataSet");
            // 
            // pictureBox1
            // 
            this.pictureBox1.ContextMenuStrip = this.menuCopyInfo;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.helpProvider1.SetShowHelp(this.pictureBox1, ((bool)(resources.GetObject("pictureBox1.ShowHelp"))));
            this.pictureBox1.TabStop = false;
            // 
            // lblVersion
            // 
            this.lblVersion.ContextMenuStrip = this.menuCopyInfo;
            resources.ApplyResources(this.lblVersion, "lblVersion");
            this.lblVersion.Name = "lblVersion";
            this.helpProvider1.SetShowHelp(this.lblVersion, ((bool)(resources.GetObject("lblVersion.ShowHelp"))));
            // 
            // btnClose
            // 
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.Name = "btnClose";
            this.helpProvider1.SetShowHelp(this.btnClose, ((bool)(resources.GetObject("btnClose.ShowHelp"))));
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // pageSetupDialog
            // 
            this.pageSetupDialog.MinMargins = new System.Drawing.Printing.Margins(10, 10, 10, 10);
            // 
            // lblNET
            // 
            this.lblNET.ContextMenuStrip = this.menuCopyInfo;
            resources.ApplyResources(this.lblNET, "lblNET");
            this.lblNET.Name = "lblNET";
            this.helpProvider1.SetShowHelp(this.lblNET, ((bool)(resources.GetObject("lblNET.ShowHelp"))));
            // 
            // helpProvider1
            // 
            resources.ApplyResources(this.helpProvider1, "helpProvider1");
            // 
            // MainForm
            // 
            resources.ApplyResources(this, "$this");
            this.ContextMenuStrip = this.menuCopyInfo;
            this.ControlBox = false;
            this.Controls.Add(this.lblNET);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.lblVersion);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.label1);
            this.helpProvider1.SetHelpKeyword(this, resources.GetString("$this.HelpKeyword"));
            this.helpProvider1.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MainForm";
            this.helpProvider1.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
            this.ShowInTaskbar = false;
            this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
            this.Shown += new System.EventHandler(this.MainForm_Shown);
            this.mainMenu.ResumeLayout(false);
            this.menuCopyInfo.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }
		#endregion

		public void ExitSelected(Object sender, EventArgs e) {
			// Closes all forms and ends the message loop, which raises
			// Application.ApplicationExit.
			Application.Exit();
		}

		private void menuOptions_Click(object sender, System.EventArgs e) {
			// Disabled while the dialog is open so a second click cannot open another one; the
			// finally block re-enables it on every path, including exceptions and the restart
			// return.
			settingsStripMenuItem.Enabled = false;
			try {
			Settings settings = Settings.Default;
			SettingsDialog dialog = new SettingsDialog();

			// Initialize from current settings
			dialog.lblFont.BackColor = settings.BackgroundColor;
			dialog.lblFont.ForeColor = settings.TextColor;
			dialog.lblFont.Font = settings.Font;
			dialog.SetPreviewColors(settings.TextColor, settings.BackgroundColor);
			dialog.chkInsertOnlyDate.Checked = settings.InsertOnlyDate;
			dialog.chkSound.Checked = deskNotes.PlaySound;
			// The combo is matched by the culture's native name, while the setting stores the
			// culture name.
			dialog.comboLanguage.SelectedItem = new System.Globalization.CultureInfo(settings.Culture).NativeName;
			dialog.dataStorage.DataFileName = settings.DataFile;
			dialog.dataStorage.ArchiveFileName = settings.ArchiveFile;
			dialog.chkRemoveOutlook.Checked = settings.RemoveInOutlook;
			dialog.chkNewSwitchable.Checked = settings.NewSwitchable;
			dialog.chkFloatingCaption.Checked = settings.DynamicCaption;
			if(settings.DragDropToArchive) {
				dialog.rbDragDrop.Checked = true;
			} else {
				dialog.rbArchive.Checked = true;
			}
			// The sound path is filled in only when sound is on; otherwise both sound controls are
			// disabled.
			if(deskNotes.PlaySound) {
				dialog.txtSound.Text = settings.SoundFile;
			} else {
				dialog.txtSound.Enabled = false;
				dialog.btnSound.Enabled = false;
			}
			// Show Dialog
			if(DialogResult.OK == dialog.ShowDialog(Visible ? this : null)) {
				settingsStripMenuItem.Enabled = true;
				// Set new settings

				// Set new colors
				if(dialog.lblFont.BackColor != settings.BackgroundColor) {
					settings.BackgroundColor = dialog.lblFont.BackColor;
				}
				if(dialog.lblFont.ForeColor != settings.TextColor) {
					settings.TextColor = dialog.lblFont.ForeColor;
				}
				if(dialog.lblFont.Font != settings.Font) {
					settings.Font = dialog.lblFont.Font;
				}
				if(settings.InsertOnlyDate != dialog.chkInsertOnlyDate.Checked) {
					settings.InsertOnlyDate = dialog.chkInsertOnlyDate.Checked;
				}
				if(settings.DragDropToArchive != dialog.rbDragDrop.Checked) {
					settings.DragDropToArchive = dialog.rbDragDrop.Checked;
				}
				if(settings.RemoveInOutlook != dialog.chkRemoveOutlook.Checked) {
					settings.RemoveInOutlook = dialog.chkRemoveOutlook.Checked;
				}
				if(settings.NewSwitchable != dialog.chkNewSwitchable.Checked) {
					settings.NewSwitchable = dialog.chkNewSwitchable.Checked;
				}
				// Memorize play-sound-on-new settings
				settings.SoundFile = dialog.chkSound.Checked ? dialog.txtSound.Text : "";

				// Culture info (language)
				if(dialog.comboLanguage.SelectedIndex == 0) {
					settings.Culture = "en-US";
				} else {
					settings.Culture = "cs-CZ";
				}

				if(settings.DynamicCaption != dialog.chkFloatingCaption.Checked) {
					settings.DynamicCaption = dialog.chkFloatingCaption.Checked;
				}

				// Obtain new names of data sources
				bool dataFileChanged=false;
				// An empty name never counts as a change, so clearing a field keeps the current
				// file.
				if(dialog.dataStorage.DataFileName != settings.DataFile
					&& dialog.dataStorage.DataFileName != "") 
				{
					dataFileChanged = true;
				}
				if(dialog.dataStorage.ArchiveFileName != settings.ArchiveFile
					&& dialog.dataStorage.ArchiveFileName != "")
				{
					dataFileChanged = true;
				}
				if(dataFileChanged) {
					// No is the default button; answering No keeps the old file names, but the
					// other changes are still saved at the end.
					if(DialogResult.Yes == MessageBox.Show(AppResource.APP_RESTART, AppResource.APP_TITLE,
						MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2)) 
					{
						// Both files are written under their current names before the settings
						// point to the new ones.
						deskNotes.Save();
						deskNotes.SaveArchive();
						// An empty name keeps the current file here too.
						if(dialog.dataStorage.DataFileName != "") {
							settings.DataFile = dialog.dataStorage.DataFileName;
						}
						if(dialog.dataStorage.ArchiveFileName != "") {
							settings.ArchiveFile = dialog.dataStorage.ArchiveFileName;
						}
						settings.Save();
						// The return skips the final Save, since settings were already saved just
						// above.
						Application.ApplicationExit -= ApplicationExitEventHandler;
						Application.Restart();
						return;
					}
				}
			} // end of if( DialogResult.OK == dialog.ShowDialog(Visible ? this : null) )
			// Runs after a cancelled dialog as well.
			settings.Save();

			} finally {
				settingsStripMenuItem.Enabled = true;			
			}
		}

		private void menuNew_Click(Object sender, EventArgs e) {
			Note newNote = deskNotes.CreateNewNote(MainResource.GetString("FIRST_NOTE"), Note.DefaultPosition);
			newNote.MyForm.Activate();
			newNote.MyForm.SetResizableBorder();
		}

		private void menuShowAll_Click(Object sender, EventArgs e) {
			IEnumerator notesEnum = deskNotes.GetEnumerator();
			// Set for the whole loop and cleared at the end; DeskNotesData reads this flag.
			deskNotes.ShowingAllNotes = true;
			// Captured before the loop; once every note is shown or activated, this form is
			// activated last so it ends up in front.
			NoteForm lastNoteForm = deskNotes.LastActiveForm;
			while(notesEnum.MoveNext()) {
				Note note = (Note)notesEnum.Current;
				if(note.Hidden) {
					// Hidden notes are unhidden, shown and drawn without a caption; visible ones
					// are only activated.
					note.Hidden = false;
					note.MyForm.Show();
					note.MyForm.RemoveCaption();
				} else {  // For visible forms call Activate method
					note.MyForm.Activate();
				}
			}
			deskNotes.ConfirmTopMost();
			if(lastNoteForm != null && lastNoteForm.Visible) {
				lastNoteForm.Activate();
				lastNoteForm.SetResizableBorder();
			}
			deskNotes.ShowingAllNotes = false;
		}

		private void menuHideAll_Click(Object sender, EventArgs e) {
			IEnumerator notesEnum = deskNotes.GetEnumerator();
			while(notesEnum.MoveNext()) {
				Note note = (Note)notesEnum.Current;
				// Setting Hidden is the only step; nothing else is done to the form here.
				note.Hidden=true;
			}
		}

		private void ni_MouseClick(Object sender, MouseEventArgs e) {
			// A right click opens mainMenu through ContextMenuStrip, so only other buttons are
			// handled here.
			if(e.Button != MouseButtons.Right) {
				Logger.WriteLine("Notification icon Clicked, activating visible forms");
				// Set around the loop that activates every visible note except the last active
				// one.
				deskNotes.GroupFormsActivation=true;
				NoteForm lastNoteForm = deskNotes.LastActiveForm;
				IEnumerator notesEnum = deskNotes.GetEnumerator();
				while(notesEnum.MoveNext()) {
					Note note = (Note)notesEnum.Current;
					if(!note.Hidden && !note.MyForm.Equals(lastNoteForm)) {
						note.MyForm.Activate();
					}
				}
				deskNotes.GroupFormsActivation=false;
				// The flag is reset before this return, so it is never left set.
				if(lastNoteForm == null) return;
				if(lastNoteForm.Visible) {
					lastNoteForm.Activate();
					lastNoteForm.SetResizableBorder();
				}
			}
		}

		private void menuSyncAll_Click(Object sender, EventArgs e) {
			IEnumerator notesEnum = deskNotes.GetEnumerator();
			// Passed by reference, so a choice made in a conflict dialog for one note carries over
			// to later notes; Cancel ends the loop.
			SynchronizationConflictDlg.Result result = SynchronizationConflictDlg.Result.SyncAll;
			try {
				while(notesEnum.MoveNext()) {
					Note note = (Note)notesEnum.Current;
					// Only notes linked to an Outlook entry are synchronized.
					if(note.OutlookEntryID != null) {
						// Form text is copied into the note before syncing, and textChanged is
						// cleared afterwards.
						note.MyForm.UpdateText();
						note.SynchronizeOutlook(Visible ? this : null, ref result);
						note.MyForm.textChanged = false;
						if(SynchronizationConflictDlg.Result.Cancel == result) return;
					}
				}
			} catch(Exception ex) {
				MessageBox.Show(AppResource.OutlookError+ex.Message, AppResource.APP_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error); 
			}
		}

		private void menuAbout_Click(Object sender, EventArgs e) {
			// The form itself serves as the About window; btnClose_Click reverses these settings.
			Visible = true;
			WindowState = FormWindowState.Normal;
			ShowInTaskbar = true;
		}

		private void btnClose_Click(object sender, System.EventArgs e) {
			ShowInTaskbar = false;
			Visible = false;
		}

		private void menuPageSetup_Click(object sender, System.EventArgs e) {
			try {
				// The dialog edits DisplayedPageSettings; deskNotes.PageSettings is replaced only
				// when OK is pressed.
				pageSetupDialog.PageSettings = deskNotes.DisplayedPageSettings;
				if(DialogResult.OK == pageSetupDialog.ShowDialog(Visible ? this : null)) {
					deskNotes.PageSettings = pageSetupDialog.PageSettings;
				}
			} catch(InvalidPrinterException) {
				MessageBox.Show(this, MainResource.GetString("PRINTER_NOT_AVAILABLE"), 
					MainResource.GetString("APP_TITLE"), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void menuPrintAll_Click(object sender, System.EventArgs e) {
		 	try {
				// Snapshot of every note, hidden ones included. The sender must be a
				// ToolStripMenuItem, or the cast throws an exception that is not caught here.
				Note[] notes = new Note[deskNotes.Count];
				deskNotes.CopyTo(notes);
				deskNotes.PrintNotes(notes, new ToolStripMenuItem[] {(ToolStripMenuItem)sender, printPreviewStripMenuItem});
			} catch(InvalidPrinterException prn) {
				MessageBox.Show(this, String.Format(MainResource.GetString("PRINTER_NOT_AVAILABLE"), prn.Message), 
					MainResource.GetString("APP_TITLE"), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void menuPrintPreview_Click(object sender, System.EventArgs e)
		{
			try {
				Note[] notes = new Note[deskNotes.Count];
				deskNotes.CopyTo(notes);
				// Opened modeless, with the collection and the snapshot of its notes.
				CoolPrintPreviewDialog dlg = new CoolPrintPreviewDialog(deskNotes, notes);
				dlg.Show();
			} catch(InvalidPrinterException prn) {
				MessageBox.Show(this, String.Format(MainResource.GetString("PRINTER_NOT_AVAILABLE"), prn.Message), 
					MainResource.GetString("APP_TITLE"), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void menuArchive_Click(object sender, System.EventArgs e) {
			// Set while the archive loads; when LoadArchive returns false, no form is shown.
			deskNotes.ShowingAllNotes = true;
			if(deskNotes.LoadArchive()) {
				archiveForm = deskNotes.archiveForm;
				if(archiveForm == null) {
					archiveForm = new ArchiveForm(deskNotes);
					// Disposed is subscribed only for a form created here; a reused
					// deskNotes.archiveForm gets no handler.
					archiveForm.Disposed += new EventHandler(this.archiveForm_Disposed);
				}
				archiveForm.Show();
			}
			deskNotes.ShowingAllNotes = false;
		}

		private void archiveForm_Disposed(object sender, EventArgs e) {
			// Clearing the reference lets the next archive request create a new form.
			archiveForm = null;
		}

		private void ni_MouseDown(object sender, MouseEventArgs e) {
			if(MouseButtons.Left == e.Button) {
				Logger.WriteLine("Notification area icon mouse down.");
				IEnumerator notesEnum = deskNotes.GetEnumerator();
				while(notesEnum.MoveNext()) {
					Note note = (Note)notesEnum.Current;
					// A left button press clears sendBack on every note form.
					note.MyForm.sendBack=false;
				}
			}
		}

		private void menuItem1_Select(object sender, EventArgs e) {
			WinImports.MessageBeep(WinImports.IconQuestion);
		}

		private void menuCopy_Click(object sender, System.EventArgs e) {
			// 150 is only an initial capacity; the builder grows for longer text.
			System.Text.StringBuilder s = new System.Text.StringBuilder(150);
			s.Append("DeskNotes ");
			s.Append(lblVersion.Text);
			s.Append("\r\n");
			s.Append(lblNET.Text);
			s.Append("\r\n");
			s.Append(System.Environment.OSVersion);
			// Passing true keeps the text on the clipboard after the application exits.
			Clipboard.SetDataObject(s.ToString(), true);
		}

		private void mainMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)	{
			Logger.WriteLine("mainMenu_Opening started");

			// Remove all previously added items
			int menuIndex = mainMenu.Items.Count;
			int i;
			// Removes from the end down to lastMenuIndex so earlier indexes do not shift; with 18
			// fixed items and Count 21, it removes indexes 20, 19 and 18.
			for(i=menuIndex;i>lastMenuIndex;i-=1) {
				mainMenu.Items.RemoveAt(i-1);
			}
			// With no notes, the menu keeps only its fixed items.
			if(deskNotes.Count==0) {
				return;
			}
			IEnumerator notesEnum = deskNotes.GetEnumerator();
			// One bitmap is shared by the items of all hidden notes.
			Bitmap trayHiddenIcon = DeskNotes.Properties.Resources.tray_hidden.ToBitmap();
			Logger.WriteLine("mainMenu_Opening adding notes into menu");
			while(notesEnum.MoveNext()) {
				Note note = (Note)notesEnum.Current;
				string menuCaption = note.MyForm.TextEx;
				// Titles over 20 characters become their first 17 plus "...", which is 20 in
				// total; only the title has newlines replaced, so the tooltip keeps them.
				string menuTitle = menuCaption.Length>20 ?
					menuCaption.Substring(0,17)+"..." : menuCaption;
				menuTitle = menuTitle.Replace("\n"," ");
				// The tooltip is capped the same way at 70 characters (67 plus "...").
				menuCaption = menuCaption.Length>70 ?
					menuCaption.Substring(0,67)+"..." : menuCaption;
				ToolStripMenuItem item = new ToolStripMenuItem(menuTitle);
				item.ToolTipText = menuCaption;
				if(note.Hidden) {
					item.Image = trayHiddenIcon;
				} else {
					// Visible notes show their form's colored icon.
					item.Image = note.MyForm.coloredIcon.Get;
				}
				item.Click += new EventHandler(note.MyForm.ShowMeIndirectly);
				mainMenu.Items.Add(item);
			}
			Logger.WriteLine("mainMenu_Opening completed");
		}

		private void menuHelp_Click(object sender, EventArgs e) {
			// The help file comes from helpProvider1's HelpNamespace, which is set from resources.
			Help.ShowHelp(this, helpProvider1.HelpNamespace);
		}

	}
}
