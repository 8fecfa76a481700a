/*
 * Shows an archive of notes as a category tree next to a rich-text editor, plus a search tab that
 * lists hits from a searchable index. Selecting a tree node loads its note into the editor. The
 * first edit after loading sets currentNoteChanged, and UpdateChangedNote writes the editor's RTF
 * back into the node, the data object and the index before the selection moves, focus leaves or
 * the form closes. NeedSave and ArchiveSaved keep the save button, the data's archiveModified flag
 * and the window title's asterisk in step. Drag and drop moves desktop notes, archived notes and
 * categories between categories, while toolbar buttons and key shortcuts format the selection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.Text;
using System.Windows.Forms;
using System.Resources;
using CoolPrintPreview;
using DeskNotes.Properties;
using DeskNotes.Utils;

namespace DeskNotes
{
	public class ArchiveForm : Form
	{


		/// <summary>
		/// Write-only. Only the first value is kept; later assignments are ignored while deskNotes
		/// already holds an object.
		/// </summary>
		internal DeskNotesData Notes
		{
			set
			{
				if ( deskNotes == null )
				{
					deskNotes = value;
				}
			}
		}
	
		/// <summary>
		/// Set by the first edit after a note is loaded and cleared when UpdateChangedNote stores
		/// it. While it is true, further edits do not mark again.
		/// </summary>
		private bool currentNoteChanged = false;
		/// <summary>
		/// True after MarkSearchedText highlighted at least one term; txtNote_Enter uses it to undo
		/// the highlights once.
		/// </summary>
		private bool searchMarksOn = false;
		/// <summary>
		/// Stays false until Load has built and selected the tree, so NeedSave ignores events
		/// raised while the tree is being filled.
		/// </summary>
		private bool allowToMarkModifications = false;
		/// <summary>
		/// True only while a search result selects its tree node. BeforeExpand then cancels
		/// expansion, so that selection does not change the stored expanded state of categories.
		/// </summary>
		private bool searchListUsed = false;
		/// <summary>
		/// The node last under a mouse press. ItemDrag drags this node.
		/// </summary>
		private TreeNode selectedNode;
		internal DeskNotesData deskNotes;
		internal SearchableArchive index = null;
		/// <summary>
		/// Built once from the resource title: the modified form is the plain title followed by a
		/// space and an asterisk.
		/// </summary>
		private string wndTitleModified, wndTitleUnmodified;
		/// <summary>
		/// The editor's default back colour, captured in Load after the saved font is applied. It
		/// is restored whenever a category is selected.
		/// </summary>
		private Color backColor;
		private Color textColor;
		/// <summary>
		/// Index constants into imgListTree, whose six images InitializeComponent keys in this same
		/// order, 0 to 5.
		/// </summary>
		internal static int COLLAPSED_IMAGE = 0;
		internal static int EXPANDED_IMAGE = 1;
		internal static int COLLAPSED_CHANGED_IMAGE = 2;
		internal static int EXPANDED_CHANGED_IMAGE = 3;
		internal static int NOTE_IMAGE = 4;
		internal static int NOTE_CHANGED_IMAGE = 5;

		internal System.Windows.Forms.ImageList imgListTree;
        private System.Windows.Forms.ToolTip toolTip;
        private FontDialog fontDialog;
        private ColorDialog colorDialog;
        private ContextMenuStrip ctxMenuArchNote;
        private ToolStripMenuItem toolbarStripMenuItem;
        private ToolStripMenuItem statusbarStripMenuItem;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripMenuItem printStripMenuItem;
        private ContextMenuStrip ctxMenuCategory;
        private ToolStripMenuItem newCategoryStripMenuItem;
        private ToolStripMenuItem removeStripMenuItem;
        private ToolStripSeparator toolStripSeparator7;
        private ToolStripMenuItem printPreviewStripMenuItem;
        private ToolStripMenuItem printCategoryStripMenuItem;
        private ContextMenuStrip ctxMenuTreeNote;
        private ToolStripMenuItem moveToDesktopStripMenuItem;
        private ToolStripMenuItem copyToDesktopStripMenuItem;
        private ToolStripSeparator toolStripSeparator8;
        private ToolStripMenuItem removeNoteStripMenuItem;
        private ToolStripSeparator toolStripSeparator9;
        private ToolStripMenuItem printToolStripMenuItem;
        private SplitContainer splitContainer1;
        private TabControl tabControl1;
        private TabPage tabArchive;
        private TreeView treeArchive;
        private TabPage tabSearch;
        private ToolStripContainer toolStripContainer1;
        private StatusStrip statusStrip1;
        private ToolStripStatusLabel lblArch;
        private ToolStripStatusLabel lblArchivedTime;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripStatusLabel lblMod;
        private ToolStripStatusLabel lblModificationTime;
		internal ToolStripStatusLabel lblIndexing;
        internal ToolStripProgressBar indexProgress;
        private Panel panel1;
        private RichTextBox txtNote;
        private Label label1;
        private ToolStrip toolStripRTF;
        private ToolStripButton btnSave;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton btnBullet;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripButton btnBold;
        private ToolStripButton btnItalic;
        private ToolStripButton btnStrike;
        private ToolStripButton btnUnderline;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripButton btnIndentRight;
        private ToolStripSeparator toolStripSeparator6;
        private ToolStripButton btnFont;
        private ToolStripButton btnSelectionBackColor;
        private TableLayoutPanel tableLayoutPanel1;
        private ListView listSearch;
        private Panel panel2;
        private PictureBox picSearch;
        private TextBox txtSearch;
        private ColumnHeader colNote;
        private ColumnHeader colCategory;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem archiveToolStripMenuItem;
        private ToolStripMenuItem mnuSave;
        private ToolStripSeparator toolStripSeparator10;
        private ToolStripMenuItem mnuExit;
        private ToolStripButton btnNoteBackColor;
		private HelpProvider helpProvider1;
		private ToolStripButton btnNumbered;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Marks the archive as unsaved by enabling the save button, setting the data flag and
		/// showing the asterisk title. It does nothing before Load completes.
		/// </summary>
		private void NeedSave()
		{
			if ( allowToMarkModifications )
			{
				btnSave.Enabled = true;
				deskNotes.archiveModified = true;
				this.Text = wndTitleModified;
			}
		}

		/// <summary>
		/// Calls ResetEdited on each top-level tree node, then disables saving, clears the data
		/// flag and restores the plain title.
		/// </summary>
		private void ArchiveSaved()
		{
			foreach ( TreeNode node in treeArchive.Nodes )
			{
				((DeskNotesTreeNode)node).ResetEdited();
			}
			btnSave.Enabled = false;
			deskNotes.archiveModified = false;
			this.Text = wndTitleUnmodified;
		}


		#region constructors

		public ArchiveForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Restores the saved window bounds and splitter, links the form and the data object to
		/// each other, and wires the editor's drop handlers. The indexing indicators start hidden.
		/// </summary>
		internal ArchiveForm( DeskNotesData notes ) : this()
		{
            System.Drawing.Rectangle position = Settings.Default.ArchivePosition;
            // A stored width of 0 means no bounds were saved, so the default start position is
            // kept.
            if (position.Width != 0)
            {
                this.StartPosition = FormStartPosition.Manual;
                this.Left = position.X;
                this.Top = position.Y;
                this.Width = position.Width;
                this.Height = position.Height;
            }
			
			// -1 means no splitter distance was saved, so the designer's layout is kept.
			if ( -1 != Settings.Default.ArchiveSplitter )
			{
				splitContainer1.SplitterDistance = Settings.Default.ArchiveSplitter;
			}

			Notes = notes;
			notes.archiveForm = this;
			// Text here is the title that InitializeComponent loaded from resources.
			wndTitleModified = this.Text + " *";
			wndTitleUnmodified = this.Text;
			// When this form is disposed, the data object is notified through its own handler.
			this.Disposed += new EventHandler( notes.archiveForm_Disposed );

			// The editor accepts dropped text and RTF through the handlers below.
			txtNote.AllowDrop = true;
			txtNote.DragEnter   += new DragEventHandler(txtNote_DragEnter);
			txtNote.DragDrop    += new DragEventHandler(txtNote_DragDrop);

			lblIndexing.Visible = false;
			indexProgress.Visible = false; 
		}
		#endregion constructors

		#region Event Handling

		/// <summary>
		/// Builds the category tree from the archive data and selects the node that
		/// CreateTreeFromArchive returned through archRoot. It then turns on modification marking
		/// and opens the search index from the configured path.
		/// </summary>
		private void ArchiveForm_Load(object sender, System.EventArgs e)
		{
			TreeNode archRoot = new TreeNode();
			treeArchive.Nodes.Add( deskNotes.CreateTreeFromArchive( ref archRoot ) );

			txtNote.Font = Settings.Default.Font; //set it before textColor is set
			textColor = txtNote.ForeColor;
			backColor = txtNote.BackColor;
			// archRoot stays outside the tree when no node matched the saved selection.
			if ( archRoot.TreeView == treeArchive )
				treeArchive.SelectedNode = archRoot;
			// From here on, expand, collapse and edit events mark the archive as modified.
			allowToMarkModifications = true;

			// The index exists only after Load. Until then it is null, which btnSave_Click and
			// Archive check for.
			index = new SearchableArchive();
			index.Filename = Settings.Default.SearchableArchiveUrl;
			index.Open();
			
			treeArchive.Focus();
		}

		//
		// Clean up any resources being used.
		//
		protected override void Dispose( bool disposing )
		{
			if (disposing) 
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ArchiveForm));
			this.toolStripContainer1 = new System.Windows.Forms.ToolStripContainer();
			this.statusStrip1 = new System.Windows.Forms.StatusStrip();
			this.lblArch = new System.Windows.Forms.ToolStripStatusLabel();
			this.lblArchivedTime = new System.Windows.Forms.ToolStripStatusLabel();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.lblMod = new System.Windows.Forms.ToolStripStatusLabel();
			this.lblModificationTime = new System.Windows.Forms.ToolStripStatusLabel();
			this.lblIndexing = new System.Windows.Forms.ToolStripStatusLabel();
			this.indexProgress = new System.Windows.Forms.ToolStripProgressBar();
			this.panel1 = new System.Windows.Forms.Panel();
			this.txtNote = new System.Windows.Forms.RichTextBox();
			this.ctxMenuArchNote = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.toolbarStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.statusbarStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.printStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.label1 = new System.Windows.Forms.Label();
			this.toolStripRTF = new System.Windows.Forms.ToolStrip();
			this.btnSave = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.btnBullet = new System.Windows.Forms.ToolStripButton();
			this.btnNumbered = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
			this.btnBold = new System.Windows.Forms.ToolStripButton();
			this.btnItalic = new System.Windows.Forms.ToolStripButton();
			this.btnStrike = new System.Windows.Forms.ToolStripButton();
			this.btnUnderline = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
			this.btnIndentRight = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
			this.btnFont = new System.Windows.Forms.ToolStripButton();
			this.btnSelectionBackColor = new System.Windows.Forms.ToolStripButton();
			this.btnNoteBackColor = new System.Windows.Forms.ToolStripButton();
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabArchive = new System.Windows.Forms.TabPage();
			this.treeArchive = new System.Windows.Forms.TreeView();
			this.imgListTree = new System.Windows.Forms.ImageList(this.components);
			this.tabSearch = new System.Windows.Forms.TabPage();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.listSearch = new System.Windows.Forms.ListView();
			this.colNote = new System.Windows.Forms.ColumnHeader();
			this.colCategory = new System.Windows.Forms.ColumnHeader();
			this.panel2 = new System.Windows.Forms.Panel();
			this.picSearch = new System.Windows.Forms.PictureBox();
			this.txtSearch = new System.Windows.Forms.TextBox();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.ctxMenuCategory = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.newCategoryStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.removeStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
			this.printPreviewStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.printCategoryStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.ctxMenuTreeNote = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.moveToDesktopStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.copyToDesktopStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
			this.removeNoteStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
			this.printToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.menuStrip1 = new System.Windows.Forms.MenuStrip();
			this.archiveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuSave = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuExit = new System.Windows.Forms.ToolStripMenuItem();
			this.fontDialog = new System.Windows.Forms.FontDialog();
			this.colorDialog = new System.Windows.Forms.ColorDialog();
			this.helpProvider1 = new System.Windows.Forms.HelpProvider();
			System.Windows.Forms.ToolStripMenuItem insertTimeStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			System.Windows.Forms.ToolStripButton btnIndentLeft = new System.Windows.Forms.ToolStripButton();
			this.toolStripContainer1.BottomToolStripPanel.SuspendLayout();
			this.toolStripContainer1.ContentPanel.SuspendLayout();
			this.toolStripContainer1.TopToolStripPanel.SuspendLayout();
			this.toolStripContainer1.SuspendLayout();
			this.statusStrip1.SuspendLayout();
			this.panel1.SuspendLayout();
			this.ctxMenuArchNote.SuspendLayout();
			this.toolStripRTF.SuspendLayout();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.tabControl1.SuspendLayout();
			this.tabArchive.SuspendLayout();
			this.tabSearch.SuspendLayout();
			this.tableLayoutPanel1.SuspendLayout();
			this.panel2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.picSearch)).BeginInit();
			this.ctxMenuCategory.SuspendLayout();
			this.ctxMenuTreeNote.SuspendLayout();
			this.menuStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// toolStripContainer1
			// 
			this.toolStripContainer1.BottomToolStripPanel.Controls.Add(this.statusStrip1);
			this.helpProvider1.SetShowHelp(this.toolStripContainer1.BottomToolStripPanel, ((bool)(resources.GetObject("toolStripContainer1.BottomToolStripPanel.ShowHelp"))));
			// 
			// toolStripContainer1.ContentPanel
			// 
			this.toolStripContainer1.ContentPanel.Controls.Add(this.panel1);
			this.helpProvider1.SetShowHelp(this.toolStripContainer1.ContentPanel, ((bool)(resources.GetObject("toolStripContainer1.ContentPanel.ShowHelp"))));
			resources.ApplyResources(this.toolStripContainer1.ContentPanel, "toolStripContainer1.ContentPanel");
			resources.ApplyResources(this.toolStripContainer1, "toolStripContainer1");
			this.helpProvider1.SetShowHelp(this.toolStripContainer1.LeftToolStripPanel, ((bool)(resources.GetObject("toolStripContainer1.LeftToolStripPanel.ShowHelp"))));
			this.toolStripContainer1.Name = "toolStripContainer1";
			this.helpProvider1.SetShowHelp(this.toolStripContainer1.RightToolStripPanel, ((bool)(resources.GetObject("toolStripContainer1.RightToolStripPanel.ShowHelp"))));
			this.helpProvider1.SetShowHelp(this.toolStripContainer1, ((bool)(resources.GetObject("toolStripContainer1.ShowHelp"))));
			this.toolStripContainer1.TopToolStripPanel.Controls.Add(this.toolStripRTF);
			this.helpProvider1.SetShowHelp(this.toolStripContainer1.TopToolStripPanel, ((bool)(resources.GetObject("toolStripContainer1.TopToolStripPanel.ShowHelp"))));
			// 
			// statusStrip1
			// 
			resources.ApplyResources(this.statusStrip1, "statusStrip1");
			this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lblArch,
            this.lblArchivedTime,
            this.toolStripSeparator2,
            this.lblMod,
            this.lblModificationTime,
            this.lblIndexing,
            this.indexProgress});
			this.statusStrip1.Name = "statusStrip1";
			this.helpProvider1.SetShowHelp(this.statusStrip1, ((bool)(resources.GetObject("statusStrip1.ShowHelp"))));
			// 
			// lblArch
			// 
			this.lblArch.Name = "lblArch";
			resources.ApplyResources(this.lblArch, "lblArch");
			// 
			// lblArchivedTime
			// 
			this.lblArchivedTime.BorderStyle = System.Windows.Forms.Border3DStyle.Etched;
			this.lblArchivedTime.Name = "lblArchivedTime";
			resources.ApplyResources(this.lblArchivedTime, "lblArchivedTime");
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
			// 
			// lblMod
			// 
			this.lblMod.Name = "lblMod";
			resources.ApplyResources(this.lblMod, "lblMod");
			// 
			// lblModificationTime
			// 
			this.lblModificationTime.BorderStyle = System.Windows.Forms.Border3DStyle.Etched;
			this.lblModificationTime.Name = "lblModificationTime";
			resources.ApplyResources(this.lblModificationTime, "lblModificationTime");
			// 
			// lblIndexing
			// 
			this.lblIndexing.Name = "lblIndexing";
			this.lblIndexing.Overflow = System.Windows.Forms.ToolStripItemOverflow.Always;
			resources.ApplyResources(this.lblIndexing, "lblIndexing");
			// 
			// indexProgress
			// 
			this.indexProgress.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			resources.ApplyResources(this.indexProgress, "indexProgress");
			this.indexProgress.Name = "indexProgress";
			this.indexProgress.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
			this.indexProgress.Step = 1;
			this.indexProgress.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.txtNote);
			this.panel1.Controls.Add(this.label1);
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Name = "panel1";
			this.helpProvider1.SetShowHelp(this.panel1, ((bool)(resources.GetObject("panel1.ShowHelp"))));
			// 
			// txtNote
			// 
			this.txtNote.AcceptsTab = true;
			this.txtNote.AutoWordSelection = true;
			this.txtNote.BackColor = System.Drawing.Color.White;
			resources.ApplyResources(this.txtNote, "txtNote");
			this.txtNote.ContextMenuStrip = this.ctxMenuArchNote;
			this.txtNote.HideSelection = false;
			this.txtNote.Name = "txtNote";
			this.helpProvider1.SetShowHelp(this.txtNote, ((bool)(resources.GetObject("txtNote.ShowHelp"))));
			this.toolTip.SetToolTip(this.txtNote, resources.GetString("txtNote.ToolTip"));
			this.txtNote.LinkClicked += new System.Windows.Forms.LinkClickedEventHandler(this.txtNote_LinkClicked);
			this.txtNote.SelectionChanged += new System.EventHandler(this.txtNote_SelectionChanged);
			this.txtNote.Enter += new System.EventHandler(this.txtNote_Enter);
			this.txtNote.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtNote_KeyDown);
			this.txtNote.Leave += new System.EventHandler(this.txtNote_Leave);
			this.txtNote.MouseDown += new System.Windows.Forms.MouseEventHandler(this.txtNote_MouseDown);
			this.txtNote.MouseMove += new System.Windows.Forms.MouseEventHandler(this.txtNote_MouseMove);
			this.txtNote.MouseUp += new System.Windows.Forms.MouseEventHandler(this.txtNote_MouseUp);
			// 
			// ctxMenuArchNote
			// 
			this.ctxMenuArchNote.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolbarStripMenuItem,
            this.statusbarStripMenuItem,
            this.toolStripSeparator3,
            insertTimeStripMenuItem,
            this.printStripMenuItem});
			this.ctxMenuArchNote.Name = "ctxMenuArchNote";
			this.helpProvider1.SetShowHelp(this.ctxMenuArchNote, ((bool)(resources.GetObject("ctxMenuArchNote.ShowHelp"))));
			resources.ApplyResources(this.ctxMenuArchNote, "ctxMenuArchNote");
			this.ctxMenuArchNote.Opening += new System.ComponentModel.CancelEventHandler(this.ctxMenuArchNote_Opening);
			// 
			// toolbarStripMenuItem
			// 
			this.toolbarStripMenuItem.CheckOnClick = true;
			this.toolbarStripMenuItem.Name = "toolbarStripMenuItem";
			resources.ApplyResources(this.toolbarStripMenuItem, "toolbarStripMenuItem");
			this.toolbarStripMenuItem.Click += new System.EventHandler(this.toolbarStripMenuItem_Click);
			// 
			// statusbarStripMenuItem
			// 
			this.statusbarStripMenuItem.CheckOnClick = true;
			this.statusbarStripMenuItem.Name = "statusbarStripMenuItem";
			resources.ApplyResources(this.statusbarStripMenuItem, "statusbarStripMenuItem");
			this.statusbarStripMenuItem.Click += new System.EventHandler(this.statusbarStripMenuItem_Click);
			// 
			// toolStripSeparator3
			// 
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
			// 
			// insertTimeStripMenuItem
			// 
			insertTimeStripMenuItem.Name = "insertTimeStripMenuItem";
			resources.ApplyResources(insertTimeStripMenuItem, "insertTimeStripMenuItem");
			insertTimeStripMenuItem.Click += new System.EventHandler(this.insertTimeStripMenuItem_Click);
			// 
			// printStripMenuItem
			// 
			resources.ApplyResources(this.printStripMenuItem, "printStripMenuItem");
			this.printStripMenuItem.Name = "printStripMenuItem";
			this.printStripMenuItem.Click += new System.EventHandler(this.printStripMenuItem_Click);
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			this.helpProvider1.SetShowHelp(this.label1, ((bool)(resources.GetObject("label1.ShowHelp"))));
			// 
			// toolStripRTF
			// 
			this.toolStripRTF.AllowItemReorder = true;
			resources.ApplyResources(this.toolStripRTF, "toolStripRTF");
			this.toolStripRTF.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnSave,
            this.toolStripSeparator1,
            this.btnBullet,
            this.btnNumbered,
            this.toolStripSeparator4,
            this.btnBold,
            this.btnItalic,
            this.btnStrike,
            this.btnUnderline,
            this.toolStripSeparator5,
            this.btnIndentRight,
            btnIndentLeft,
            this.toolStripSeparator6,
            this.btnFont,
            this.btnSelectionBackColor,
            this.btnNoteBackColor});
			this.toolStripRTF.Name = "toolStripRTF";
			this.helpProvider1.SetShowHelp(this.toolStripRTF, ((bool)(resources.GetObject("toolStripRTF.ShowHelp"))));
			this.toolStripRTF.Stretch = true;
			// 
			// btnSave
			// 
			this.btnSave.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.btnSave, "btnSave");
			this.btnSave.Name = "btnSave";
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
			// 
			// btnBullet
			// 
			this.btnBullet.CheckOnClick = true;
			this.btnBullet.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.btnBullet, "btnBullet");
			this.btnBullet.Name = "btnBullet";
			this.btnBullet.Click += new System.EventHandler(this.btnBullet_Click);
			// 
			// btnNumbered
			// 
			this.btnNumbered.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.btnNumbered, "btnNumbered");
			this.btnNumbered.Name = "btnNumbered";
			this.btnNumbered.Click += new System.EventHandler(this.btnNumbered_Click);
			// 
			// toolStripSeparator4
			// 
			this.toolStripSeparator4.Name = "toolStripSeparator4";
			resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
			// 
			// btnBold
			// 
			this.btnBold.CheckOnClick = true;
			this.btnBold.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.btnBold, "btnBold");
			this.btnBold.Name = "btnBold";
			this.btnBold.Click += new System.EventHandler(this.btnBold_Click);
			// 
			// btnItalic
			// 
			this.btnItalic.CheckOnClick = true;
			this.btnItalic.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.btnItalic, "btnItalic");
			this.btnItalic.Name = "btnItalic";
			this.btnItalic.Click += new System.EventHandler(this.btnItalic_Click);
			// 
			// btnStrike
			// 
			this.btnStrike.CheckOnClick = true;
			this.btnStrike.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.btnStrike, "btnStrike");
			this.btnStrike.Name = "btnStrike";
			this.btnStrike.Click += new System.EventHandler(this.btnStrike_Click);
			// 
			// btnUnderline
			// 
			this.btnUnderline.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.btnUnderline, "btnUnderline");
			this.btnUnderline.Name = "btnUnderline";
			this.btnUnderline.Click += new System.EventHandler(this.btnUnderline_Click);
			// 
			// toolStripSeparator5
			// 
			this.toolStripSeparator5.Name = "toolStripSeparator5";
			resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
			// 
			// btnIndentRight
			// 
			this.btnIndentRight.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.btnIndentRight, "btnIndentRight");
			this.btnIndentRight.Name = "btnIndentRight";
			this.btnIndentRight.Click += new System.EventHandler(this.btnIndentRight_Click);
			// 
			// btnIndentLeft
			// 
			btnIndentLeft.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(btnIndentLeft, "btnIndentLeft");
			btnIndentLeft.Name = "btnIndentLeft";
			btnIndentLeft.Click += new System.EventHandler(this.btnIndentLeft_Click);
			// 
			// toolStripSeparator6
			// 
			this.toolStripSeparator6.Name = "toolStripSeparator6";
			resources.ApplyResources(this.toolStripSeparator6, "toolStripSeparator6");
			// 
			// btnFont
			// 
			this.btnFont.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.btnFont, "btnFont");
			this.btnFont.Name = "btnFont";
			this.btnFont.Click += new System.EventHandler(this.btnFont_Click);
			// 
			// btnSelectionBackColor
			// 
			this.btnSelectionBackColor.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.btnSelectionBackColor, "btnSelectionBackColor");
			this.btnSelectionBackColor.Name = "btnSelectionBackColor";
			this.btnSelectionBackColor.Click += new System.EventHandler(this.btnSelectionBackColor_Click);
			// 
			// btnNoteBackColor
			// 
			this.btnNoteBackColor.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.btnNoteBackColor.Image = global::DeskNotes.Properties.Resources.BackColor;
			resources.ApplyResources(this.btnNoteBackColor, "btnNoteBackColor");
			this.btnNoteBackColor.Name = "btnNoteBackColor";
			this.btnNoteBackColor.Click += new System.EventHandler(this.btnNoteBackColor_Click);
			// 
			// splitContainer1
			// 
			resources.ApplyResources(this.splitContainer1, "splitContainer1");
			this.splitContainer1.Name = "splitContainer1";
			// 
			// splitContainer1.Panel1
			// 
			this.splitContainer1.Panel1.Controls.Add(this.tabControl1);
			this.helpProvider1.SetShowHelp(this.splitContainer1.Panel1, ((bool)(resources.GetObject("splitContainer1.Panel1.ShowHelp"))));
			// 
			// splitContainer1.Panel2
			// 
			this.splitContainer1.Panel2.Controls.Add(this.toolStripContainer1);
			this.helpProvider1.SetShowHelp(this.splitContainer1.Panel2, ((bool)(resources.GetObject("splitContainer1.Panel2.ShowHelp"))));
			this.helpProvider1.SetShowHelp(this.splitContainer1, ((bool)(resources.GetObject("splitContainer1.ShowHelp"))));
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.Add(this.tabArchive);
			this.tabControl1.Controls.Add(this.tabSearch);
			resources.ApplyResources(this.tabControl1, "tabControl1");
			this.helpProvider1.SetHelpKeyword(this.tabControl1, resources.GetString("tabControl1.HelpKeyword"));
			this.helpProvider1.SetHelpNavigator(this.tabControl1, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("tabControl1.HelpNavigator"))));
			this.tabControl1.HotTrack = true;
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.helpProvider1.SetShowHelp(this.tabControl1, ((bool)(resources.GetObject("tabControl1.ShowHelp"))));
			this.tabControl1.Selected += new System.Windows.Forms.TabControlEventHandler(this.tabControl1_Selected);
			// 
			// tabArchive
			// 
			this.tabArchive.Controls.Add(this.treeArchive);
			resources.ApplyResources(this.tabArchive, "tabArchive");
			this.tabArchive.Name = "tabArchive";
			this.helpProvider1.SetShowHelp(this.tabArchive, ((bool)(resources.GetObject("tabArchive.ShowHelp"))));
			this.toolTip.SetToolTip(this.tabArchive, resources.GetString("tabArchive.ToolTip"));
			this.tabArchive.UseVisualStyleBackColor = true;
			// 
			// treeArchive
			// 
			this.treeArchive.AllowDrop = true;
			resources.ApplyResources(this.treeArchive, "treeArchive");
			this.treeArchive.HotTracking = true;
			this.treeArchive.ImageList = this.imgListTree;
			this.treeArchive.ItemHeight = 16;
			this.treeArchive.LabelEdit = true;
			this.treeArchive.Name = "treeArchive";
			this.helpProvider1.SetShowHelp(this.treeArchive, ((bool)(resources.GetObject("treeArchive.ShowHelp"))));
			this.toolTip.SetToolTip(this.treeArchive, resources.GetString("treeArchive.ToolTip"));
			this.treeArchive.BeforeLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.treeArchive_BeforeLabelEdit);
			this.treeArchive.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.treeArchive_AfterLabelEdit);
			this.treeArchive.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.treeArchive_AfterCollapse);
			this.treeArchive.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeArchive_BeforeExpand);
			this.treeArchive.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.treeArchive_AfterExpand);
			this.treeArchive.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.treeArchive_ItemDrag);
			this.treeArchive.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeArchive_BeforeSelect);
			this.treeArchive.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeArchive_AfterSelect);
			this.treeArchive.DragDrop += new System.Windows.Forms.DragEventHandler(this.treeArchive_DragDrop);
			this.treeArchive.DragEnter += new System.Windows.Forms.DragEventHandler(this.treeArchive_DragEnter);
			this.treeArchive.DragOver += new System.Windows.Forms.DragEventHandler(this.treeArchive_DragOver);
			this.treeArchive.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ArchiveForm_KeyDown);
			this.treeArchive.MouseDown += new System.Windows.Forms.MouseEventHandler(this.treeArchive_MouseDown);
			this.treeArchive.MouseUp += new System.Windows.Forms.MouseEventHandler(this.treeArchive_MouseUp);
			// 
			// imgListTree
			// 
			this.imgListTree.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgListTree.ImageStream")));
			this.imgListTree.TransparentColor = System.Drawing.Color.Transparent;
			this.imgListTree.Images.SetKeyName(0, "Collapsed");
			this.imgListTree.Images.SetKeyName(1, "Expanded");
			this.imgListTree.Images.SetKeyName(2, "CollapsedMOd");
			this.imgListTree.Images.SetKeyName(3, "ExpandedMod");
			this.imgListTree.Images.SetKeyName(4, "Note");
			this.imgListTree.Images.SetKeyName(5, "NoteMod");
			// 
			// tabSearch
			// 
			this.tabSearch.Controls.Add(this.tableLayoutPanel1);
			resources.ApplyResources(this.tabSearch, "tabSearch");
			this.tabSearch.Name = "tabSearch";
			this.helpProvider1.SetShowHelp(this.tabSearch, ((bool)(resources.GetObject("tabSearch.ShowHelp"))));
			this.toolTip.SetToolTip(this.tabSearch, resources.GetString("tabSearch.ToolTip"));
			this.tabSearch.UseVisualStyleBackColor = true;
			// 
			// tableLayoutPanel1
			// 
			resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
			this.tableLayoutPanel1.Controls.Add(this.listSearch, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.panel2, 0, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.helpProvider1.SetShowHelp(this.tableLayoutPanel1, ((bool)(resources.GetObject("tableLayoutPanel1.ShowHelp"))));
			// 
			// listSearch
			// 
			this.listSearch.AllowColumnReorder = true;
			this.listSearch.AllowDrop = true;
			this.listSearch.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colNote,
            this.colCategory});
			resources.ApplyResources(this.listSearch, "listSearch");
			this.listSearch.FullRowSelect = true;
			this.listSearch.GridLines = true;
			this.helpProvider1.SetHelpKeyword(this.listSearch, resources.GetString("listSearch.HelpKeyword"));
			this.helpProvider1.SetHelpNavigator(this.listSearch, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("listSearch.HelpNavigator"))));
			this.listSearch.MultiSelect = false;
			this.listSearch.Name = "listSearch";
			this.helpProvider1.SetShowHelp(this.listSearch, ((bool)(resources.GetObject("listSearch.ShowHelp"))));
			this.listSearch.SmallImageList = this.imgListTree;
			this.listSearch.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.toolTip.SetToolTip(this.listSearch, resources.GetString("listSearch.ToolTip"));
			this.listSearch.UseCompatibleStateImageBehavior = false;
			this.listSearch.View = System.Windows.Forms.View.Details;
			this.listSearch.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.listSearch_ItemSelectionChanged);
			this.listSearch.DragEnter += new System.Windows.Forms.DragEventHandler(this.treeArchive_DragEnter);
			this.listSearch.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ArchiveForm_KeyDown);
			// 
			// colNote
			// 
			resources.ApplyResources(this.colNote, "colNote");
			// 
			// colCategory
			// 
			resources.ApplyResources(this.colCategory, "colCategory");
			// 
			// panel2
			// 
			resources.ApplyResources(this.panel2, "panel2");
			this.panel2.Controls.Add(this.picSearch);
			this.panel2.Controls.Add(this.txtSearch);
			this.panel2.Name = "panel2";
			this.helpProvider1.SetShowHelp(this.panel2, ((bool)(resources.GetObject("panel2.ShowHelp"))));
			// 
			// picSearch
			// 
			resources.ApplyResources(this.picSearch, "picSearch");
			this.helpProvider1.SetHelpKeyword(this.picSearch, resources.GetString("picSearch.HelpKeyword"));
			this.helpProvider1.SetHelpNavigator(this.picSearch, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("picSearch.HelpNavigator"))));
			this.picSearch.Name = "picSearch";
			this.helpProvider1.SetShowHelp(this.picSearch, ((bool)(resources.GetObject("picSearch.ShowHelp"))));
			this.picSearch.TabStop = false;
			this.toolTip.SetToolTip(this.picSearch, resources.GetString("picSearch.ToolTip"));
			this.picSearch.Click += new System.EventHandler(this.picSearch_Click);
			// 
			// txtSearch
			// 
			this.txtSearch.AllowDrop = true;
			resources.ApplyResources(this.txtSearch, "txtSearch");
			this.txtSearch.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.helpProvider1.SetHelpKeyword(this.txtSearch, resources.GetString("txtSearch.HelpKeyword"));
			this.helpProvider1.SetHelpNavigator(this.txtSearch, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("txtSearch.HelpNavigator"))));
			this.txtSearch.Name = "txtSearch";
			this.helpProvider1.SetShowHelp(this.txtSearch, ((bool)(resources.GetObject("txtSearch.ShowHelp"))));
			this.toolTip.SetToolTip(this.txtSearch, resources.GetString("txtSearch.ToolTip"));
			this.txtSearch.DragEnter += new System.Windows.Forms.DragEventHandler(this.treeArchive_DragEnter);
			this.txtSearch.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtSearch_KeyDown);
			// 
			// ctxMenuCategory
			// 
			this.ctxMenuCategory.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newCategoryStripMenuItem,
            this.removeStripMenuItem,
            this.toolStripSeparator7,
            this.printPreviewStripMenuItem,
            this.printCategoryStripMenuItem});
			this.ctxMenuCategory.Name = "ctxMenuCategory";
			this.helpProvider1.SetShowHelp(this.ctxMenuCategory, ((bool)(resources.GetObject("ctxMenuCategory.ShowHelp"))));
			resources.ApplyResources(this.ctxMenuCategory, "ctxMenuCategory");
			// 
			// newCategoryStripMenuItem
			// 
			this.newCategoryStripMenuItem.Name = "newCategoryStripMenuItem";
			resources.ApplyResources(this.newCategoryStripMenuItem, "newCategoryStripMenuItem");
			this.newCategoryStripMenuItem.Click += new System.EventHandler(this.menuNewCategory_Click);
			// 
			// removeStripMenuItem
			// 
			resources.ApplyResources(this.removeStripMenuItem, "removeStripMenuItem");
			this.removeStripMenuItem.Name = "removeStripMenuItem";
			this.removeStripMenuItem.Click += new System.EventHandler(this.menuRemoveCategory_Click);
			// 
			// toolStripSeparator7
			// 
			this.toolStripSeparator7.Name = "toolStripSeparator7";
			resources.ApplyResources(this.toolStripSeparator7, "toolStripSeparator7");
			// 
			// printPreviewStripMenuItem
			// 
			this.printPreviewStripMenuItem.Name = "printPreviewStripMenuItem";
			resources.ApplyResources(this.printPreviewStripMenuItem, "printPreviewStripMenuItem");
			this.printPreviewStripMenuItem.Click += new System.EventHandler(this.menuPrintPreview_Click);
			// 
			// printCategoryStripMenuItem
			// 
			resources.ApplyResources(this.printCategoryStripMenuItem, "printCategoryStripMenuItem");
			this.printCategoryStripMenuItem.Name = "printCategoryStripMenuItem";
			this.printCategoryStripMenuItem.Click += new System.EventHandler(this.menuPrintCategory_Click);
			// 
			// ctxMenuTreeNote
			// 
			this.ctxMenuTreeNote.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.moveToDesktopStripMenuItem,
            this.copyToDesktopStripMenuItem,
            this.toolStripSeparator8,
            this.removeNoteStripMenuItem,
            this.toolStripSeparator9,
            this.printToolStripMenuItem});
			this.ctxMenuTreeNote.Name = "ctxMenuTreeNote";
			this.helpProvider1.SetShowHelp(this.ctxMenuTreeNote, ((bool)(resources.GetObject("ctxMenuTreeNote.ShowHelp"))));
			resources.ApplyResources(this.ctxMenuTreeNote, "ctxMenuTreeNote");
			// 
			// moveToDesktopStripMenuItem
			// 
			this.moveToDesktopStripMenuItem.Name = "moveToDesktopStripMenuItem";
			resources.ApplyResources(this.moveToDesktopStripMenuItem, "moveToDesktopStripMenuItem");
			this.moveToDesktopStripMenuItem.Click += new System.EventHandler(this.MenuMoveToDesktop);
			// 
			// copyToDesktopStripMenuItem
			// 
			this.copyToDesktopStripMenuItem.Name = "copyToDesktopStripMenuItem";
			resources.ApplyResources(this.copyToDesktopStripMenuItem, "copyToDesktopStripMenuItem");
			this.copyToDesktopStripMenuItem.Click += new System.EventHandler(this.menuCopyToDesktop_Click);
			// 
			// toolStripSeparator8
			// 
			this.toolStripSeparator8.Name = "toolStripSeparator8";
			resources.ApplyResources(this.toolStripSeparator8, "toolStripSeparator8");
			// 
			// removeNoteStripMenuItem
			// 
			resources.ApplyResources(this.removeNoteStripMenuItem, "removeNoteStripMenuItem");
			this.removeNoteStripMenuItem.Name = "removeNoteStripMenuItem";
			this.removeNoteStripMenuItem.Click += new System.EventHandler(this.menuRemoveNote_Click);
			// 
			// toolStripSeparator9
			// 
			this.toolStripSeparator9.Name = "toolStripSeparator9";
			resources.ApplyResources(this.toolStripSeparator9, "toolStripSeparator9");
			// 
			// printToolStripMenuItem
			// 
			resources.ApplyResources(this.printToolStripMenuItem, "printToolStripMenuItem");
			this.printToolStripMenuItem.Name = "printToolStripMenuItem";
			this.printToolStripMenuItem.Click += new System.EventHandler(this.printStripMenuItem_Click);
			// 
			// menuStrip1
			// 
			this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.archiveToolStripMenuItem});
			resources.ApplyResources(this.menuStrip1, "menuStrip1");
			this.menuStrip1.Name = "menuStrip1";
			this.helpProvider1.SetShowHelp(this.menuStrip1, ((bool)(resources.GetObject("menuStrip1.ShowHelp"))));
			// 
			// archiveToolStripMenuItem
			// 
			this.archiveToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuSave,
            this.toolStripSeparator10,
            this.mnuExit});
			this.archiveToolStripMenuItem.Name = "archiveToolStripMenuItem";
			resources.ApplyResources(this.archiveToolStripMenuItem, "archiveToolStripMenuItem");
			// 
			// mnuSave
			// 
			this.mnuSave.Image = global::DeskNotes.Properties.Resources.Save;
			this.mnuSave.Name = "mnuSave";
			resources.ApplyResources(this.mnuSave, "mnuSave");
			this.mnuSave.Click += new System.EventHandler(this.mnuSave_Click);
			// 
			// toolStripSeparator10
			// 
			this.toolStripSeparator10.Name = "toolStripSeparator10";
			resources.ApplyResources(this.toolStripSeparator10, "toolStripSeparator10");
			// 
			// mnuExit
			// 
			this.mnuExit.Name = "mnuExit";
			resources.ApplyResources(this.mnuExit, "mnuExit");
			this.mnuExit.Click += new System.EventHandler(this.mnuExit_Click);
			// 
			// fontDialog
			// 
			this.fontDialog.FontMustExist = true;
			this.fontDialog.ShowColor = true;
			// 
			// helpProvider1
			// 
			resources.ApplyResources(this.helpProvider1, "helpProvider1");
			// 
			// ArchiveForm
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.splitContainer1);
			this.Controls.Add(this.menuStrip1);
			this.helpProvider1.SetHelpKeyword(this, resources.GetString("$this.HelpKeyword"));
			this.helpProvider1.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
			this.Name = "ArchiveForm";
			this.helpProvider1.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ArchiveForm_FormClosing);
			this.Load += new System.EventHandler(this.ArchiveForm_Load);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ArchiveForm_KeyDown);
			this.toolStripContainer1.BottomToolStripPanel.ResumeLayout(false);
			this.toolStripContainer1.BottomToolStripPanel.PerformLayout();
			this.toolStripContainer1.ContentPanel.ResumeLayout(false);
			this.toolStripContainer1.TopToolStripPanel.ResumeLayout(false);
			this.toolStripContainer1.TopToolStripPanel.PerformLayout();
			this.toolStripContainer1.ResumeLayout(false);
			this.toolStripContainer1.PerformLayout();
			this.statusStrip1.ResumeLayout(false);
			this.statusStrip1.PerformLayout();
			this.panel1.ResumeLayout(false);
			this.ctxMenuArchNote.ResumeLayout(false);
			this.toolStripRTF.ResumeLayout(false);
			this.toolStripRTF.PerformLayout();
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			this.splitContainer1.ResumeLayout(false);
			this.tabControl1.ResumeLayout(false);
			this.tabArchive.ResumeLayout(false);
			this.tabSearch.ResumeLayout(false);
			this.tabSearch.PerformLayout();
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.panel2.ResumeLayout(false);
			this.panel2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.picSearch)).EndInit();
			this.ctxMenuCategory.ResumeLayout(false);
			this.ctxMenuTreeNote.ResumeLayout(false);
			this.menuStrip1.ResumeLayout(false);
			this.menuStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Write-only. A value that starts with the RTF tag is loaded as formatted text; anything
		/// else is loaded as plain text.
		/// </summary>
		internal string TextEx
		{
			set 
			{
				if ( value.StartsWith(RtfConverter.RTF_TAG) )
				{
					txtNote.Rtf = value;
				}
				else
				{
					txtNote.Text = value;
				}
			}
		}
	
		/// <summary>
		/// Refreshes the category's image and records its collapsed state in the data, which also
		/// counts as an unsaved change.
		/// </summary>
		private void treeArchive_AfterCollapse(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			CategoryNode catNode = (CategoryNode)e.Node;
			catNode.SetImage();
			deskNotes.UpdateCategoryExpanded( catNode.ID,catNode.IsExpanded );
			NeedSave();
		}

		/// <summary>
		/// Same as collapse: the expanded state is stored in the data and marks the archive as
		/// unsaved.
		/// </summary>
		private void treeArchive_AfterExpand(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			CategoryNode catNode = (CategoryNode)e.Node;
			catNode.SetImage();
			deskNotes.UpdateCategoryExpanded( catNode.ID,catNode.IsExpanded );
			NeedSave();
		}

		/// <summary>
		/// Blocks expansion while a search result is selecting its node, so that expansion is not
		/// written back as a state change.
		/// </summary>
		private void treeArchive_BeforeExpand(object sender, TreeViewCancelEventArgs e)
		{
			if ( searchListUsed )
			{
				e.Cancel = true;
			}
		}

		/// <summary>
		/// The pending note edit is stored first, so the SaveArchive call below includes it. The
		/// selection, window bounds and splitter distance are then kept in settings.
		/// </summary>
		private void ArchiveForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			UpdateChangedNote();
			RememberSelectedNode( treeArchive.SelectedNode );

            System.Drawing.Rectangle position = new Rectangle(this.Left, this.Top, this.Width, this.Height);
            Settings.Default.ArchivePosition = position;
			Settings.Default.ArchiveSplitter = splitContainer1.SplitterDistance;
			
			// The archive and index are written only if something was marked modified. The index
			// is disposed on every close.
			if ( deskNotes.archiveModified )
			{
				deskNotes.SaveArchive();
				index.Save();
			}
			index.Dispose();
		}


		/// <summary>
		/// The TextChanged handler is detached while a note is loaded, so filling the editor does
		/// not count as an edit; it is attached again at the end. A note brings its own colours and
		/// font, falling back to the default font setting. A category clears the editor and the
		/// time labels. The save button shows the selected node's own Edited state.
		/// </summary>
		private void treeArchive_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			txtNote.TextChanged -= new EventHandler( Note_TextChanged );
			currentNoteChanged = false;
			searchMarksOn = false;
			
			if ( e.Node is ArchivedNoteNode )
			{
				Settings settings = Settings.Default;
				ArchivedNoteNode anNote = (ArchivedNoteNode)e.Node;

				lblArchivedTime.Text = anNote.ArchivedTimeText;
				lblModificationTime.Text = anNote.LastModificationTimeText;

				txtNote.ForeColor = anNote.PanelTextColor;
				txtNote.BackColor = anNote.PanelBackColor;
				txtNote.Font = anNote.Font != null ? anNote.Font : settings.Font;

				TextEx = anNote.NoteText;
			}
			else
			{
				txtNote.BackColor = backColor;
				txtNote.Text = "";
				lblArchivedTime.Text = "";
				lblModificationTime.Text = "";
			}
			
			DeskNotesTreeNode dsNode = (DeskNotesTreeNode)e.Node;
			if ( dsNode.Edited )
			{
				btnSave.Enabled = true;
			}
			else
			{
				btnSave.Enabled = false;
			}
			txtNote.TextChanged += new EventHandler( Note_TextChanged );
		}

		/// <summary>
		/// Hiding does not close the form, so FormClosing and its saving do not run here.
		/// </summary>
		private void btnClose_Click(object sender, System.EventArgs e)
		{
			this.Hide();
		}

		/// <summary>
		/// A right click first selects the node under the pointer, then shows the note menu or the
		/// category menu. The root category has no parent, so its Remove item is disabled.
		/// </summary>
		private void treeArchive_MouseUp(object sender, MouseEventArgs e)
		{
			base.OnMouseUp( e );
			if ( e.Button == MouseButtons.Right )
			{
				TreeNode node = treeArchive.GetNodeAt( e.X, e.Y );
				if ( node == null ) return;

				treeArchive.SelectedNode = node;
				if ( node is ArchivedNoteNode )
				{
					ctxMenuTreeNote.Show( treeArchive, new Point( e.X, e.Y ) );
				}
				else 
				{
					if ( node.Parent == null )
					{
						removeStripMenuItem.Enabled = false;
					}
					else
					{
						removeStripMenuItem.Enabled = true;
					}

					ctxMenuCategory.Show( treeArchive, new Point( e.X, e.Y ) );
				}
			}
		}

		/// <summary>
		/// Only categories can be renamed in place; label editing of notes is cancelled.
		/// </summary>
		private void treeArchive_BeforeLabelEdit(object sender, NodeLabelEditEventArgs e)
		{
			if ( e.Node is ArchivedNoteNode )
			{
				e.CancelEdit = true;
			}
		}

		/// <summary>
		/// Label is null when the edit was cancelled. The node's Text is not updated yet at this
		/// point, so the new name is taken from e.Label and stored with the category's current
		/// parent and expanded state.
		/// </summary>
		private void treeArchive_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
		{
			if ( (e.Node is CategoryNode) && 
				(e.Label != null) )
			{
				CategoryNode catNode = (CategoryNode) e.Node;
				deskNotes.UpdateCategory( catNode.ID, catNode.Parent, e.Label, catNode.IsExpanded );
				NeedSave();
				catNode.Edited = true;
				catNode.SetImage();
			}
		}

		/// <summary>
		/// Only the first change after a note is loaded marks the archive and the node as modified.
		/// Later changes are no-ops until currentNoteChanged is reset by a new selection or by
		/// UpdateChangedNote. The formatting buttons call this with null arguments to register
		/// their change. With a category or nothing selected there is no note to mark.
		/// </summary>
		private void Note_TextChanged(object sender, EventArgs e)
		{
			if ( !currentNoteChanged && treeArchive.SelectedNode is ArchivedNoteNode )
			{
				currentNoteChanged = true;
				NeedSave();
				ArchivedNoteNode anNote = (ArchivedNoteNode)treeArchive.SelectedNode;
				anNote.Edited = true;
			}
		}

		/// <summary>
		/// Menu save does the same as the toolbar save button.
		/// </summary>
		private void mnuSave_Click(object sender, System.EventArgs e)
		{
			this.btnSave_Click( null, null );
		}

		private void mnuExit_Click(object sender, System.EventArgs e)
		{
			deskNotes.Exit();
		}

		/// <summary>
		/// Stores the pending edit, writes the archive and, if it has been opened, the index, then
		/// clears all modified marks. After a SecurityException the user is asked: No returns with
		/// everything still marked as modified, and Yes continues to ArchiveSaved.
		/// </summary>
		private void btnSave_Click(object sender, System.EventArgs e)
		{
			try 
			{
				UpdateChangedNote();
				deskNotes.SaveArchive();
				if ( index != null )
				{
					index.Save();
				}
			}
			catch ( System.Security.SecurityException exc )
			{
				// The message contains the configured archive file path and the exception text.
				string mExc = string.Format(MainResource.GetString("ERROR_WRITE_DATA"),Settings.Default.ArchiveFile, exc.Message + "\n" );
				if ( DialogResult.No == MessageBox.Show( this, mExc, MainResource.GetString("APP_TITLE"), MessageBoxButtons.YesNo, MessageBoxIcon.Error ) )
				{
					return;
				}
			}

			ArchiveSaved();
		}

		private void txtNote_Leave(object sender, EventArgs e)
		{
			UpdateChangedNote();
		}

		private void ArchiveForm_Deactivate(object sender, EventArgs e)
		{
			UpdateChangedNote();
		}

		/// <summary>
		/// Runs while SelectedNode is still the note being left, so its edits are stored under the
		/// right node before AfterSelect loads the next one.
		/// </summary>
		private void treeArchive_BeforeSelect(object sender, TreeViewCancelEventArgs e)
		{
			UpdateChangedNote();
		}

		/// <summary>
		/// Both flags must be set. Edited alone can stay true after an earlier stored edit until
		/// the archive is saved, and currentNoteChanged guards against storing twice, for example
		/// on Leave and then BeforeSelect. The store stamps the modification time, copies the
		/// editor's RTF, updates the data under the parent category's ID and refreshes the index
		/// entry.
		/// </summary>
		private void UpdateChangedNote()
		{
			if ( treeArchive.SelectedNode is ArchivedNoteNode )
			{
				ArchivedNoteNode anNote = (ArchivedNoteNode)treeArchive.SelectedNode;
				if ( anNote.Edited && currentNoteChanged )
				{
					anNote.LastModificationTime = DateTime.Now;
					anNote.NoteText = txtNote.Rtf;
					deskNotes.UpdateArchivedNote( anNote,((CategoryNode)anNote.Parent).ID );
					index.Update( anNote.NoteText, anNote.ID );
					currentNoteChanged = false;
				}
			}
		}
		
		/// <summary>
		/// Saves the selected node's ID and type to the settings file. With no selection nothing is
		/// written.
		/// </summary>
		private void RememberSelectedNode(TreeNode selectedNode)
		{
			DeskNotesTreeNode selNode = (DeskNotesTreeNode)selectedNode;
			if ( selNode != null )
			{
                Settings.Default.SelectedNodeId = selNode.ID;
                Settings.Default.SelectedNodeType = selNode.Type;
				Settings.Default.Save();
			}
		}

		/// <summary>
		/// Adds a node under the category, archives the desktop note into the data, removes the
		/// note's desktop record and closes its window, in that order. It returns the new node.
		/// </summary>
		private ArchivedNoteNode DoArchiving( CategoryNode category, Note note )
		{
			ArchivedNoteNode anNote = new ArchivedNoteNode(note);
			category.Nodes.Add(anNote);
			deskNotes.ArchiveDeskNote( anNote, note );
			note.RemoveRecord();
			note.MyForm.Close();
			return anNote;
		}

		/// <summary>
		/// The target category is the selected category, the parent of the selected note, or the
		/// first root node when nothing is selected. The new node is marked edited, selected and
		/// added to the index when the index is open.
		/// </summary>
		internal bool Archive( Note note )
		{
			CategoryNode category;
			TreeNode actNode = treeArchive.SelectedNode;
			if ( actNode == null )
			{
				actNode = treeArchive.Nodes[0];
			}
			if ( actNode is ArchivedNoteNode )
			{
				category = (CategoryNode)actNode.Parent;
			}
			else
			{
				category = (CategoryNode)actNode;
			}

			ArchivedNoteNode anNote = DoArchiving( category, note );
			if ( anNote != null )
			{
				anNote.Edited = true;
				NeedSave();
				treeArchive.SelectedNode = anNote;
				if ( index != null )
				{
					index.Add( anNote.NoteText, anNote.ID );
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// The drop target is the node under the drop point, converted from screen coordinates,
		/// else the selected node, else the first root node; a note target means its parent
		/// category. Three payloads are handled: a desktop note is archived, a category is
		/// re-parented, and an archived note is moved. In each move the data is updated before the
		/// tree node is moved.
		/// </summary>
		private void treeArchive_DragDrop(object sender, DragEventArgs e)
		{
            ArchivedNoteNode anNote = null;
            CategoryNode category;
			TreeNode actNode = treeArchive.GetNodeAt( treeArchive.PointToClient( new Point(e.X, e.Y) ) );
			if ( actNode == null )
			{
				actNode = treeArchive.SelectedNode;
				if ( actNode == null )
				{
					actNode = treeArchive.Nodes[0];
				}
			}
			if ( actNode is ArchivedNoteNode )
			{
				category = (CategoryNode)actNode.Parent;
			}
			else
			{
				category = (CategoryNode)actNode;
			}

			if ( e.Data.GetDataPresent( new Note().GetType() ) )
			{
				Note note = (Note)e.Data.GetData( new Note().GetType() );
                anNote = DoArchiving( category, note );
				index.Add( anNote.NoteText, anNote.ID );
			}
			else if ( e.Data.GetDataPresent( new CategoryNode().GetType() ) )
			{
				CategoryNode catNode = (CategoryNode) e.Data.GetData( new CategoryNode().GetType() );
				deskNotes.UpdateCategory(
					catNode.ID,
					category,
					catNode.Text,
					catNode.IsExpanded );
				// The category is moved in the tree only after the data records its new parent; a
				// category move marks only the category as edited.
				catNode.Parent.Nodes.Remove( catNode );
				category.Nodes.Add( catNode );
				catNode.Edited = true;
				NeedSave();
			}
			else if ( e.Data.GetDataPresent( new ArchivedNoteNode().GetType() ) )
			{
				anNote = (ArchivedNoteNode)e.Data.GetData( new ArchivedNoteNode().GetType() );
				deskNotes.UpdateArchivedNote( anNote,category.ID );
				anNote.Parent.Nodes.Remove( anNote );
				category.Nodes.Add( anNote );
			}

			// Reached for archived and desktop notes only; the moved or new note is marked,
			// selected and loaded.
			if ( anNote != null )
			{
				anNote.Edited = true;
				NeedSave();
				treeArchive.SelectedNode = anNote;
                // workaround for bug: after drag drop it can happen
                // that some urls are not marked as urls anymore,
                // this code fixes the problem
                txtNote.DetectUrls = false;
                txtNote.DetectUrls = true;
			}
		}

		/// <summary>
		/// Shared by the tree, the search list and the search box. Entering from the search tab
		/// switches to the archive tab, so the drop lands on the tree. Plain text gets Copy; the
		/// node and note types this form drags get Move.
		/// </summary>
		private void treeArchive_DragEnter(object sender, DragEventArgs e)
		{
			if ( "tabSearch" == tabControl1.SelectedTab.Name )
			{
				tabControl1.SelectTab( 0 );
			}

			if ( e.Data.GetDataPresent( DataFormats.Text ) )
			{
				e.Effect = DragDropEffects.Copy;
			}
			else if ( ( e.Data.GetDataPresent( new Note().GetType() ) )
				||  	( e.Data.GetDataPresent( new ArchivedNoteNode().GetType() ) )
				||		( e.Data.GetDataPresent( new CategoryNode().GetType() ) ) )
			{
				e.Effect = DragDropEffects.Move;
			}
			else
			{
				e.Effect = DragDropEffects.None;
			}
		}

		/// <summary>
		/// While dragging text or a desktop note, a category under the pointer expands, so nested
		/// categories can be reached as drop targets.
		/// </summary>
		private void treeArchive_DragOver(object sender, DragEventArgs e)
		{
			if ( e.Data.GetDataPresent( DataFormats.Text ) ||
				e.Data.GetDataPresent( new Note().GetType() ) )
			{
				DeskNotesTreeNode node = (DeskNotesTreeNode)treeArchive.GetNodeAt( 
					treeArchive.PointToClient( new Point( e.X, e.Y ) ) );
				if ( node is CategoryNode )
				{
					node.Expand();
				}
			}
		}

		/// <summary>
		/// A press on empty space keeps the previous node, so a drag still has a node to carry.
		/// </summary>
		private void treeArchive_MouseDown(object sender, MouseEventArgs e)
		{
			TreeNode newSelected = treeArchive.GetNodeAt( e.X, e.Y );
			if ( newSelected != null )
			{
				selectedNode = newSelected;
			}
		}

		/// <summary>
		/// The pressed node is selected before the drag, and the node object itself is the drag
		/// payload that DragEnter and DragDrop match by type. The root category has no parent and
		/// cannot be dragged.
		/// </summary>
		private void treeArchive_ItemDrag(object sender, ItemDragEventArgs e)
		{
			treeArchive.SelectedNode = selectedNode;

			if ( selectedNode is ArchivedNoteNode )
			{
				this.DoDragDrop( (ArchivedNoteNode)selectedNode, DragDropEffects.Move );
			}
			else
			{
				if ( ((CategoryNode)selectedNode).Parent != null )
				{
					this.DoDragDrop( (CategoryNode)selectedNode, DragDropEffects.Move );
				}
			}
		}

		/// <summary>
		/// Rebuilds a desktop note from the archive. Only when it is shown and the archived copy is
		/// removed from the data are the index, the tree and the search list updated. Selection
		/// then moves to the parent category, which is marked edited.
		/// </summary>
		private void MenuMoveToDesktop(object sender, System.EventArgs e)
		{
			ArchivedNoteNode anNote = (ArchivedNoteNode)treeArchive.SelectedNode;

			Note newNote = deskNotes.GetNoteFromArchive( anNote.ID );
			if ( deskNotes.ShowArchivedNote( newNote ) )
			{
				if ( deskNotes.RemoveArchivedNote( anNote.ID ) )
				{
					index.Remove( anNote.ID );
					DeskNotesTreeNode parent = (DeskNotesTreeNode) anNote.Parent;
					parent.Edited = true;
					anNote.Remove();
					NeedSave();
					treeArchive.SelectedNode = parent;
                    RemoveFromSearchResults( anNote.ID );
				}
			}
		}

		/// <summary>
		/// Removes the note from the data first. Only on success is it removed from the index, the
		/// tree and the search list, with the parent category selected and marked edited.
		/// </summary>
		private void menuRemoveNote_Click(object sender, System.EventArgs e)
		{
			ArchivedNoteNode anNote = (ArchivedNoteNode)treeArchive.SelectedNode;

			if ( deskNotes.RemoveArchivedNote( anNote.ID ) )
			{
				index.Remove( anNote.ID );
				DeskNotesTreeNode parent = (DeskNotesTreeNode) anNote.Parent;
				parent.Edited = true;
				NeedSave();
				anNote.Remove();
				treeArchive.SelectedNode = parent;
                RemoveFromSearchResults( anNote.ID );
			}
		}

        /// <summary>
        /// The item's link to the tree node is cleared before the item leaves the list.
        /// </summary>
        private void RemoveFromSearchResults( long id )
        {
            SearchResultItem sItem = FindSearchResultItem( id );
            if ( sItem != null )
            {
                sItem.TreeNode = null;
                listSearch.Items.Remove( sItem );
            }
        }

		/// <summary>
		/// Linear scan that returns the first result with the ID. Plain items such as the no-result
		/// text are skipped because they are not SearchResultItem.
		/// </summary>
		private SearchResultItem FindSearchResultItem( long id )
		{
			if ( listSearch.Items.Count > 0 )
			{
				foreach ( ListViewItem item in listSearch.Items )
				{
					SearchResultItem sItem = item as SearchResultItem;
					if ( sItem != null && sItem.ID == id )
					{
						return sItem;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// The menu opens only on categories, so the selection is a category. The new child gets
		/// the default name from resources, is recorded in the data and enters label edit, where
		/// AfterLabelEdit stores the typed name.
		/// </summary>
		private void menuNewCategory_Click(object sender, System.EventArgs e)
		{
			CategoryNode catNode = (CategoryNode)treeArchive.SelectedNode;
			CategoryNode newCatNode = new CategoryNode( MainResource.GetString("DEFAULT_ARCHIVE_CATEGORY") );
			catNode.Nodes.Add( newCatNode );
			deskNotes.AddArchiveCategory( newCatNode );
			NeedSave();
			newCatNode.Edited = true;
			treeArchive.SelectedNode = newCatNode;
			newCatNode.BeginEdit();
		}

		/// <summary>
		/// After confirmation and a successful data removal, every note below the category at any
		/// depth leaves the index and the search list. The parent is selected before the node is
		/// removed. The menu item is disabled for the root, so Parent is set here.
		/// </summary>
		private void menuRemoveCategory_Click(object sender, System.EventArgs e)
		{
			CategoryNode catNode = (CategoryNode)treeArchive.SelectedNode;
			if ( DialogResult.Yes == MessageBox.Show( this, MainResource.GetString("CONFIRM_CATEGORY_REMOVE"), MainResource.GetString("APP_TITLE"), MessageBoxButtons.YesNo, MessageBoxIcon.Question ) )
			{
				if ( deskNotes.RemoveCategory( catNode.ID ) )
				{
					ArrayList children = new ArrayList( catNode.Nodes.Count );
					GetSubNodes( catNode, ref children );
					foreach ( ArchivedNoteNode anNote in children )
					{
						index.Remove( anNote.ID );
						RemoveFromSearchResults( anNote.ID );
					}
					CategoryNode parent = (CategoryNode) catNode.Parent;
					parent.Edited = true;
					treeArchive.SelectedNode = parent;
					catNode.Remove();
					NeedSave();
				}
			}
		}

		/// <summary>
		/// Shows a desktop copy of the note; the archive is left unchanged.
		/// </summary>
		private void menuCopyToDesktop_Click(object sender, System.EventArgs e)
		{
			ArchivedNoteNode anNote = (ArchivedNoteNode)treeArchive.SelectedNode;

			Note newNote = deskNotes.GetNoteFromArchive( anNote.ID );
            deskNotes.ShowArchivedNote( newNote );
		}

		private void insertTimeStripMenuItem_Click(object sender, System.EventArgs e)
		{
			// The timestamp is wrapped in newlines and replaces the selection; with no selection
			// it is inserted at the caret.
			StringBuilder timeStr = new StringBuilder(deskNotes.TimeStamp);
			timeStr.Insert(0, "\n");
			timeStr.Append( "\n" );

			txtNote.SelectedText = timeStr.ToString();
		}

		/// <summary>
		/// Opens the link text through the shell, so the system's associated program handles it.
		/// Any failure is shown as a warning with the exception message.
		/// </summary>
		private void txtNote_LinkClicked(object sender, LinkClickedEventArgs e)
		{
			try
			{
				Process myProcess = new Process();
				myProcess.StartInfo.UseShellExecute = true;
				myProcess.StartInfo.FileName = e.LinkText;
				myProcess.Start();
			}
			catch ( Exception exc )
			{
				MessageBox.Show( this, MainResource.GetString("CANNOT_OPEN_LINK") + exc.Message, MainResource.GetString("APP_TITLE"), MessageBoxButtons.OK , MessageBoxIcon.Warning );
			}
		}

		private void printStripMenuItem_Click(object sender, System.EventArgs e)
		{
			try
			{
				// With a category selected, the editor's Print has no note to print.
				ArchivedNoteNode anNote = treeArchive.SelectedNode as ArchivedNoteNode;
				if ( anNote != null )
				{
					deskNotes.PrintOneNote( anNote, null );
				}
			}
			catch ( InvalidPrinterException exc )
			{
				MessageBox.Show( this, String.Format( MainResource.GetString("PRINTER_NOT_AVAILABLE"), exc.Message ), MainResource.GetString("APP_TITLE"), MessageBoxButtons.OK, MessageBoxIcon.Error );
			}
		}

		/// <summary>
		/// Collects every note below the selected category at any depth, in tree order, and opens a
		/// non-modal preview of them.
		/// </summary>
		private void menuPrintPreview_Click(object sender, System.EventArgs e)
		{
			try
			{
				ArrayList children = new ArrayList( treeArchive.SelectedNode.Nodes.Count );
				GetSubNodes( treeArchive.SelectedNode, ref children );
				ArchivedNoteNode[] printableNotes = new ArchivedNoteNode[children.Count];
				children.CopyTo( printableNotes );
				CoolPrintPreviewDialog ppd = new CoolPrintPreviewDialog( deskNotes, printableNotes );
				ppd.Show();
			}
			catch ( InvalidPrinterException exc )
			{
				MessageBox.Show( this, String.Format( MainResource.GetString("PRINTER_NOT_AVAILABLE"), exc.Message ), MainResource.GetString("APP_TITLE"), MessageBoxButtons.OK, MessageBoxIcon.Error );
			}
		}

		/// <summary>
		/// Depth-first walk: notes are added in tree order, and any other child is descended into.
		/// For example, category A holding note 1, subcategory B with note 2, and note 3 yields 1,
		/// 2, 3.
		/// </summary>
		internal void GetSubNodes( TreeNode node, ref ArrayList children )
		{
			foreach ( TreeNode child in node.Nodes )
			{
				if ( child is ArchivedNoteNode )
				{
					children.Add( child );
				}
				else
				{
					GetSubNodes( child, ref children );
				}
			}
		}

		/// <summary>
		/// Prints the same set of notes that the preview collects.
		/// </summary>
		private void menuPrintCategory_Click(object sender, System.EventArgs e)
		{
			try
			{
				ArrayList children = new ArrayList( treeArchive.SelectedNode.Nodes.Count );
				GetSubNodes( treeArchive.SelectedNode, ref children );
				ArchivedNoteNode[] printableNotes = new ArchivedNoteNode[children.Count];
				children.CopyTo( printableNotes );
				deskNotes.PrintNotes( printableNotes, null );
			}
			catch ( InvalidPrinterException exc )
			{
				MessageBox.Show( this, String.Format( MainResource.GetString("PRINTER_NOT_AVAILABLE"), exc.Message ), MainResource.GetString("APP_TITLE"), MessageBoxButtons.OK, MessageBoxIcon.Error );
			}
		}


		/// <summary>
		/// CheckOnClick has already flipped the button before this runs, so when bullets turn on
		/// the numbered button is cleared. The format change then counts as an edit.
		/// </summary>
		private void btnBullet_Click(object sender, System.EventArgs e)
		{
			txtNote.SelectionBullet = !txtNote.SelectionBullet;
			if ( btnBullet.Checked == true )
			{
				btnNumbered.Checked = false;
			}
			Note_TextChanged( null, null );
		}

        /// <summary>
        /// Turns Arabic numbering on unless the selection is already numbered, in which case it is
        /// turned off. A nonzero result is treated as numbering now on.
        /// </summary>
        private void btnNumbered_Click(object sender, EventArgs e)
        {
            short listType = RtfFormats.GetListType( txtNote );
            short result = RtfFormats.NumberedBulletList( txtNote, !RtfFormats.SelectionNumbered( listType ), (short)WinImports.AdvRichTextBulletType.Arabic );
            if (result != 0)
            {
                btnBullet.Checked = false;
                btnNumbered.Checked = true;
            }
            else
            {
                btnNumbered.Checked = false;
            }
			Note_TextChanged( null, null );
        }

		/// <summary>
		/// SelectionFont is null when the selection mixes fonts, and then the style buttons keep
		/// their previous state.
		/// </summary>
		private void txtNote_SelectionChanged(object sender, System.EventArgs e)
		{
            CheckToolbarButtons(RtfFormats.GetListType(txtNote));

			if ( txtNote.SelectionFont != null )
			{
				btnBold.Checked = txtNote.SelectionFont.Bold;
				btnItalic.Checked = txtNote.SelectionFont.Italic;
				btnStrike.Checked = txtNote.SelectionFont.Strikeout;
				btnUnderline.Checked = txtNote.SelectionFont.Underline;
			}
		}

		/// <summary>
		/// Runs once after search highlighting. Each marked term's original RTF, captured by
		/// MarkSearchedText, is written back, with TextChanged detached so the restore is not
		/// counted as an edit. It needs the note's item to still be in the search list.
		/// </summary>
		private void txtNote_Enter(object sender, System.EventArgs e)
		{
			if ( searchMarksOn )
			{
				searchMarksOn = false;
				if  ( treeArchive.SelectedNode is ArchivedNoteNode )
				{
					ArchivedNoteNode anNote = (ArchivedNoteNode)treeArchive.SelectedNode;
					SearchResultItem sItem = FindSearchResultItem( anNote.ID );
					if ( sItem != null )
					{
						txtNote.TextChanged -= new EventHandler( Note_TextChanged );
						foreach ( SearchedText stem in sItem.SearchedText )
						{
							txtNote.Select( stem.selectionStart, stem.length );
							txtNote.SelectedRtf = stem.selectedRtf;
						}
						txtNote.SelectionLength = 0;
						txtNote.TextChanged += new EventHandler( Note_TextChanged );
					}
				}
			}
		}

        /// <summary>
        /// Only while the toolbar is visible. NoList clears both buttons, Normal checks bullets,
        /// and any other list type counts as numbered.
        /// </summary>
        private void CheckToolbarButtons(short listType)
        {
            if (toolStripRTF.Visible)
            {
                switch ((WinImports.AdvRichTextBulletType)listType)
                {
                    case WinImports.AdvRichTextBulletType.NoList:
                        btnBullet.Checked = false;
                        btnNumbered.Checked = false;
                        break;
                    case WinImports.AdvRichTextBulletType.Normal:
                        btnBullet.Checked = true;
                        btnNumbered.Checked = false;
                        break;
                    default:
                        btnBullet.Checked = false;
                        btnNumbered.Checked = true;
                        break;
                }
            }
        }

		/// <summary>
		/// XOR clears the bold bit because it is known to be set here; for example, Bold|Italic
		/// becomes Italic. Checked is set from the new font so the button is also right after
		/// Ctrl+B, which does not click it. A mixed selection has no SelectionFont and is left
		/// alone.
		/// </summary>
		private void btnBold_Click(object sender, System.EventArgs e)
		{
			Font currentFont = txtNote.SelectionFont;
			if ( currentFont == null )
			{
				return;
			}
			Font newFont;
			if ( currentFont.Bold )
			{
				newFont = new Font( currentFont, currentFont.Style ^ FontStyle.Bold );
			}
			else
			{
				newFont = new Font( currentFont, currentFont.Style | FontStyle.Bold );
			}
				
			txtNote.SelectionFont = newFont;
			btnBold.Checked = newFont.Bold;
			Note_TextChanged( null, null );
		}

		/// <summary>
		/// Same toggle as bold, for italic.
		/// </summary>
		private void btnItalic_Click(object sender, System.EventArgs e)
		{
			Font currentFont = txtNote.SelectionFont;
			if ( currentFont == null )
			{
				return;
			}
			Font newFont;
			if ( currentFont.Italic )
			{
				newFont = new Font( currentFont, currentFont.Style ^ FontStyle.Italic );
			}
			else
			{
				newFont = new Font( currentFont, currentFont.Style | FontStyle.Italic );
			}
			
			txtNote.SelectionFont = newFont;
			btnItalic.Checked = newFont.Italic;
			Note_TextChanged( null, null );
		}

		/// <summary>
		/// Same toggle for strikeout. The button's check state is left to CheckOnClick.
		/// </summary>
		private void btnStrike_Click(object sender, System.EventArgs e)
		{
			Font currentFont = txtNote.SelectionFont;
			if ( currentFont == null )
			{
				return;
			}
			Font newFont;
			
			if ( currentFont.Strikeout )
			{
				newFont = new Font( currentFont, currentFont.Style ^ FontStyle.Strikeout );
			}
			else
			{
				newFont = new Font( currentFont, currentFont.Style | FontStyle.Strikeout );
			}
			
			txtNote.SelectionFont = newFont;
			Note_TextChanged( null, null );
		}

		/// <summary>
		/// The underline button has no CheckOnClick, so its state is set from the new font.
		/// </summary>
		private void btnUnderline_Click(object sender, System.EventArgs e)
		{
			Font currentFont = txtNote.SelectionFont;
			if ( currentFont == null )
			{
				return;
			}
			Font newFont;

			if ( currentFont.Underline ) 
			{
				newFont = new Font( currentFont, currentFont.Style ^ FontStyle.Underline );
			}
			else
			{
				newFont = new Font( currentFont, currentFont.Style | FontStyle.Underline );
			}
			
			txtNote.SelectionFont = newFont;
			btnUnderline.Checked = newFont.Underline;
			Note_TextChanged( null, null );
		}

		/// <summary>
		/// SelectionIndent is in pixels, so each step moves the indent 5 pixels.
		/// </summary>
		private void btnIndentRight_Click(object sender, System.EventArgs e)
		{
			txtNote.SelectionIndent += 5;
			Note_TextChanged( null, null );
		}

		private void btnIndentLeft_Click(object sender, System.EventArgs e)
		{
			// The indent never goes below zero: 12 becomes 7 and then 2, and 2 stays as it is.
			if ( txtNote.SelectionIndent >= 5 )
			{
				txtNote.SelectionIndent -= 5; 
				Note_TextChanged( null, null );
			}
		}

		/// <summary>
		/// The dialog starts with the selection's font and colour; only OK applies them and counts
		/// as an edit.
		/// </summary>
		private void btnFont_Click(object sender, System.EventArgs e)
		{
			this.fontDialog.Font = this.txtNote.SelectionFont;
			this.fontDialog.Color = this.txtNote.SelectionColor;
			if ( DialogResult.OK == this.fontDialog.ShowDialog() )
			{
				this.txtNote.SelectionFont = this.fontDialog.Font;
				this.txtNote.SelectionColor = this.fontDialog.Color;
				Note_TextChanged( null, null );
			}
		}

		/// <summary>
		/// The dialog starts with the editor's background colour. The change counts as an edit only
		/// when text is selected; otherwise it affects only text typed next.
		/// </summary>
		private void btnSelectionBackColor_Click(object sender, System.EventArgs e)
		{
			this.colorDialog.Color = this.txtNote.BackColor;
			if ( DialogResult.OK == this.colorDialog.ShowDialog() )
			{
                this.txtNote.SelectionBackColor = this.colorDialog.Color;
                if ( this.txtNote.SelectionLength > 0 )
                {
                    Note_TextChanged( null, null );
                }
            }
		}

		/// <summary>
		/// Colours the whole editor and stores the colour on the note node, so AfterSelect restores
		/// it the next time the note is loaded.
		/// </summary>
		private void btnNoteBackColor_Click(object sender, System.EventArgs e)
		{
			this.colorDialog.Color = this.txtNote.BackColor;
			if ( DialogResult.OK == this.colorDialog.ShowDialog() )
			{
				this.txtNote.BackColor = this.colorDialog.Color;
				ArchivedNoteNode anNote = this.treeArchive.SelectedNode as ArchivedNoteNode;
				if ( anNote != null )
				{
					anNote.PanelBackColor = this.colorDialog.Color;
				}
				Note_TextChanged( null, null );
			}
		}

		/// <summary>
		/// CheckOnClick flips Checked before Click, so Checked already holds the wanted visibility.
		/// </summary>
		private void toolbarStripMenuItem_Click(object sender, EventArgs e)
		{
			if ( toolbarStripMenuItem.Checked == true )
			{
                toolStripRTF.Show();
			}
			else
			{
                toolStripRTF.Hide();
			}
		}

		private void statusbarStripMenuItem_Click(object sender, EventArgs e)
		{
            if (statusbarStripMenuItem.Checked == true)
            {
                statusStrip1.Show();
            }
            else
            {
                statusStrip1.Hide();
            }
		}

        /// <summary>
        /// Syncs both checkmarks with the actual visibility before the menu opens.
        /// </summary>
        private void ctxMenuArchNote_Opening(object sender, CancelEventArgs e)
        {
            statusbarStripMenuItem.Checked = statusStrip1.Visible;
            toolbarStripMenuItem.Checked = toolStripRTF.Visible;
        }

        /// <summary>
        /// With text selected, a box of the system drag size is centred on the press point. For a
        /// 4x4 drag size pressed at (100, 50), the box starts at (98, 48).
        /// </summary>
        private void txtNote_MouseDown(object sender, MouseEventArgs e)
        {
            if ( this.txtNote.SelectionLength > 0 )
            {
                Size dragSize = SystemInformation.DragSize;
                dragBoxFromMouseDown = new Rectangle( new Point( e.X - (dragSize.Width / 2), e.Y - (dragSize.Height / 2) ), dragSize );
            }
        }

        private void txtNote_MouseUp(object sender, MouseEventArgs e)
        {
            dragBoxFromMouseDown = Rectangle.Empty;
        }

        private Rectangle dragBoxFromMouseDown = Rectangle.Empty;
        /// <summary>
        /// Leaving the press box with the left button held starts a copy drag of the selection as
        /// RTF. The box is cleared so one press starts at most one drag.
        /// </summary>
        private void txtNote_MouseMove(object sender, MouseEventArgs e)
        {
            if ( (e.Button == MouseButtons.Left) && 
                    (dragBoxFromMouseDown != Rectangle.Empty) &&
                    !dragBoxFromMouseDown.Contains( e.X, e.Y ) )
            {
                DataObject data = new DataObject( DataFormats.Rtf, this.txtNote.SelectedRtf );
                this.txtNote.DoDragDrop( data, DragDropEffects.Copy );
                dragBoxFromMouseDown = Rectangle.Empty;
            }
        }

		private void txtNote_DragDrop(object sender, DragEventArgs e)
		{
            // RTF is checked first, so formatted drops replace the selection and keep their
            // formatting.
            if ( e.Data.GetDataPresent( DataFormats.Rtf ) )
            {
                this.txtNote.SelectedRtf = e.Data.GetData( DataFormats.Rtf ).ToString();
            }
            else if ( e.Data.GetDataPresent( DataFormats.Text ) )
			{
				// The text goes in at the caret, before any selection, and the note keeps its
				// formatting.
				this.txtNote.SelectionLength = 0;
				this.txtNote.SelectedText = e.Data.GetData( DataFormats.Text ).ToString();
			}
		}

		/// <summary>
		/// Accepts only text or RTF, as copies.
		/// </summary>
		private void txtNote_DragEnter(object sender, DragEventArgs e)
		{
            if ( (e.Data.GetDataPresent( DataFormats.Text )) || (e.Data.GetDataPresent( DataFormats.Rtf )) )
            {
                e.Effect = DragDropEffects.Copy;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
		}

		/// <summary>
		/// Ctrl+Shift+F opens the font dialog, Ctrl+Shift+B toggles bullets and Ctrl+Shift+L
		/// switches to the next list type. Ctrl alone covers bold, italic, underline, save,
		/// indents, new note and 2-point size steps. Ctrl+T and Ctrl+Separator fall into an empty
		/// case.
		/// </summary>
		private void txtNote_KeyDown(object sender, KeyEventArgs e)
		{
			if ( e.Control && e.Shift )
			{
				switch ( e.KeyCode )
				{
					case Keys.F:
						this.btnFont_Click( null, null );
						break;
					case Keys.B:
						this.btnBullet_Click( sender, null );
						break;

                    case Keys.L:
                        {
                            // RtfFormats derives the next list type from the current one; the
                            // buttons are then set from that type.
                            short newListType = RtfFormats.GetListTypeAfterMessage( RtfFormats.GetListType( this.txtNote ) );
                            RtfFormats.NumberedBulletList( this.txtNote, true, newListType );
                            CheckToolbarButtons( newListType );
						    e.SuppressKeyPress = true;
						    break;
                        }
				}
			}
			else if ( e.Control )
			{
				switch ( e.KeyCode )
				{
					case Keys.T:
					case Keys.Separator:
						break;
					case Keys.B:
						this.btnBold_Click( sender, null );
						break;
					case Keys.I:
						btnItalic_Click( sender, null );
						e.SuppressKeyPress = true;
						break;
					case Keys.U:
						this.btnUnderline_Click( sender, null );
						break;
					case Keys.S:
						this.btnSave_Click( sender, null );
						break;
					case Keys.Oemcomma:
						this.btnIndentLeft_Click( sender, null );
						break;
					case Keys.OemPeriod:
						this.btnIndentRight_Click( sender, null );
						break;
					case Keys.N:
						CreateNewNote();
						break;
					case Keys.Oemplus:
					case Keys.Add:
						e.SuppressKeyPress = true;
						Font oldFont = txtNote.SelectionFont;
						if ( oldFont == null )
						{
							break;
						}
						// The size changes in 2-point steps, for example 10 to 12. Name and style
						// are kept. A mixed selection, with no SelectionFont, is left as it is.
						float newSize = oldFont.SizeInPoints + 2.0f;
						Font newFont = new Font(oldFont.Name, newSize, oldFont.Style);
						txtNote.SelectionFont = newFont;
						Note_TextChanged( null, null );
						break;
					case Keys.OemMinus:
					case Keys.Subtract:
						e.SuppressKeyPress = true;
						Font oldFont2 = txtNote.SelectionFont;
						// A step that would leave no size at all is not taken.
						if ( oldFont2 == null || oldFont2.SizeInPoints <= 2.0f )
						{
							break;
						}
						// For example, 10 points becomes 8, and 3 points becomes 1.
						float newSize2 = oldFont2.SizeInPoints - 2.0f;
						Font newFont2 = new Font(oldFont2.Name, newSize2, oldFont2.Style);
						txtNote.SelectionFont = newFont2;
						Note_TextChanged( null, null );
						break;
					default:
						break;
				}
			}
		}

		/// <summary>
		/// Creates a desktop note with the default text at the default position, activates its
		/// window and gives it a resizable border.
		/// </summary>
		private void CreateNewNote()
		{
			Note newNote = deskNotes.CreateNewNote( MainResource.GetString("FIRST_NOTE"), Note.DefaultPosition );
			newNote.MyForm.Activate();
			newNote.MyForm.SetResizableBorder();
		}

		/// <summary>
		/// While indexing reports progress, the status bar swaps the archive and modification
		/// labels for the indexing label and bar. The reported percentage becomes the bar value
		/// directly.
		/// </summary>
		private void index_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			lblIndexing.Visible = true;
			indexProgress.Visible = true;

			lblArch.Visible = false;
			lblArchivedTime.Visible = false;
			lblMod.Visible = false;
			lblModificationTime.Visible = false;
			indexProgress.Value = e.ProgressPercentage;
		}

		/// <summary>
		/// Restores the normal cursor and status labels once indexing ends.
		/// </summary>
		private void index_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
		{
			this.Cursor = Cursors.Default;

			lblIndexing.Visible = false;
			indexProgress.Visible = false;

			lblArch.Visible = true;
			lblArchivedTime.Visible = true;
			lblMod.Visible = true;
			lblModificationTime.Visible = true;
		}

		/// <summary>
		/// Queries the index with the search box text; the index also fills searchedTexts with the
		/// matched terms, and every result item shares that one list. Selecting the first item
		/// loads its note through ItemSelectionChanged. No hits, or an IndexOutOfRangeException,
		/// leaves a plain text item that the selection handler ignores.
		/// </summary>
		internal void Search()
		{
			listSearch.Items.Clear();
			List<SearchedText> searchedTexts = new List<SearchedText>();

			SearchableArchiveDB.NotesRow [] results;
			try
			{
				results = index.Search( txtSearch.Text, ref searchedTexts );
				if ( 0 < results.Length )
				{
					SearchResultItem resultItem = null;
					foreach ( SearchableArchiveDB.NotesRow aRow in results )
					{
						resultItem = new SearchResultItem( aRow.text, aRow.ID, searchedTexts );
						resultItem.SubItems[1].Text = deskNotes.GetCategoryNameFromNoteID( aRow.ID );
						listSearch.Items.Add( resultItem );
					}

					listSearch.Focus();
					listSearch.Items[0].Selected = true;
				}
				else
				{
					listSearch.Items.Add(MainResource.GetString("NoSearchResultFound"));
				}
			}
			catch ( IndexOutOfRangeException exc )
			{
				listSearch.Items.Add( MainResource.GetString("NoSearchResultFound") );
				Logger.WriteLine("Exception: '{0}'. " + exc.StackTrace, exc.Message );
			}
		}

		private void picSearch_Click(object sender, System.EventArgs e)
		{
			Search();
		}

		private void txtSearch_KeyDown(object sender, KeyEventArgs e)
		{
			// Enter runs the search and is suppressed, so the text box does not handle it.
			if ( Keys.Return == e.KeyCode )
			{
				Search();
				e.SuppressKeyPress = true;
			}
			else if ( e.Control && e.KeyCode == Keys.N )
			{
				CreateNewNote();
				e.SuppressKeyPress = true;
			}
		}

		private void listSearch_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
		{
			// The event also fires on deselection, so only newly selected result items are
			// handled. The tree node is looked up once and cached on the item; a null result, such
			// as a removed note, changes nothing.
			if ( e.IsSelected && e.Item is SearchResultItem )
			{
				this.Cursor = Cursors.WaitCursor;
				SearchResultItem sItem = (SearchResultItem)e.Item;
				ArchivedNoteNode anNote = sItem.TreeNode;
				if ( anNote == null )
				{
					anNote = LookUpArchivedNode( treeArchive.Nodes, sItem.ID );
					sItem.TreeNode = anNote;
				}
				if ( anNote != null )
				{
					searchListUsed = true;
					treeArchive.SelectedNode = anNote;
					MarkSearchedText( sItem );
					searchListUsed = false;
				}

				this.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Both handlers are detached so highlighting counts neither as an edit nor as a selection
		/// change; finally attaches them again even after an error. For each term, only the first
		/// occurrence is recorded with its position, length and original RTF, then painted white on
		/// light blue. The caret ends at the start.
		/// </summary>
		private void MarkSearchedText( SearchResultItem result )
		{
			txtNote.TextChanged -= new EventHandler( Note_TextChanged );
			txtNote.SelectionChanged -= new EventHandler( txtNote_SelectionChanged );
			try
			{
				int selIndex;
				foreach ( SearchedText stem in result.SearchedText )
				{
					selIndex = txtNote.Find( stem.searchTerm, RichTextBoxFinds.NoHighlight );
					if ( selIndex != -1 )
					{
						txtNote.Select( selIndex, stem.searchTerm.Length );
						stem.Selection( selIndex, stem.searchTerm.Length, txtNote.SelectedRtf );
						txtNote.SelectionBackColor = Color.LightBlue;
						txtNote.SelectionColor = Color.White;
						searchMarksOn = true;
					}
				}
				txtNote.SelectionStart = 0;
				txtNote.SelectionLength = 0;
			}
			catch ( Exception exc )
			{
				Logger.WriteLine( exc.Message + "\\n" + exc.StackTrace );
			}
			finally
			{
				txtNote.TextChanged += new EventHandler( Note_TextChanged );
				txtNote.SelectionChanged += new EventHandler( txtNote_SelectionChanged );
			}
		}


		/// <summary>
		/// Depth-first search through categories; any non-category node is taken as an archived
		/// note. It returns the first node with the ID, or null.
		/// </summary>
		private ArchivedNoteNode LookUpArchivedNode( TreeNodeCollection nodes, long id )
		{
			ArchivedNoteNode rNode = null;
			foreach ( TreeNode tNode in nodes )
			{
				if ( tNode is CategoryNode )
				{
					rNode = LookUpArchivedNode( tNode.Nodes, id );
					if ( rNode != null )
					{
						return rNode;
					}
				}
				else
				{
					ArchivedNoteNode anNote = (ArchivedNoteNode)tNode;
					if ( id == anNote.ID )
					{
						return anNote;
					}
				}
			}
			return null;
		}

		private void tabControl1_Selected(object sender, TabControlEventArgs e)
		{
			// Returning to the archive tab focuses the tree and scrolls the selected node into
			// view.
			if ( e.TabPageIndex == 0 )
			{
				treeArchive.Select();
				if ( treeArchive.SelectedNode != null && treeArchive.SelectedNode.IsVisible == false )
				{
					treeArchive.SelectedNode.EnsureVisible();
				}
			}
		}

		/// <summary>
		/// Ctrl+N creates a new desktop note from the form, the tree or the search list.
		/// </summary>
		private void ArchiveForm_KeyDown(object sender, KeyEventArgs e)
		{
			if ( e.Control )
			{
				switch ( e.KeyCode )
				{
					case Keys.N:
						CreateNewNote();
						e.SuppressKeyPress = true;
						break;
				}
			}
		}
		#endregion "Event Handling"
	}
}
