/*
 * Shows one Note as a desktop sticky-note window: the text lives in a RichTextBox, and the note's
 * colors, font, position, opacity and top-most flag are applied on load. Edits are written back to
 * the note when the window is deactivated, saved, archived or exited. Win32 style calls strip the
 * caption and resizable frame while the note is idle and add the frame back on activation or
 * click; BorderSize keeps the client area on note.Position as the frame comes and goes. A one-shot
 * timer drives reminders, which go to a notification window and a reminders list. NoteData must be
 * set before the form loads, because Load and nearly every handler read the note.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Timers;
using System.Resources;
using DeskNotes.Utils;
using DeskNotes.Resources;

namespace DeskNotes {
   /// <summary>
   /// The public Show and the new Activate below hide the Form members rather than override them,
   /// so a call made through a Form-typed reference reaches the base versions and skips the logic
   /// in this class.
   /// </summary>
   public class NoteForm : System.Windows.Forms.Form {
      /// <summary>
      /// Image 0 is the picture that SetAlarmToolbar puts on the reminder control while an alarm is
      /// still pending.
      /// </summary>
      internal ImageList imageList1;
      /// <summary>
      /// Only the NoteForm(bool) constructor creates this delegate, pointing at Alarmed. A form
      /// built with the parameterless constructor leaves it null, and timer1_Elapsed invokes it.
      /// </summary>
      internal NoteForm.ElapsedInvoke invocation;
      private System.ComponentModel.IContainer components;
      private Note note;
      private System.Windows.Forms.FontDialog fontDialog;
      private System.Windows.Forms.ToolTip toolTip;
      private Point cPos;
      /// <summary>
      /// The grab point in client coordinates, taken at mouse-down. Move code subtracts it so the
      /// note keeps the same offset under the pointer while it travels.
      /// </summary>
      private int mouseX, mouseY;
      /// <summary>
      /// A DragSize box centred on a mouse-down inside the selection. Leaving it with the left
      /// button held starts a text drag. Rectangle.Empty means no text drag is pending.
      /// </summary>
      private System.Drawing.Rectangle dragBoxFromMouseDown = Rectangle.Empty;
      private bool archiving = false;
      /// <summary>
      /// Becomes true once the archive drag has begun, so MouseMove calls DoDragDrop only once per
      /// drag. DragDropDone clears it.
      /// </summary>
      private bool dragging = false;
      /// <summary>
      /// The threshold box for an archive drag, centred on the mouse-down point. Empty means no
      /// archive drag is armed.
      /// </summary>
      private Rectangle dragRect = Rectangle.Empty;
      /// <summary>
      /// Captured in Shown and restored when a Ctrl move or the Move menu mode ends.
      /// </summary>
      private Cursor beforeMoveCursor;
      private Cursor beforeMoveNoteCursor;
      /// <summary>
      /// The tooltip put back when archive mode ends. It is taken from the designer in the
      /// constructor and replaced by SetToolTipText once a modification time exists.
      /// </summary>
      private string normalToolTip;
      /// <summary>
      /// Follows the Ctrl key on every key event, and menuMove_Click also sets it. A left
      /// mouse-down while it is true starts a window move.
      /// </summary>
      private bool ControlDown = false;
      /// <summary>
      /// Set when the pointer actually moved during a move operation, so mouse-up stores the new
      /// position only after real motion.
      /// </summary>
      private bool WasMoved = false;
      private bool MoveOperation = false;
      /// <summary>
      /// Dirty flag for the text. UpdateText copies the RTF into the note only while it is true and
      /// then clears it.
      /// </summary>
      internal bool textChanged = false;
      /// <summary>
      /// Indent step in pixels for the indent buttons and Ctrl+comma/period.
      /// </summary>
      private static int INDENT = 10;
      /// <summary>
      /// Deactivate runs DeactivateForm only while this is true. menuArchive_Click clears it while
      /// the archive window takes focus, and every Deactivate sets it back to true.
      /// </summary>
      internal bool sendBack = true;
      internal ColoredTrayIcon coloredIcon = new ColoredTrayIcon();
      /// <summary>
      /// Set by every Resize after Shown. DeactivateForm copies the border-free bounds into the
      /// note only when this and ReadyForMouse are both true.
      /// </summary>
      private bool FormResized = false;
      /// <summary>
      /// Becomes true only at the end of a SetResizableBorder call that actually added the frame.
      /// This class never sets it back to false.
      /// </summary>
      private bool ReadyForMouse = false;
      /// <summary>
      /// The row this note occupies in the reminders window. Non-null means it is listed, which
      /// keeps Reminded from adding it twice.
      /// </summary>
      private ListViewItem remindersItem;
      private System.Windows.Forms.ColorDialog colorDialog;
      internal int mustSetProperSizeAfterActivating = 0;
      /// <summary>
      /// One-shot System.Timers.Timer whose SynchronizingObject is this form. SetTimer arms it and
      /// Alarmed or ResetAlarm disables it.
      /// </summary>
      internal System.Timers.Timer timer1;
      
      /// <summary>
      /// Width of the window frame on one side, in pixels. It is measured in Load and used to grow
      /// or shrink the window around the client area.
      /// </summary>
      private int borderSize = 0;
      /// <summary>
      /// Set on a newly created note when the creating note gave up TopMost. DeactivateForm then
      /// calls ConfirmTopMost once and clears it.
      /// </summary>
      internal bool topMostViolated = false;
      /// <summary>
      /// The caption strip shown after the pointer rests near the top. It is created lazily by
      /// TimeToShowCaptionBar.
      /// </summary>
      private CaptionBar cBar;
      internal System.Windows.Forms.ToolStrip toolStripRTF;
      private System.Windows.Forms.ToolStripButton btnBold;
      private System.Windows.Forms.ToolStripButton btnItalic;
      private System.Windows.Forms.ToolStripButton btnBullet;
      private System.Windows.Forms.ToolStripButton btnStrike;
      private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
      private System.Windows.Forms.ToolStripButton btnIndentRight;
      private System.Windows.Forms.ToolStripButton btnIndentLeft;
      private System.Windows.Forms.ToolStripContainer toolStripContainer1;
      private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
      internal System.Windows.Forms.RichTextBox txtNote;
      private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
      private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
      private System.Windows.Forms.ToolStripButton btnFont;
      private System.Windows.Forms.ToolStripButton btnBackColor;
      private System.Windows.Forms.ToolStripButton btnUnderline;
      private System.Windows.Forms.ContextMenuStrip mainMenu;
      private System.Windows.Forms.ToolStripMenuItem alwaysOnTopStripMenuItem;
      private System.Windows.Forms.ToolStripMenuItem hideStripMenuItem;
      private System.Windows.Forms.ToolStripMenuItem newStripMenuItem;
      private System.Windows.Forms.ToolStripMenuItem saveStripMenuItem;
      private System.Windows.Forms.ToolStripMenuItem archiveStripMenuItem;
      private System.Windows.Forms.ToolStripMenuItem removeStripMenuItem;
      private System.Windows.Forms.ToolStripMenuItem emailStripMenuItem;
      private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
      private System.Windows.Forms.ToolStripMenuItem copyToOutlookStripMenuItem;
      private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
      private System.Windows.Forms.ToolStripMenuItem reminderStripMenuItem;
      private System.Windows.Forms.ToolStripMenuItem removeReminderStripMenuItem;
      private System.Windows.Forms.ToolStripMenuItem insertTimestampStripMenuItem;
      private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
      private System.Windows.Forms.ToolStripMenuItem formattingStripMenuItem;
      private System.Windows.Forms.ToolStripMenuItem opacityStripMenuItem;
      private System.Windows.Forms.ToolStripMenuItem printStripMenuItem;
      private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
      private System.Windows.Forms.ToolStripMenuItem exitStripMenuItem;
      internal NoteForm myCopy;
      private System.Windows.Forms.ToolStripButton btnNotebackColor;
      private System.Windows.Forms.ToolStripMenuItem menuMove;
      private System.Windows.Forms.HelpProvider helpProvider1;
      private System.Windows.Forms.ToolStripMenuItem mnuSwitchable;
      private Panel panel;
      private ReminderControl reminder;
      private System.Windows.Forms.ToolStripButton btnNumbered;

      /// <summary>
      /// The setter ignores 0, so a measurement taken while the window has no frame keeps the last
      /// known width. Example: Width 216 and ClientSize.Width 200 give (216-200)/2 = 8.
      /// </summary>
      internal int BorderSize {
         set {
            if (value != 0)
               borderSize = value;
         }
         get {
            return borderSize;
         }
      }
      /// <summary>
      /// Setting the note links it back to this form through MyForm, arms the alarm timer and lays
      /// out the alarm strip. Controls already exist after the constructor, so this may be set any
      /// time before the form is shown.
      /// </summary>
      public Note NoteData {
         set {
            note = value;
            note.MyForm = this;
            SetTimer();
            SetAlarmToolbar();
         }
         get { return note; }
      }

      public NoteForm() {
         InitializeComponent();
      }

      /// <summary>
      /// A switchable note gets a normal sizable border and a taskbar button. Otherwise the
      /// designer's SizableToolWindow border stays and no taskbar button is shown. The designer
      /// tooltip is saved before SetToolTipText can replace it.
      /// </summary>
      internal NoteForm(bool switchable)
         : this() {
         if (switchable) {
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
         }

         this.ShowInTaskbar = switchable;

         normalToolTip = toolTip.GetToolTip(txtNote);

         invocation = new ElapsedInvoke(Alarmed);
      }

      #region Windows Form Designer generated code

      /// <summary>
      /// The settings object outlives every note form and holds a delegate to this one.
      /// Unsubscribing stops a disposed form from receiving DynamicCaption changes and from being
      /// kept alive by that reference.
      /// </summary>
      protected override void Dispose(bool disposing) {
         if (disposing) {
            Properties.Settings.Default.DynamicCaptionPropChangedEvent -= DynamicCaptionPropChanged;
            if (components != null) {
               components.Dispose();
            }
         }
         base.Dispose(disposing);
      }

      /// <summary>
      /// Required method for Designer support - do not modify
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent() {
         this.components = new System.ComponentModel.Container();
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NoteForm));
         this.toolStripContainer1 = new System.Windows.Forms.ToolStripContainer();
         this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
         this.txtNote = new System.Windows.Forms.RichTextBox();
         this.mainMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
         this.alwaysOnTopStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         this.hideStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         this.mnuSwitchable = new System.Windows.Forms.ToolStripMenuItem();
         this.menuMove = new System.Windows.Forms.ToolStripMenuItem();
         this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
         this.newStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         this.saveStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         this.archiveStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         this.removeStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         this.emailStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         this.copyToOutlookStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
         this.reminderStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         this.removeReminderStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         this.insertTimestampStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
         this.formattingStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         this.opacityStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         this.printStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
         this.exitStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         this.panel = new System.Windows.Forms.Panel();
         this.reminder = new ReminderControl();
         this.toolStripRTF = new System.Windows.Forms.ToolStrip();
         this.btnBullet = new System.Windows.Forms.ToolStripButton();
         this.btnNumbered = new System.Windows.Forms.ToolStripButton();
         this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
         this.btnBold = new System.Windows.Forms.ToolStripButton();
         this.btnItalic = new System.Windows.Forms.ToolStripButton();
         this.btnStrike = new System.Windows.Forms.ToolStripButton();
         this.btnUnderline = new System.Windows.Forms.ToolStripButton();
         this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
         this.btnIndentRight = new System.Windows.Forms.ToolStripButton();
         this.btnIndentLeft = new System.Windows.Forms.ToolStripButton();
         this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
         this.btnFont = new System.Windows.Forms.ToolStripButton();
         this.btnBackColor = new System.Windows.Forms.ToolStripButton();
         this.btnNotebackColor = new System.Windows.Forms.ToolStripButton();
         this.fontDialog = new System.Windows.Forms.FontDialog();
         this.toolTip = new System.Windows.Forms.ToolTip(this.components);
         this.colorDialog = new System.Windows.Forms.ColorDialog();
         this.timer1 = new System.Timers.Timer();
         this.helpProvider1 = new System.Windows.Forms.HelpProvider();
         this.imageList1 = new System.Windows.Forms.ImageList(this.components);
         this.timerCaptionBar = new System.Windows.Forms.Timer(this.components);
         this.toolStripContainer1.ContentPanel.SuspendLayout();
         this.toolStripContainer1.TopToolStripPanel.SuspendLayout();
         this.toolStripContainer1.SuspendLayout();
         this.tableLayoutPanel.SuspendLayout();
         this.mainMenu.SuspendLayout();
         this.panel.SuspendLayout();
         this.toolStripRTF.SuspendLayout();
         ((System.ComponentModel.ISupportInitialize)(this.timer1)).BeginInit();
         this.SuspendLayout();
         // 
         // toolStripContainer1
         // 
         this.helpProvider1.SetShowHelp(this.toolStripContainer1.BottomToolStripPanel, ((bool)(resources.GetObject("toolStripContainer1.BottomToolStripPanel.ShowHelp"))));
         resources.ApplyResources(this.toolStripContainer1.ContentPanel, "toolStripContainer1.ContentPanel");
         this.toolStripContainer1.ContentPanel.Controls.Add(this.tableLayoutPanel);
         this.helpProvider1.SetShowHelp(this.toolStripContainer1.ContentPanel, ((bool)(resources.GetObject("toolStripContainer1.ContentPanel.ShowHelp"))));
         resources.ApplyResources(this.toolStripContainer1, "toolStripContainer1");
         this.helpProvider1.SetShowHelp(this.toolStripContainer1.LeftToolStripPanel, ((bool)(resources.GetObject("toolStripContainer1.LeftToolStripPanel.ShowHelp"))));
         this.toolStripContainer1.Name = "toolStripContainer1";
         this.helpProvider1.SetShowHelp(this.toolStripContainer1.RightToolStripPanel, ((bool)(resources.GetObject("toolStripContainer1.RightToolStripPanel.ShowHelp"))));
         this.helpProvider1.SetShowHelp(this.toolStripContainer1, ((bool)(resources.GetObject("toolStripContainer1.ShowHelp"))));
         // 
         // toolStripContainer1.TopToolStripPanel
         // 
         this.toolStripContainer1.TopToolStripPanel.Controls.Add(this.toolStripRTF);
         this.helpProvider1.SetShowHelp(this.toolStripContainer1.TopToolStripPanel, ((bool)(resources.GetObject("toolStripContainer1.TopToolStripPanel.ShowHelp"))));
         // 
         // tableLayoutPanel
         // 
         resources.ApplyResources(this.tableLayoutPanel, "tableLayoutPanel");
         this.tableLayoutPanel.Controls.Add(this.txtNote, 0, 1);
         this.tableLayoutPanel.Controls.Add(this.panel, 0, 0);
         this.tableLayoutPanel.Name = "tableLayoutPanel";
         this.helpProvider1.SetShowHelp(this.tableLayoutPanel, ((bool)(resources.GetObject("tableLayoutPanel.ShowHelp"))));
         // 
         // txtNote
         // 
         this.txtNote.AcceptsTab = true;
         this.txtNote.BackColor = System.Drawing.Color.Yellow;
         this.txtNote.BorderStyle = System.Windows.Forms.BorderStyle.None;
         resources.ApplyResources(this.txtNote, "txtNote");
         this.txtNote.ContextMenuStrip = this.mainMenu;
         this.helpProvider1.SetHelpKeyword(this.txtNote, resources.GetString("txtNote.HelpKeyword"));
         this.helpProvider1.SetHelpNavigator(this.txtNote, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("txtNote.HelpNavigator"))));
         this.txtNote.Name = "txtNote";
         this.tableLayoutPanel.SetRowSpan(this.txtNote, 2);
         this.helpProvider1.SetShowHelp(this.txtNote, ((bool)(resources.GetObject("txtNote.ShowHelp"))));
         this.toolTip.SetToolTip(this.txtNote, resources.GetString("txtNote.ToolTip"));
         this.txtNote.LinkClicked += new System.Windows.Forms.LinkClickedEventHandler(this.txtNote_LinkClicked);
         this.txtNote.SelectionChanged += new System.EventHandler(this.txtNote_SelectionChanged);
         this.txtNote.KeyDown += new System.Windows.Forms.KeyEventHandler(this.NoteForm_KeyDown);
         this.txtNote.KeyUp += new System.Windows.Forms.KeyEventHandler(this.NoteForm_KeyUp);
         this.txtNote.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MoveStart_OnMouseDown);
         this.txtNote.MouseLeave += new System.EventHandler(this.NoteForm_MouseLeave);
         this.txtNote.MouseHover += new System.EventHandler(this.NoteForm_MouseHover);
         this.txtNote.MouseMove += new System.Windows.Forms.MouseEventHandler(this.NoteForm_MouseMove);
         this.txtNote.MouseUp += new System.Windows.Forms.MouseEventHandler(this.MoveEnd_onMouseUp);
         // 
         // mainMenu
         // 
         this.mainMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.alwaysOnTopStripMenuItem,
            this.hideStripMenuItem,
            this.mnuSwitchable,
            this.menuMove,
            this.toolStripSeparator4,
            this.newStripMenuItem,
            this.saveStripMenuItem,
            this.archiveStripMenuItem,
            this.removeStripMenuItem,
            this.emailStripMenuItem,
            this.copyToOutlookStripMenuItem,
            this.toolStripSeparator5,
            this.reminderStripMenuItem,
            this.removeReminderStripMenuItem,
            this.insertTimestampStripMenuItem,
            this.toolStripSeparator6,
            this.formattingStripMenuItem,
            this.opacityStripMenuItem,
            this.printStripMenuItem,
            this.toolStripSeparator7,
            this.exitStripMenuItem});
         this.mainMenu.Name = "contextMenuStrip1";
         this.helpProvider1.SetShowHelp(this.mainMenu, ((bool)(resources.GetObject("mainMenu.ShowHelp"))));
         resources.ApplyResources(this.mainMenu, "mainMenu");
         this.mainMenu.Opening += new System.ComponentModel.CancelEventHandler(this.mainMenu_Opening);
         // 
         // alwaysOnTopStripMenuItem
         // 
         this.alwaysOnTopStripMenuItem.CheckOnClick = true;
         resources.ApplyResources(this.alwaysOnTopStripMenuItem, "alwaysOnTopStripMenuItem");
         this.alwaysOnTopStripMenuItem.Name = "alwaysOnTopStripMenuItem";
         this.alwaysOnTopStripMenuItem.Click += new System.EventHandler(this.menuAlwaysOnTop_Click);
         // 
         // hideStripMenuItem
         // 
         this.hideStripMenuItem.Name = "hideStripMenuItem";
         resources.ApplyResources(this.hideStripMenuItem, "hideStripMenuItem");
         this.hideStripMenuItem.Click += new System.EventHandler(this.menuHide_Click);
         // 
         // mnuSwitchable
         // 
         this.mnuSwitchable.CheckOnClick = true;
         this.mnuSwitchable.Name = "mnuSwitchable";
         resources.ApplyResources(this.mnuSwitchable, "mnuSwitchable");
         this.mnuSwitchable.Click += new System.EventHandler(this.mnuSwitchable_Click);
         // 
         // menuMove
         // 
         this.menuMove.Name = "menuMove";
         resources.ApplyResources(this.menuMove, "menuMove");
         this.menuMove.Click += new System.EventHandler(this.menuMove_Click);
         // 
         // toolStripSeparator4
         // 
         this.toolStripSeparator4.Name = "toolStripSeparator4";
         resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
         // 
         // newStripMenuItem
         // 
         resources.ApplyResources(this.newStripMenuItem, "newStripMenuItem");
         this.newStripMenuItem.Name = "newStripMenuItem";
         this.newStripMenuItem.Click += new System.EventHandler(this.CreateNewNote);
         // 
         // saveStripMenuItem
         // 
         resources.ApplyResources(this.saveStripMenuItem, "saveStripMenuItem");
         this.saveStripMenuItem.Name = "saveStripMenuItem";
         this.saveStripMenuItem.Click += new System.EventHandler(this.menuSave_Click);
         // 
         // archiveStripMenuItem
         // 
         this.archiveStripMenuItem.Name = "archiveStripMenuItem";
         resources.ApplyResources(this.archiveStripMenuItem, "archiveStripMenuItem");
         this.archiveStripMenuItem.Click += new System.EventHandler(this.menuArchive_Click);
         // 
         // removeStripMenuItem
         // 
         resources.ApplyResources(this.removeStripMenuItem, "removeStripMenuItem");
         this.removeStripMenuItem.Name = "removeStripMenuItem";
         this.removeStripMenuItem.Click += new System.EventHandler(this.menuRemove_Click);
         // 
         // emailStripMenuItem
         // 
         this.emailStripMenuItem.Name = "emailStripMenuItem";
         resources.ApplyResources(this.emailStripMenuItem, "emailStripMenuItem");
         this.emailStripMenuItem.Click += new System.EventHandler(this.menuEmail_Click);
         // 
         // copyToOutlookStripMenuItem
         // 
         resources.ApplyResources(this.copyToOutlookStripMenuItem, "copyToOutlookStripMenuItem");
         this.copyToOutlookStripMenuItem.Name = "copyToOutlookStripMenuItem";
         this.copyToOutlookStripMenuItem.Click += new System.EventHandler(this.menuSaveInOutlook_Click);
         // 
         // toolStripSeparator5
         // 
         this.toolStripSeparator5.Name = "toolStripSeparator5";
         resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
         // 
         // reminderStripMenuItem
         // 
         resources.ApplyResources(this.reminderStripMenuItem, "reminderStripMenuItem");
         this.reminderStripMenuItem.Name = "reminderStripMenuItem";
         this.reminderStripMenuItem.Click += new System.EventHandler(this.SetAlarm);
         // 
         // removeReminderStripMenuItem
         // 
         this.removeReminderStripMenuItem.Name = "removeReminderStripMenuItem";
         resources.ApplyResources(this.removeReminderStripMenuItem, "removeReminderStripMenuItem");
         this.removeReminderStripMenuItem.Click += new System.EventHandler(this.ResetAlarm);
         // 
         // insertTimestampStripMenuItem
         // 
         this.insertTimestampStripMenuItem.Name = "insertTimestampStripMenuItem";
         resources.ApplyResources(this.insertTimestampStripMenuItem, "insertTimestampStripMenuItem");
         this.insertTimestampStripMenuItem.Click += new System.EventHandler(this.menuInsertTime_Click);
         // 
         // toolStripSeparator6
         // 
         this.toolStripSeparator6.Name = "toolStripSeparator6";
         resources.ApplyResources(this.toolStripSeparator6, "toolStripSeparator6");
         // 
         // formattingStripMenuItem
         // 
         this.formattingStripMenuItem.Name = "formattingStripMenuItem";
         resources.ApplyResources(this.formattingStripMenuItem, "formattingStripMenuItem");
         this.formattingStripMenuItem.Click += new System.EventHandler(this.menuEdit_Click);
         // 
         // opacityStripMenuItem
         // 
         this.opacityStripMenuItem.Name = "opacityStripMenuItem";
         resources.ApplyResources(this.opacityStripMenuItem, "opacityStripMenuItem");
         this.opacityStripMenuItem.Click += new System.EventHandler(this.menuOpacity_Click);
         // 
         // printStripMenuItem
         // 
         resources.ApplyResources(this.printStripMenuItem, "printStripMenuItem");
         this.printStripMenuItem.Name = "printStripMenuItem";
         this.printStripMenuItem.Click += new System.EventHandler(this.menuPrint_Click);
         // 
         // toolStripSeparator7
         // 
         this.toolStripSeparator7.Name = "toolStripSeparator7";
         resources.ApplyResources(this.toolStripSeparator7, "toolStripSeparator7");
         // 
         // exitStripMenuItem
         // 
         this.exitStripMenuItem.Name = "exitStripMenuItem";
         resources.ApplyResources(this.exitStripMenuItem, "exitStripMenuItem");
         this.exitStripMenuItem.Click += new System.EventHandler(this.Exit_Clicked);
         // 
         // panel
         // 
         this.panel.ContextMenuStrip = this.mainMenu;
         this.panel.Controls.Add(this.reminder);
         resources.ApplyResources(this.panel, "panel");
         this.helpProvider1.SetHelpKeyword(this.panel, resources.GetString("panel.HelpKeyword"));
         this.helpProvider1.SetHelpNavigator(this.panel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("panel.HelpNavigator"))));
         this.panel.Name = "panel";
         this.helpProvider1.SetShowHelp(this.panel, ((bool)(resources.GetObject("panel.ShowHelp"))));
         this.panel.VisibleChanged += new System.EventHandler(this.panel_VisibleChanged);
         this.panel.DoubleClick += new System.EventHandler(this.SetAlarm);
         this.panel.Enter += new System.EventHandler(this.reminder_Click);
         this.panel.MouseHover += new System.EventHandler(this.NoteForm_MouseHover);
         // 
         // reminder
         // 
         resources.ApplyResources(this.reminder, "reminder");
         this.reminder.ContextMenuStrip = this.mainMenu;
         this.helpProvider1.SetHelpKeyword(this.reminder, resources.GetString("reminder.HelpKeyword"));
         this.helpProvider1.SetHelpNavigator(this.reminder, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("reminder.HelpNavigator"))));
         this.reminder.Label = "Alarm time p";
         this.reminder.Name = "reminder";
         this.helpProvider1.SetShowHelp(this.reminder, ((bool)(resources.GetObject("reminder.ShowHelp"))));
         this.reminder.Click += new System.EventHandler(this.reminder_Click);
         this.reminder.DoubleClick += new System.EventHandler(this.SetAlarm);
         this.reminder.Enter += new System.EventHandler(this.reminder_Click);
         this.reminder.MouseHover += new System.EventHandler(this.NoteForm_MouseHover);
         // 
         // toolStripRTF
         // 
         this.toolStripRTF.AllowItemReorder = true;
         resources.ApplyResources(this.toolStripRTF, "toolStripRTF");
         this.toolStripRTF.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnBullet,
            this.btnNumbered,
            this.toolStripSeparator2,
            this.btnBold,
            this.btnItalic,
            this.btnStrike,
            this.btnUnderline,
            this.toolStripSeparator1,
            this.btnIndentRight,
            this.btnIndentLeft,
            this.toolStripSeparator3,
            this.btnFont,
            this.btnBackColor,
            this.btnNotebackColor});
         this.toolStripRTF.Name = "toolStripRTF";
         this.helpProvider1.SetShowHelp(this.toolStripRTF, ((bool)(resources.GetObject("toolStripRTF.ShowHelp"))));
         this.toolStripRTF.Stretch = true;
         this.toolStripRTF.VisibleChanged += new System.EventHandler(this.toolStripRTF_VisibleChanged);
         this.toolStripRTF.MouseHover += new System.EventHandler(this.NoteForm_MouseHover);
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
         // toolStripSeparator2
         // 
         this.toolStripSeparator2.Name = "toolStripSeparator2";
         resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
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
         // toolStripSeparator1
         // 
         this.toolStripSeparator1.Name = "toolStripSeparator1";
         resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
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
         this.btnIndentLeft.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
         resources.ApplyResources(this.btnIndentLeft, "btnIndentLeft");
         this.btnIndentLeft.Name = "btnIndentLeft";
         this.btnIndentLeft.Click += new System.EventHandler(this.btnIndentLeft_Click);
         // 
         // toolStripSeparator3
         // 
         this.toolStripSeparator3.Name = "toolStripSeparator3";
         resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
         // 
         // btnFont
         // 
         this.btnFont.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
         resources.ApplyResources(this.btnFont, "btnFont");
         this.btnFont.Name = "btnFont";
         this.btnFont.Click += new System.EventHandler(this.btnFont_Click);
         // 
         // btnBackColor
         // 
         this.btnBackColor.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
         resources.ApplyResources(this.btnBackColor, "btnBackColor");
         this.btnBackColor.Name = "btnBackColor";
         this.btnBackColor.Click += new System.EventHandler(this.btnBackColor_Click);
         // 
         // btnNotebackColor
         // 
         this.btnNotebackColor.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
         this.btnNotebackColor.Image = global::DeskNotes.Properties.Resources.BackColor;
         resources.ApplyResources(this.btnNotebackColor, "btnNotebackColor");
         this.btnNotebackColor.Name = "btnNotebackColor";
         this.btnNotebackColor.Click += new System.EventHandler(this.btnNotebackColor_Click);
         // 
         // fontDialog
         // 
         this.fontDialog.Color = System.Drawing.SystemColors.ControlText;
         this.fontDialog.ShowColor = true;
         // 
         // timer1
         // 
         this.timer1.AutoReset = false;
         this.timer1.SynchronizingObject = this;
         this.timer1.Elapsed += new ElapsedEventHandler(timer1_Elapsed);
         // 
         // helpProvider1
         // 
         resources.ApplyResources(this.helpProvider1, "helpProvider1");
         // 
         // imageList1
         // 
         this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
         this.imageList1.TransparentColor = System.Drawing.Color.White;
         this.imageList1.Images.SetKeyName(0, "clock2.jpg");
         // 
         // timerCaptionBar
         // 
         this.timerCaptionBar.Interval = 2000;
         this.timerCaptionBar.Tick += new System.EventHandler(this.TimeToShowCaptionBar);
         // 
         // NoteForm
         // 
         resources.ApplyResources(this, "$this");
         this.BackColor = System.Drawing.Color.Yellow;
         this.Controls.Add(this.toolStripContainer1);
         this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
         this.helpProvider1.SetHelpKeyword(this, resources.GetString("$this.HelpKeyword"));
         this.helpProvider1.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
         this.MinimizeBox = false;
         this.Name = "NoteForm";
         this.helpProvider1.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
         this.ShowInTaskbar = false;
         this.Deactivate += new System.EventHandler(this.NoteForm_Deactivate);
         this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.NoteForm_FormClosing);
         this.Load += new System.EventHandler(this.NoteForm_Load);
         this.Shown += new System.EventHandler(this.NoteForm_Shown);
         this.QueryContinueDrag += new System.Windows.Forms.QueryContinueDragEventHandler(this.NoteForm_QueryContinueDrag);
         this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.NoteForm_KeyDown);
         this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.NoteForm_KeyUp);
         this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MoveStart_OnMouseDown);
         this.MouseLeave += new System.EventHandler(this.NoteForm_MouseLeave);
         this.MouseHover += new System.EventHandler(this.NoteForm_MouseHover);
         this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.NoteForm_MouseMove);
         this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.MoveEnd_onMouseUp);
         this.toolStripContainer1.ContentPanel.ResumeLayout(false);
         this.toolStripContainer1.TopToolStripPanel.ResumeLayout(false);
         this.toolStripContainer1.TopToolStripPanel.PerformLayout();
         this.toolStripContainer1.ResumeLayout(false);
         this.toolStripContainer1.PerformLayout();
         this.tableLayoutPanel.ResumeLayout(false);
         this.mainMenu.ResumeLayout(false);
         this.panel.ResumeLayout(false);
         this.panel.PerformLayout();
         this.toolStripRTF.ResumeLayout(false);
         this.toolStripRTF.PerformLayout();
         ((System.ComponentModel.ISupportInitialize)(this.timer1)).EndInit();
         this.ResumeLayout(false);

      }
      #endregion

      /// <summary>
      /// Hidden notes get only colors, font, text and title here. Window styles, bounds and opacity
      /// are handled only for visible notes. Show calls this method directly for a hidden note, so
      /// it can run more than once for one form.
      /// </summary>
      private void NoteForm_Load(object sender, System.EventArgs e) {
         BackgroundColor = note.BackgroundColor;
         TextColor = note.TextColor;

         if (note.ExtraFont != null) {
            this.txtNote.Font = note.ExtraFont;
         } else {
            this.txtNote.Font = Properties.Settings.Default.Font;
         }

         // The frame width is the outer width minus the client width, split over two sides. It is
         // taken before the styles below remove the frame.
         Size sz = this.ClientSize;
         BorderSize = (this.Width - sz.Width) / 2;

         if (NoteData.Hidden) {
            // do not show
         } else {
            // Opacity 0 applies only to a hidden note with an alarm. Otherwise note.Opacity is
            // used, with 1.0 standing for "use the default setting". Example: 0.8 gives 0.8, while
            // 1.0 gives Properties.Settings.Default.Opacity.
            if (note.HasAlarm && note.Hidden) {
               Opacity = 0;
            } else {
               if (note.Opacity != 1.0)
                  Opacity = note.Opacity;
               else
                  Opacity = Properties.Settings.Default.Opacity;
            }

            // XOR flips the caption and thick-frame bits. With the sizable border styles the
            // constructors set, both bits are on, so the flip clears them and leaves a borderless
            // window.
            int winStyle = WinImports.GetWindowLong(this.Handle, WinImports.GWL_STYLE);
            int newStyle = winStyle;
            newStyle ^= WinImports.WS_CAPTION;
            newStyle ^= WinImports.WS_THICKFRAME;
            WinImports.SetWindowLong(this.Handle, WinImports.GWL_STYLE, newStyle);
            // SWP_FRAMECHANGED makes Windows recompute the non-client area after the style change.
            // With no frame, the window rectangle then equals note.Position. SWP_NOZORDER keeps
            // the stacking order, so the insert-after handle is ignored.
            WinImports.SetWindowPos(this.Handle, this.Handle,
               note.Position.X, note.Position.Y,
               note.Position.Width,
               note.Position.Height,
               WinImports.SWP_NOZORDER | WinImports.SWP_FRAMECHANGED);
            // The text box is kept 2 pixels shorter than the stored height. NoteForm_Resize uses
            // the same 2-pixel margin.
            this.Bounds = note.Position;
            this.txtNote.Height = note.Position.Height - 2;

            // TopMost comes from the note only after positioning, so the window is placed before
            // it is raised above others.
            TopMost = note.OnTop;

            // following line forces RichTextbox(2.0) to color URLs (bug in the component?!)
            txtNote.DetectUrls = false;
            txtNote.DetectUrls = true;

            // The same opacity rule is applied again after layout, except that the
            // hidden-with-alarm case now takes the default setting instead of 0.
            if (note.HasAlarm && note.Hidden) {
               Opacity = Properties.Settings.Default.Opacity;
            } else {
               if (note.Opacity != 1.0)
                  Opacity = note.Opacity;
               else
                  Opacity = Properties.Settings.Default.Opacity;
            }

            // The copyToOutlookStripMenuItem entry is dropped from the context menu when the data
            // handler reports OutlookOK as false. It is not added back later by this class.
            if (!NoteData.DataHandler.OutlookOK)
               RemoveOutlookMenuItems();

            SetEditingToolbar(NoteData.ShowFormatting);
         }

         // The text is loaded before TextChanged is subscribed below, so loading it does not mark
         // the note dirty.
         TextEx = note.Text;
         SetToolTipText();
         Text = note.ShortPlainText + "...- " + MainResource.GetString("APP_TITLE");

         // The designer wires MouseHover on every surface. Calling the handler while
         // DynamicCaption is off removes those subscriptions, and the subscription below keeps
         // later setting changes in step. Load runs twice for a note hidden at start, so the
         // subscription is taken off first; Dispose takes it off too.
         if (!Properties.Settings.Default.DynamicCaption) {
            DynamicCaptionPropChanged(this, null);
         }
         Properties.Settings.Default.DynamicCaptionPropChangedEvent -= DynamicCaptionPropChanged;
         Properties.Settings.Default.DynamicCaptionPropChangedEvent += DynamicCaptionPropChanged;

         // A second Load adds a second subscription. The handler only sets a flag, so the extra
         // call changes nothing.
         txtNote.TextChanged += new System.EventHandler(this.txtNote_TextChanged);
         Logger.WriteLine("'{0}' NoteForm.OnLoad completed, bounds {1}", note.ShortPlainText, Bounds);
      }

      /// <summary>
      /// Resize and Activated are attached only here, so the resizing and any activation during
      /// Load's positioning do not set FormResized or re-add the frame. The cursors read now are
      /// the ones restored after moves.
      /// </summary>
      private void NoteForm_Shown(object sender, EventArgs e) {
         Logger.WriteLine("'{0}' Shown event handler called.", NoteData.ShortPlainText);
         beforeMoveCursor = this.Cursor;
         beforeMoveNoteCursor = txtNote.Cursor;
         txtNote.AllowDrop = true;
         txtNote.DragEnter += new DragEventHandler(txtNote_DragEnter);
         txtNote.DragDrop += new DragEventHandler(txtNote_DragDrop);
         this.Resize += new System.EventHandler(this.NoteForm_Resize);
         this.Activated += new System.EventHandler(this.NoteForm_Activated);
      }

      /// <summary>
      /// DateTime.MinValue marks a note that was never modified, and then the designer tooltip
      /// stays. Any exception while formatting is swallowed, and the previous tooltip is kept.
      /// </summary>
      private void SetToolTipText() {
         try {
            if (DateTime.MinValue != note.LastModificationTime) {
               normalToolTip = String.Format(AppResource.LastModification,
                     note.LastModificationTime.ToShortDateString(),
                     note.LastModificationTime.ToShortTimeString());
               toolTip.SetToolTip(txtNote, normalToolTip);
            }
         } catch {
         }
      }

      private void RemoveOutlookMenuItems() {
         mainMenu.Items.Remove(copyToOutlookStripMenuItem);
      }

      /// <summary>
      /// Clears only the caption bit and keeps any thick frame. The window is then grown by
      /// BorderSize on every side so that its client area lands on note.Position. Example: Position
      /// (100,100,200,150) with BorderSize 4 gives a window at (96,96,208,158).
      /// </summary>
      internal void RemoveCaption() {
         int oldStyle = WinImports.GetWindowLong(this.Handle, WinImports.GWL_STYLE);
         int newStyle = oldStyle;
         if ((newStyle & WinImports.WS_CAPTION) != 0)
            newStyle ^= WinImports.WS_CAPTION;
         if (newStyle != oldStyle) {
            int res = WinImports.SetWindowLong(this.Handle, WinImports.GWL_STYLE, newStyle);
            // The Win32Exception is built straight after the call, so it picks up that call's last
            // error. A zero result is logged with that code and message.
            Win32Exception exc = new Win32Exception();
            if (0 == res)
               Logger.WriteLine("'{0}' RemoveCaption, error={1}, text={2}", note.ShortPlainText, exc.NativeErrorCode, exc.Message);
            WinImports.SetWindowPos(this.Handle, this.Handle,
               note.Position.X - BorderSize, note.Position.Y - BorderSize,
               note.Position.Width + 2 * BorderSize,
               note.Position.Height + 2 * BorderSize,
               WinImports.SWP_NOZORDER | WinImports.SWP_FRAMECHANGED);
            this.tableLayoutPanel.Refresh();
         }
      }

      /// <summary>
      /// Clears both the thick frame and the caption, then sizes the window to exactly
      /// note.Position, since no frame is left. When neither bit was set, nothing is changed, and
      /// that case is only logged.
      /// </summary>
      internal void RemoveResizableBorder() {
         Logger.WriteLine("'{0}' RemoveResizableBorder started,  bounds: {1}", note.ShortPlainText, Bounds);
         int oldStyle = WinImports.GetWindowLong(this.Handle, WinImports.GWL_STYLE);
         int newStyle = oldStyle;

         //  0x00800000 = WS_BORDER ' Window has border 
         //  0x00400000 = WS_DLGFRAME ' Window has double border 
         //  0x00C00000 = WS_CAPTION ' WS_BORDER Or WS_DLGFRAME

         if ((newStyle & WinImports.WS_THICKFRAME) != 0)
            newStyle ^= WinImports.WS_THICKFRAME;
         if ((newStyle & WinImports.WS_CAPTION) != 0)
            newStyle ^= WinImports.WS_CAPTION;

         if (newStyle != oldStyle) {
            int res = WinImports.SetWindowLong(this.Handle, WinImports.GWL_STYLE, newStyle);
            Win32Exception exc = new Win32Exception();
            if (0 == res)
               Logger.WriteLine("'{0}' RemoveResizableBorder, error={1}, text={2}", note.ShortPlainText, exc.NativeErrorCode, exc.Message);
            WinImports.SetWindowPos(this.Handle, this.Handle,
               note.Position.X, note.Position.Y,
               note.Position.Width,
               note.Position.Height,
               WinImports.SWP_NOZORDER | WinImports.SWP_FRAMECHANGED);
            this.tableLayoutPanel.Refresh();
            // Non-switchable notes lose their taskbar button each time the frame is stripped.
            if (!NoteData.Switchable)
               ShowInTaskbar = false;
            Logger.WriteLine("'{0}' RemoveResizableBorder changed the style.", note.ShortPlainText);
         } else {
            Logger.WriteLine("'{0}' RemoveResizableBorder did nothing!", note.ShortPlainText);
         }
         Logger.WriteLine("'{0}' RemoveResizableBorder ends, bounds {1}", NoteData.ShortPlainText, Bounds);
      }

      /// <summary>
      /// Returns early when the frame is already present, so repeated calls are harmless. Otherwise
      /// it adds the thick frame and grows the window outward by BorderSize from its current
      /// bounds, so the client area stays still. Example: Left 100, Top 100, 200x150 and BorderSize
      /// 4 become (96,96,208,158).
      /// </summary>
      internal void SetResizableBorder() {
         Logger.WriteLine("'{0}' SetResizableBorder started, bounds {1}", note.ShortPlainText, Bounds);

         int winStyle = WinImports.GetWindowLong(this.Handle, WinImports.GWL_STYLE);
         int newStyle = winStyle;

         //  0x00800000 = WS_BORDER ' Window has border 
         //  0x00400000 = WS_DLGFRAME ' Window has double border 
         //  0x00C00000 = WS_CAPTION ' WS_BORDER Or WS_DLGFRAME

         if ((newStyle & WinImports.WS_THICKFRAME) != 0)
            return;

         // add new styles
         newStyle |= WinImports.WS_THICKFRAME;

         int res = WinImports.SetWindowLong(this.Handle, WinImports.GWL_STYLE, newStyle);
         Win32Exception exc = new Win32Exception();
         if (0 == res)
            Logger.WriteLine("'{0}' SetResizbleBorder, error={1}, text={2}", note.ShortPlainText, exc.NativeErrorCode, exc.Message);
         WinImports.SetWindowPos(this.Handle, this.Handle,
            Left - BorderSize, Top - BorderSize,
            Width + 2 * BorderSize,
            Height + 2 * BorderSize,
            WinImports.SWP_NOZORDER | WinImports.SWP_FRAMECHANGED);

         this.tableLayoutPanel.Refresh();

         Logger.WriteLine("'{0}' SetResizableBorder completed, bounds {1}", note.ShortPlainText, Bounds);
         // Reached only when a frame was really added. From now on DeactivateForm may store
         // resized bounds.
         ReadyForMouse = true;
      }
      /// <summary>
      /// Records this form as the data handler's last active one. Unless group activation is in
      /// progress, a switchable note gets its frame back and the text box takes focus.
      /// </summary>
      internal void NoteForm_Activated(object sender, System.EventArgs e) {
         Logger.WriteLine("'{0}' NoteForm_Activated, sender: {1}, bounds:{2}", note.ShortPlainText, sender, Bounds);
         NoteData.DataHandler.LastActiveForm = this;
         if (!NoteData.DataHandler.GroupFormsActivation) {
            if (NoteData.Switchable)
               SetResizableBorder();
            txtNote.Select();
         }
      }
      /// <summary>
      /// The caption bar is hidden on every deactivation. The full DeactivateForm runs only when
      /// sendBack allows it, and sendBack is reset afterwards.
      /// </summary>
      internal void NoteForm_Deactivate(object sender, System.EventArgs e) {
         Logger.WriteLine("'{0}' NoteForm_Deactivated, sendBack={1}, bounds:{2} ", note.ShortPlainText, sendBack, Bounds);
         RemoveDynamicCaption();
         if (sendBack) {
            DeactivateForm();
         }
         sendBack = true;
      }

      /// <summary>
      /// The order matters. Text is committed first, then the border-free bounds are copied into
      /// note.Position while the frame is still there, and only then is the frame removed.
      /// RemoveResizableBorder sizes the window to note.Position, so storing later would snap the
      /// note back to its old place.
      /// </summary>
      protected void DeactivateForm() {
         Logger.WriteLine("'{0}' Deactivated", note.ShortPlainText);
         tableLayoutPanel.Refresh();
         UpdateText();
         if (FormResized && ReadyForMouse) {
            if (!BoundsNoBorder.Equals(note.Position))
               note.Position = BoundsNoBorder;
         }
         FormResized = false;
         RemoveResizableBorder();
         // ConfirmTopMost runs once for a note created by a top-most one, after which the flag is
         // cleared.
         if (topMostViolated) {
            topMostViolated = false;
            note.DataHandler.ConfirmTopMost();
         }
      }

      /// <summary>
      /// With a thick frame, the window bounds are shrunk by BorderSize on each side to give the
      /// client rectangle on screen; without one, Bounds are returned as they are. Example: window
      /// (96,96,208,158) with BorderSize 4 gives (100,100,200,150).
      /// </summary>
      private Rectangle BoundsNoBorder {
         get {
            int winStyle = WinImports.GetWindowLong(this.Handle, WinImports.GWL_STYLE);
            if ((winStyle & WinImports.WS_THICKFRAME) != 0) {
               Logger.WriteLine("'{0}' FormBounds:{1},{2}", NoteData.ShortPlainText, Width, Height);
               Logger.WriteLine("\t Bounds:{0},{1}", Width - 2 * BorderSize, Height - 2 * BorderSize);
               return new System.Drawing.Rectangle(Left + BorderSize, Top + BorderSize,
                  Width - 2 * BorderSize, Height - 2 * BorderSize);
            } else {
               Logger.WriteLine("'{0}' BoundsNoBorder, form Bounds {1}", NoteData.ShortPlainText, Bounds);
               return Bounds;
            }
         }
      }

      /// <summary>
      /// With an alarm, the text box moves to row 1 with a span of 1 and loses the panel's height,
      /// so the reminder panel shows in row 0. An alarm already past is struck out and listed in
      /// the reminders window, while a future alarm is taken off that list. Without an alarm, the
      /// text spans both rows and any list entry is removed.
      /// </summary>
      internal void SetAlarmToolbar() {
         if (note.HasAlarm) {
            tableLayoutPanel.SetRow(txtNote, 1);
            tableLayoutPanel.SetRowSpan(txtNote, 1);
            panel.Visible = true;
            txtNote.Height -= this.panel.Height;
            reminder.Label = note.AlarmText;
            reminder.StrikeoutFont = false;
            reminder.Picture.Image = imageList1.Images[0];
            reminder.Picture.Show();
            reminder.Center(ReminderControl.CenterStyle.Horizontally);
            if (note.Alarm < System.DateTime.Now) {
               SetAlarmOver();
               Reminded();
            } else {
               RemoveReminded();
            }
         } else {
            panel.Visible = false;
            tableLayoutPanel.SetRow(txtNote, 0);
            tableLayoutPanel.SetRowSpan(txtNote, 2);
            RemoveReminded();

         }
      }
      /// <summary>
      /// The dialog starts at the existing alarm or at the current time. Only OK changes anything,
      /// and then the timer and the strip are redone from the new alarm.
      /// </summary>
      internal void SetAlarm(object sender, System.EventArgs e) {
         AlarmDialog alarmDlg = new AlarmDialog();
         if (note.HasAlarm)
            alarmDlg.Alarm = note.Alarm;
         else
            alarmDlg.Alarm = System.DateTime.Now;
         if (DialogResult.OK == alarmDlg.ShowDialog(this)) {
            note.Alarm = alarmDlg.Alarm;
            SetTimer();
            SetAlarmToolbar();
         }
      }

      /// <summary>
      /// Only a future alarm arms the timer. The interval is the remaining time in milliseconds,
      /// at most int.MaxValue (about 24.8 days), the most the timer takes, and because AutoReset
      /// is false the timer fires once.
      /// </summary>
      internal void SetTimer() {
         if (note.HasAlarm) {
            if (note.Alarm > System.DateTime.Now) {
               TimeSpan countDown = note.Alarm - System.DateTime.Now;
               // Example: an alarm 30 days away is 2,592,000,000 ms, above int.MaxValue
               // (2,147,483,647), so the interval is capped. The early firing is then handled by
               // timer1_Elapsed, which re-arms for the rest of the wait.
               timer1.Interval = Math.Min(countDown.TotalMilliseconds, int.MaxValue);
               timer1.Enabled = true;
            }
         }
      }

      /// <summary>
      /// Disabling the timer stops a pending firing, and SetAlarmToolbar then hides the strip and
      /// removes any reminders entry.
      /// </summary>
      private void ResetAlarm(object sender, System.EventArgs e) {
         note.ResetAlarm();
         timer1.Enabled = false;
         SetAlarmToolbar();
      }

      /// <summary>
      /// Pending edits are copied into the note before the data handler exits, so the last changes
      /// are not lost.
      /// </summary>
      private void Exit_Clicked(System.Object sender, System.EventArgs e) {
         UpdateText();
         note.DataHandler.Exit();
      }



      /// <summary>
      /// Ends the Ctrl-move mode and restores the cursors. A pending caption countdown is
      /// cancelled. Otherwise a visible caption bar is hidden only when the pointer is outside the
      /// form width or outside 0..cBar.MaxHeight vertically, so moving onto the bar keeps it. A
      /// NullReferenceException here is logged instead of propagating.
      /// </summary>
      public void NoteForm_MouseLeave(object sender, System.EventArgs e) {
         try {
            Logger.WriteLine("NoteForm_MouseLeave, sender: {0}", sender);
            if (ControlDown) {
               ControlDown = false;
               this.Cursor = beforeMoveCursor;
               txtNote.Cursor = beforeMoveNoteCursor;
            } 
            if (trackMousePos) {
               trackMousePos = false;
               timerCaptionBar.Enabled = false;
            }
            else if (cBar != null && cBar.Visible) {
               Point mouse = this.PointToClient(Cursor.Position);
               Logger.WriteLine("NoteForm_MouseLeave '{0}', hide CaptionBar? Cursor position: {1}", note.ShortPlainText, mouse);
               if (Width < mouse.X || mouse.X < 0 || (cBar.MaxHeight < mouse.Y || mouse.Y < 0))
                  RemoveDynamicCaption();
            }
         } catch (System.NullReferenceException exc) {
            Logger.WriteLine("NoteForm_MouseLeave '{0}', NullReferenceExc thrown: {1}", note.ShortPlainText, exc.Message);
         }
      }

      /// <summary>
      /// Puts the note into move mode as if Ctrl were held, so the next left mouse-down starts a
      /// move.
      /// </summary>
      private void menuMove_Click(object sender, System.EventArgs e) {
         if (!ControlDown) {
            ControlDown = true;
            this.Cursor = Cursors.SizeAll;
            txtNote.Cursor = Cursors.SizeAll;
         }
      }

      /// <summary>
      /// Counts a character only when it lies strictly inside the selection. Example: start 10 and
      /// length 5 accept indices 11 to 14 but not 10 or 15. The end is taken from
      /// txtNote.SelectionLength, so rtb must be txtNote, as in the one call below.
      /// </summary>
      private bool IsPointInsideSelection(System.Drawing.Point p, RichTextBox rtb) {
         int index = rtb.GetCharIndexFromPosition(p);
         if (index > rtb.SelectionStart && index < rtb.SelectionStart + txtNote.SelectionLength)
            return true;
         return false;
      }
      /// <summary>
      /// Any click brings the frame back and hides the caption bar. After that, one of three modes
      /// is chosen in this order: archive drag, text drag from inside the selection, or a
      /// Ctrl+left-button move.
      /// </summary>
      private void MoveStart_OnMouseDown(object sender, System.Windows.Forms.MouseEventArgs e) {
         if (e.Clicks > 0)
            SetResizableBorder();

         HideDynamicCaption();

         if (Archiving) {
            Logger.WriteLine("MouseDown: Archiving started'{0}'.", note.ShortPlainText);
            mouseX = e.X;
            mouseY = e.Y;
            dragging = false;
            Size dragSize = SystemInformation.DragSize;
            // The box is centred on the click. Example: DragSize 4x4 at (50,30) gives (48,28,4,4),
            // and leaving it starts the archive drag.
            dragRect = new Rectangle(new Point(
               e.X - (dragSize.Width / 2),
               e.Y - (dragSize.Height / 2)), dragSize);
            return;
         } else {
            if (IsPointInsideSelection(new System.Drawing.Point(e.X, e.Y), txtNote)) {
               Logger.WriteLine("MouseDown: Drag & drop started '{0}'.", note.ShortPlainText);

               Size dragSize = SystemInformation.DragSize;

               dragBoxFromMouseDown = new Rectangle(
                  new Point(e.X - (dragSize.Width / 2),
                  e.Y - (dragSize.Height / 2)), dragSize);
            } else {
               if ((ControlDown) && (e.Button == System.Windows.Forms.MouseButtons.Left)) {
                  Logger.WriteLine("MouseDown: Move started '{0}'.", note.ShortPlainText);
                  MoveOperation = true;
                  mouseX = e.X;
                  mouseY = e.Y;
                  this.Cursor = Cursors.Hand;
                  txtNote.Cursor = Cursors.Hand;
               }
            }
         }
      }

      /// <summary>
      /// A mouse-up always cancels a pending text drag and ends archive mode. A move ends only on
      /// the left button with move mode still on. The final offset is applied, and the position is
      /// stored only when the pointer actually moved.
      /// </summary>
      private void MoveEnd_onMouseUp(object sender, System.Windows.Forms.MouseEventArgs e) {
         Logger.WriteLine("'{0}' NoteForm.MouseUp started.", note.ShortPlainText);
         dragBoxFromMouseDown = Rectangle.Empty;
         if (Archiving) {
            Archiving = false;
         } else {
            if ((MoveOperation) && (ControlDown) && (e.Button == MouseButtons.Left)) {
               MoveOperation = false;
               this.Cursor = beforeMoveCursor;
               txtNote.Cursor = beforeMoveNoteCursor;
               ControlDown = false;
               if (WasMoved) {
                  // New Left is the old Left plus the pointer's client X minus the grab X.
                  // Example: Left 100, grabbed at X 20 and released at X 35 give Left 115.
                  int old = this.Left + e.X;
                  this.Left = old - mouseX;
                  old = this.Top + e.Y;
                  this.Top = old - mouseY;
                  note.Position = BoundsNoBorder;
               }
               WasMoved = false;

            }
         }
      }

      /// <summary>
      /// Ctrl is tracked on every key. Ctrl+Shift combinations return before the plain Ctrl cases,
      /// so Ctrl+Shift+B never reaches the bold handler.
      /// </summary>
      private void NoteForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e) {
         HideDynamicCaption();
         ControlDown = e.Control;
         if (e.Control && e.Shift) {
            switch (e.KeyCode) {
               case Keys.F:
                  btnFont_Click(null, null);
                  break;
               case Keys.B:
                  btnBullet_Click(sender, null);
                  break;
               case Keys.L:
                  // Ctrl+Shift+L moves the selection on to the list type that follows the current
                  // one and syncs the buttons. The key press is suppressed so the RichTextBox does
                  // not handle it as well.
                  short current = RtfFormats.GetListTypeAfterMessage(RtfFormats.GetListType(txtNote));
                  RtfFormats.NumberedBulletList(txtNote, true, current);
                  CheckToolbarButtons(current);
                  e.SuppressKeyPress = true;
                  break;
            }
            return;
         }

         if (e.Control) {
             switch (e.KeyCode) {
                 case Keys.B:
                     btnBold_Click(sender, null);
                     return;

                 case Keys.I:
                     btnItalic_Click(sender, null);
                     e.SuppressKeyPress = true;
                     return;

                 case Keys.U:
                     btnUnderline_Click(sender, null);
                     return;

                 case Keys.S:
                     menuSave_Click(sender, null);
                     return;

                 case Keys.Y:
                     if (txtNote.CanRedo) txtNote.Redo();
                     return;

                 case Keys.T:
                 case Keys.Separator:
                     return;

                 case (Keys.Oemcomma):
                     btnIndentLeft_Click(sender, null);
                     return;

                 case (Keys.OemPeriod):
                     btnIndentRight_Click(sender, null);
                     return;

                 // Ctrl+plus grows the selection by 2 points. Example: 10 pt becomes 12 pt.
                 // SelectionFont is null when the selection mixes fonts, and then nothing changes.
                 case (Keys.Add):
                 case (Keys.Oemplus):
                     e.SuppressKeyPress = true;
                     Font fontP = txtNote.SelectionFont;
                     if (fontP == null)
                        return;
                     float fontP_size = fontP.SizeInPoints + 2;
                     Font bigFont = new Font(fontP.Name, fontP_size, fontP.Style);
                     txtNote.SelectionFont = bigFont;
                     textChanged = true;
                     return;

                 // Ctrl+minus shrinks the selection by 2 points. Example: 3 pt becomes 1 pt. A
                 // null SelectionFont means mixed fonts, and then nothing changes.
                 case (Keys.Subtract):
                 case (Keys.OemMinus):
                     e.SuppressKeyPress = true;
                     Font fontM = txtNote.SelectionFont;
                     if (fontM == null)
                        return;
                     float fontM_size = fontM.SizeInPoints - 2;
                     // A step that would leave no size at all is not taken.
                     if (fontM_size <= 0)
                        return;
                     Font smallFont = new Font(fontM.Name, fontM_size, fontM.Style);
                     txtNote.SelectionFont = smallFont;
                     textChanged = true;
                     return;

                 case (Keys.Z):
                     if (txtNote.CanUndo) txtNote.Undo();
                     return;
                         
              }
         }
         
      }

      /// <summary>
      /// Escape during archive mode cancels it and clears the drag state.
      /// </summary>
      private void NoteForm_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e) {
         ControlDown = e.Control;
         if (Archiving && e.KeyCode == System.Windows.Forms.Keys.Escape) {
            DragDropDone();
         }
      }

      /// <summary>
      /// Caption tracking is checked first. Then either an armed archive drag starts once the
      /// pointer leaves dragRect, or a Ctrl move follows the pointer, or a text drag starts once
      /// the pointer leaves dragBoxFromMouseDown.
      /// </summary>
      private void NoteForm_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e) {
         if (trackMousePos) {
            IsMouseStationary();
         }
         if (Archiving) {
            // see if we have left the drag rectangle
            if ((dragging == false)
               && (!dragRect.Equals(Rectangle.Empty))
               && (!dragRect.Contains(e.X, e.Y))) {
               dragging = true;
               // Dragging is set before this call, and DoDragDrop does not return until the drop
               // or cancel, so the drag cannot start twice.
               this.DoDragDrop(note, DragDropEffects.Move);
            }
         } else {
            if ((MoveOperation) && (ControlDown) && (e.Button == MouseButtons.Left)) {
               WasMoved = true;
               int old = this.Left + e.X;
               this.Left = old - mouseX;
               old = this.Top + e.Y;
               this.Top = old - mouseY;
            } else {
               if ((e.Button == System.Windows.Forms.MouseButtons.Left) && (dragBoxFromMouseDown != Rectangle.Empty) && !dragBoxFromMouseDown.Contains(e.X, e.Y)) {
                  // The selection leaves as RTF with a Copy effect, so the note keeps its text.
                  // Clearing the box afterwards keeps further moves from starting a second drag.
                  DataObject dataObject = new DataObject(DataFormats.Rtf, txtNote.SelectedRtf);
                  txtNote.DoDragDrop(dataObject, DragDropEffects.Copy);
                  dragBoxFromMouseDown = Rectangle.Empty;
               }
            }
         }
      }

      private void txtNote_DragDrop(object sender, DragEventArgs e) {
         Logger.WriteLine("DragDrop started");
         if (e.Data.GetDataPresent(DataFormats.Rtf)) {
            // RTF data replaces the current selection and keeps its formatting.
            txtNote.SelectedRtf = e.Data.GetData(DataFormats.Rtf).ToString();
         } else {
            if (e.Data.GetDataPresent(DataFormats.Text)) {
               // Plain text goes in at the caret, before any selection, and the note keeps its
               // formatting.
               txtNote.SelectionLength = 0;
               txtNote.SelectedText = e.Data.GetData(DataFormats.Text).ToString();
            }
         }
      }

      /// <summary>
      /// Only text or RTF drops are accepted, both as copies.
      /// </summary>
      private void txtNote_DragEnter(object sender, DragEventArgs e) {
         if (e.Data.GetDataPresent(DataFormats.Text) || e.Data.GetDataPresent(DataFormats.Rtf)) {
            e.Effect = DragDropEffects.Copy;
         } else {
            e.Effect = DragDropEffects.None;
         }
      }

      private void txtNote_TextChanged(object sender, System.EventArgs e) {
         textChanged = true;
      }

      /// <summary>
      /// The text box fills the client area less 2 pixels, less the reminder panel when there is an
      /// alarm, and less the toolbar when formatting is shown. Example: a 200x150 client with a
      /// 20-pixel panel and a 25-pixel toolbar gives 198x103.
      /// </summary>
      private void NoteForm_Resize(object sender, System.EventArgs e) {
         Logger.WriteLine("'{0}' NoteForm_Resize, bounds {1}", note.ShortPlainText, Bounds);
         FormResized = true;
         Size bounds = ClientSize;

         txtNote.Width = bounds.Width - 2;
         txtNote.Height = bounds.Height - 2;
         if (note.HasAlarm) {
            txtNote.Height = txtNote.Height - this.panel.Height;
            reminder.Center(ReminderControl.CenterStyle.Horizontally);
         }
         if (note.ShowFormatting) {
            txtNote.Height -= this.toolStripRTF.Height;
         }

      }

      /// <summary>
      /// The new note is placed 50 pixels right of and 30 pixels below this note's border-free
      /// bounds, at the same size. A top-most note gives up TopMost, and the new form is flagged so
      /// that its deactivation calls ConfirmTopMost.
      /// </summary>
      private void CreateNewNote(System.Object sender, System.EventArgs e) {
         Rectangle bounds = BoundsNoBorder;
         Note newNote = note.DataHandler.CreateNewNote(MainResource.GetString("FIRST_NOTE"),
               new System.Drawing.Rectangle(bounds.Left + 50, bounds.Top + 30, bounds.Width, bounds.Height));
         if (note.OnTop) {
            this.TopMost = false;
            newNote.MyForm.topMostViolated = true;
         }
         newNote.MyForm.Activate();
         newNote.MyForm.SetResizableBorder();
      }


      /// <summary>
      /// Deactivate is detached before Close so DeactivateForm does not commit text or position for
      /// a note whose record has just been removed. Any failure is shown in a message box and the
      /// form stays open.
      /// </summary>
      internal void menuRemove_Click(System.Object sender, System.EventArgs e) {
         try {
            note.RemoveRecord();
            this.Deactivate -= new System.EventHandler(this.NoteForm_Deactivate);
            Close();
         } catch (System.Exception ex) {
            MessageBox.Show(this, MainResource.GetString("ERROR_REMOVE") + ex.Message, MainResource.GetString("APP_TITLE"), MessageBoxButtons.OK, MessageBoxIcon.Error);
         }
      }

      /// <summary>
      /// Marks a past alarm by hiding the reminder picture and striking out its label.
      /// </summary>
      private void SetAlarmOver() {
         reminder.Picture.Hide();
         reminder.StrikeoutFont = true;
      }

      /// <summary>
      /// Menu state is rebuilt from the note on each opening. The copy item's text switches to
      /// AppResource.OutlookSync once an entry ID exists, and only menuSaveInOutlook_Click sets it
      /// back.
      /// </summary>
      private void mainMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e) {
         if (note.HasAlarm)
            removeReminderStripMenuItem.Visible = true;
         else
            removeReminderStripMenuItem.Visible = false;
         if (note.OnTop)
            alwaysOnTopStripMenuItem.Checked = true;
         else
            alwaysOnTopStripMenuItem.Checked = false;
         if (note.OutlookEntryID != null)
            copyToOutlookStripMenuItem.Text = AppResource.OutlookSync;
         mnuSwitchable.Checked = note.Switchable;
      }

      /// <summary>
      /// The link text is handed to Process.Start so the shell opens it. Failures are reported as
      /// warnings.
      /// </summary>
      private void txtNote_LinkClicked(object sender, System.Windows.Forms.LinkClickedEventArgs e) {
         try {
            System.Diagnostics.Process.Start(e.LinkText);
         } catch (System.Exception ex) {
            MessageBox.Show(this, MainResource.GetString("CANNOT_OPEN_LINK") + ex.Message, MainResource.GetString("APP_TITLE"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
         }
      }

      private void menuColor_Click(object sender, System.EventArgs e) {
         colorDialog.Color = BackgroundColor;
         if (DialogResult.OK == colorDialog.ShowDialog()) {
            BackgroundColor = colorDialog.Color;
            note.BackgroundColor = colorDialog.Color;
         }
      }

      /// <summary>
      /// CheckOnClick has already flipped the check mark. The last line sets it again from
      /// note.OnTop so the menu and the note agree.
      /// </summary>
      private void menuAlwaysOnTop_Click(object sender, System.EventArgs e) {
         if (note.OnTop) {
            note.OnTop = false;
            this.TopMost = false;
         } else {
            note.DataHandler.ResetCurrentTopMost();
            note.OnTop = true;
            this.TopMost = true;
         }
         alwaysOnTopStripMenuItem.Checked = note.OnTop;
      }

      private void menuHide_Click(object sender, System.EventArgs e) {
         note.Hidden = true;
      }

      /// <summary>
      /// The SynchronizingObject is this form, so Elapsed is raised through the form. Invoke then
      /// calls Alarmed on the UI thread. While the alarm is still ahead, the timer is set again
      /// for the rest of the wait.
      /// </summary>
      private void timer1_Elapsed(System.Object sender, System.Timers.ElapsedEventArgs e) {
         // Example: with the capped interval, a 30-day alarm fires after about 24.8 days, finds
         // the alarm still ahead and re-arms for the remaining 5.2 days.
         if (note.Alarm > System.DateTime.Now)
            SetTimer();
         else
            this.Invoke(invocation);
      }

      public delegate void ElapsedInvoke();
      /// <summary>
      /// Disables the timer, plays the sound and builds the notification text. Note text longer
      /// than 70 characters is cut to 70 plus "...". Example: a 100-character note shows its first
      /// 70 characters and "...". The text is formatted with the reminder label, a newline and the
      /// excerpt, and HandleNotifyAction receives the user's answer.
      /// </summary>
      internal void Alarmed() {
         timer1.Enabled = false;
         note.PlaySound();
         String alarm_text = note.PlainText;
         alarm_text = (alarm_text.Length <= 70 ? alarm_text
            : (alarm_text.Substring(0, 70) + "..."));
         alarm_text = String.Format(MainResource.GetString("NOTE_IS_DUE"),
              reminder.Label,
              new string('\n', 1),
              alarm_text);
         NotifyForm nf = new NotifyForm();
         nf.NoteText = alarm_text;
         nf.StartNotification(new NotifyActionHandler(HandleNotifyAction));
      }

      /// <summary>
      /// Closed strikes the alarm out and shows the note. Selected clears the alarm entirely and
      /// shows the note. Missed strikes it out and lists it in the reminders window. Other actions
      /// are ignored.
      /// </summary>
      internal void HandleNotifyAction(System.Object sender, NotifyActionEventArgs args) {
         switch (args.NotifyAction) {
            case NotifyForm.Action.Closed:
               SetAlarmOver();
               ShowMeIndirectly(null, null);
               note.DataHandler.ConfirmTopMost();
               this.BringToFront();
               break;
            case NotifyForm.Action.Selected:
               ResetAlarm(this, null);
               ShowMeIndirectly(null, null);
               note.DataHandler.ConfirmTopMost();
               this.BringToFront();
               break;
            case NotifyForm.Action.Missed:
               SetAlarmOver();
               Reminded();
               break;
            default: break;
         }
      }

      /// <summary>
      /// Adds the note to the reminders window only once. The returned row is kept for later
      /// removal.
      /// </summary>
      private void Reminded() {
         RemindersForm form = note.DataHandler.RemindersWindow;
         if (remindersItem == null) {
            remindersItem = form.AddNote(note);
         }
      }

      private void RemoveReminded() {
         if (remindersItem != null) {
            RemindersForm form = note.DataHandler.RemindersWindow;
            form.RemoveNote(remindersItem);
            remindersItem = null;
         }
      }

      /// <summary>
      /// Closed forgets the row without removing it. Open shows the note. Dismiss clears the alarm;
      /// SetAlarmToolbar then removes the row while remindersItem still refers to it, and only
      /// after that is the field cleared.
      /// </summary>
      internal void HandleRemindersAction(System.Object sender, RemindersActionEventArgs args) {
         if (RemindersForm.Action.Closed == args.PostReminderAction) {
            remindersItem = null;
         } else if (RemindersForm.Action.Open == args.PostReminderAction) {
            ShowMeIndirectly(this, null);
         } else if (RemindersForm.Action.Dismiss == args.PostReminderAction) {
            NoteData.ResetAlarm();
            SetAlarmToolbar();
            remindersItem = null;
         }
      }

      public void Show() {
         Logger.WriteLine("'{0}' NoteForm.Show started, bounds {1}", note.ShortPlainText, Bounds);
         // Reading Handle creates the window if needed. For non-switchable notes, clearing
         // WS_EX_APPWINDOW keeps the window off the taskbar.
         if (!NoteData.Switchable) {
            int exStyle = WinImports.GetWindowLong(this.Handle, WinImports.GWL_EXSTYLE);
            int newStyle = exStyle;
            if ((newStyle & WinImports.WS_EX_APPWINDOW) != 0) {
               // remove app window on taskbar
               newStyle ^= WinImports.WS_EX_APPWINDOW;
               int res = WinImports.SetWindowLong(this.Handle, WinImports.GWL_EXSTYLE, newStyle);
               Win32Exception exc = new Win32Exception();
               if (0 == res)
                  Logger.WriteLine("'{0}' Show(), error={1}, text={2}", note.ShortPlainText, exc.NativeErrorCode, exc.Message);
            }
         }

         // A hidden note is not shown. Its Load logic runs directly instead, which is why Load can
         // run twice for one form.
         if (NoteData.Hidden) {
            NoteForm_Load(null, null);
         } else {
            base.Show();
         }
         Logger.WriteLine("'{0}' NoteForm.Show ended, bounds {1}", note.ShortPlainText, Bounds);
      }

      /// <summary>
      /// After activation, the window is pulled back inside the working area of its screen.
      /// </summary>
      public new void Activate() {
         Logger.WriteLine("'{0}' NoteForm Activate()", note.ShortPlainText);
         base.Activate();
         CheckPositionOnScreen();
      }

      /// <summary>
      /// maxRight and maxBottom add the absolute offset of the working area to its size. Example:
      /// area (0,0,1920,1040) with the window at Left 2000 and Width 200 gives left 1720, and Top
      /// -30 gives top 0. The note position is stored only when something moved, as the window's
      /// own bounds at the new place.
      /// </summary>
      private void CheckPositionOnScreen() {
         System.Drawing.Rectangle workingArea = System.Windows.Forms.Screen.GetWorkingArea(Bounds);
         int left = this.Left;
         int top = this.Top;

         int maxRight = workingArea.Width + (workingArea.X < 0 ? workingArea.X * -1 : workingArea.X);
         int maxBottom = workingArea.Height + (workingArea.Y < 0 ? workingArea.Y * -1 : workingArea.Y);

         if (this.Left < 0 && workingArea.X >= 0) {       // left of screen
            left = 0;
         } else if (maxRight < this.Left) {                    // right of screen
            left = (maxRight - Size.Width);
         } else if (this.Left + maxRight < 5 && workingArea.X >= 0) {    // right edge too close ro left screen boarder
            left = 5;
         }

         if (this.Top < 0  && workingArea.Y >= 0) {       // over the screen
            top = 0;
         } else if (maxBottom < this.Top) {                    // below the screen
            top = maxBottom - Size.Height;
         } else if (this.Top + this.Height < 5 && workingArea.Y >= 0 ) {  // lower edge too close to the upper screen boarder
            top = 5;
         }
         if (left != this.Left || top != this.Top)
            NoteData.Position = new System.Drawing.Rectangle(left, top, this.Width, this.Height);
         this.Left = left;
         this.Top = top;
      }

      /// <summary>
      /// A hidden note is unhidden, shown and has its caption removed. A visible one is activated
      /// and raised. SetResizableBorder then adds the frame unless it is already there.
      /// </summary>
      internal void ShowMeIndirectly(System.Object sender, System.EventArgs e) {
         if (note.Hidden) {
            note.Hidden = false;
            Show();
            RemoveCaption();
         } else { 
            this.Activate();
            this.BringToFront();
         }
         SetResizableBorder();
      }

      /// <summary>
      /// The sender is cast to ToolStripMenuItem, so this handler expects to be raised by a menu
      /// item. A missing printer gives an error box instead of an exception.
      /// </summary>
      private void menuPrint_Click(System.Object sender, System.EventArgs e) {
         try {
            note.DataHandler.PrintOneNote(note, new ToolStripMenuItem[] { (ToolStripMenuItem)sender });
         } catch (System.Drawing.Printing.InvalidPrinterException ex) {
            MessageBox.Show(this,
               string.Format(MainResource.GetString("PRINTER_NOT_AVAILABLE"),
               ex.Message), MainResource.GetString("APP_TITLE"),
               MessageBoxButtons.OK,
               MessageBoxIcon.Error);
            return;
         }
      }

      private void NoteForm_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
         e.Cancel = true;
         note.Hidden = true;
      }

      /// <summary>
      /// Text is committed first so the archive gets the latest content. sendBack stays false while
      /// the archive window is shown and activated, so the focus change does not run
      /// DeactivateForm. Depending on the DragDropToArchive setting, the note is then either put
      /// into drag mode or archived at once.
      /// </summary>
      private void menuArchive_Click(object sender, EventArgs e) {
         UpdateText();
         if (note.DataHandler.LoadArchive()) {
            ArchiveForm f = note.DataHandler.archiveForm;
            if (null == f)
               f = new ArchiveForm(note.DataHandler);
            if (FormWindowState.Maximized == f.WindowState || FormWindowState.Minimized == f.WindowState)
               f.WindowState = FormWindowState.Normal;
            sendBack = false;
            f.Show();
            f.Activate();
            if (Properties.Settings.Default.DragDropToArchive) {
               Archiving = true;
               Refresh();
            } else {
               f.Archive(this.note);
            }
         }
         sendBack = true;
      }

      /// <summary>
      /// Turning archive mode on switches the cursors to a hand and shows the archiving tooltip.
      /// Turning it off restores the normal tooltip and the arrow or I-beam cursors.
      /// </summary>
      private bool Archiving {
         get { return archiving; }
         set {
            if (value) {
               toolTip.SetToolTip(this.txtNote, MainResource.GetString("ARCHIVATION_TIP"));
               this.Cursor = Cursors.Hand;
               txtNote.Cursor = Cursors.Hand;
               reminder.Cursor = Cursors.Hand;
            } else {
               toolTip.SetToolTip(this.txtNote, normalToolTip);
               this.Cursor = Cursors.Arrow;
               txtNote.Cursor = Cursors.IBeam;
               reminder.Cursor = Cursors.Arrow;
            }
            archiving = value;
         }
      }

      /// <summary>
      /// The form is the drag source for archive drags started with this.DoDragDrop, so this
      /// handler ends archive mode on Escape, on cancel or after a drop. A drag still in progress
      /// leaves the state alone.
      /// </summary>
      private void NoteForm_QueryContinueDrag(object sender, QueryContinueDragEventArgs e) {
         if (e.EscapePressed || e.Action == DragAction.Cancel) {
            // Drags not ended in the proper manner
            DragDropDone();
         } else if (e.Action == DragAction.Drop) {
            // Drop successful
            DragDropDone();
         }
      }

      private void DragDropDone() {
         Archiving = false;
         dragging = false;
         dragRect = Rectangle.Empty;
      }

      /// <summary>
      /// The data handler's timestamp is placed on a line of its own and replaces any selection.
      /// </summary>
      private void menuInsertTime_Click(object sender, System.EventArgs e) {
         System.Text.StringBuilder t = new System.Text.StringBuilder(note.DataHandler.TimeStamp);
         t.Insert(0, "\n");
         t.Append("\n");
         txtNote.SelectedText = t.ToString();
      }


      // color of background of NoteForm
      public Color BackgroundColor {
         // The color goes on the form, layout panel, text box, reminder and tray icon. The getter
         // reads the form's BackColor. The note's stored color is not changed here, so callers set
         // note.BackgroundColor themselves.
         set {
            this.BackColor = value;
            this.tableLayoutPanel.BackColor = value;
            this.txtNote.BackColor = value;
            this.reminder.BackColor = value;
            coloredIcon.BackColor = value;
         }
         get {
            return this.BackColor;
         }
      }

      // editing color in text box
      public Color TextColor {
         // Write-only. It colors the text box and the reminder's time label.
         set {
            txtNote.ForeColor = value;
            reminder.LabelTime.ForeColor = value;
         }
      }

      /// <summary>
      /// The getter returns plain text. The setter loads RTF when the value starts with
      /// RtfConverter.RTF_TAG and plain text otherwise.
      /// </summary>
      internal string TextEx {
         get {
            return txtNote.Text;
         }
         set {
            if (value.StartsWith(RtfConverter.RTF_TAG))
               txtNote.Rtf = value;
            else
               txtNote.Text = value;
         }
      }
      internal string Rtf {
         get {
            return txtNote.Rtf;
         }
      }
      /// <summary>
      /// Only a dirty note is written. It stores the RTF, not the plain text, stamps the
      /// modification time, and refreshes the tooltip and window title.
      /// </summary>
      internal void UpdateText() {
         if (textChanged) {
            note.LastModificationTime = DateTime.Now;
            note.Text = txtNote.Rtf;
            textChanged = false;
            SetToolTipText();
            Text = note.ShortPlainText + "...- " + MainResource.GetString("APP_TITLE");
         }
      }

      /// <summary>
      /// The note text goes into a mailto URL encoded as a URI component. A failure also sets
      /// OutlookOK to false.
      /// </summary>
      private void menuEmail_Click(object sender, EventArgs e) {
         try {
            StringBuilder mailStr = new StringBuilder(TextEx.Length + 100);
            mailStr.Append("mailto:?Subject=");
            mailStr.Append(AppResource.EMAIL_SUBJECT);
            mailStr.Append("&Body=");
            // Line feeds become CR LF before percent-encoding. Example: "a\nb" becomes "a%0D%0Ab".
            // TextEx is plain text, so the formatting is not sent.
            mailStr.Append(Uri.EscapeDataString(TextEx.Replace("\n", "\r\n")));
            WinImports.ShellExecute(this.Handle, "open", mailStr.ToString(), null, null, 1);
         } catch (System.Exception exc) {
            string msgStr = string.Format(AppResource.EMAIL_ERROR, exc.Message);
            MessageBox.Show(this, msgStr, AppResource.APP_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            NoteData.DataHandler.OutlookOK = false;
         }
      }

      /// <summary>
      /// Does nothing once OutlookOK is false. Text is committed first, and the sync runs with res
      /// starting at SyncOne. An OutlookMissing result resets the menu text. Any exception is
      /// reported and sets OutlookOK to false, which disables later attempts.
      /// </summary>
      private void menuSaveInOutlook_Click(object sender, EventArgs e) {
         if (!NoteData.DataHandler.OutlookOK)
            return;
         try {
            UpdateText();
            SynchronizationConflictDlg.Result res = SynchronizationConflictDlg.Result.SyncOne;
            if (SynchronizationConflictDlg.Result.OutlookMissing == NoteData.SynchronizeOutlook(this, ref res)) {
               MessageBox.Show(this, AppResource.OutlookCopyRemoved, AppResource.APP_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Warning);
               copyToOutlookStripMenuItem.Text = AppResource.OutlookCopy;
            }
            textChanged = false;
         } catch (System.Exception exc) {
            MessageBox.Show(this, AppResource.OutlookError + exc.Message, AppResource.APP_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
            NoteData.DataHandler.OutlookOK = false;
         }
      }

      private void menuOpacity_Click(object sender, EventArgs e) {
         OpacityDialog od = new OpacityDialog();
         // Opacity is handled in whole percent, and the cast truncates. Example: 0.75 shows as 75.
         // Choosing 60 stores 60 and then divides by 100 to give 0.6. An unchanged value leaves
         // everything alone.
         int oldOpacity = (int) (Opacity * 100);
         od.lblOpacity.Text = oldOpacity + "%";
         od.trackBar.Value = oldOpacity;
         if (DialogResult.OK == od.ShowDialog(this)) {
            int newOpacity = od.trackBar.Value;
            if (newOpacity != oldOpacity) {
               note.Opacity = newOpacity;
               note.Opacity /= 100.0;
               this.Opacity = note.Opacity;
               RemoveResizableBorder();
            }
         }
      }

      /// <summary>
      /// Stores the border-free bounds and clears FormResized and WasMoved, so the next
      /// deactivation does not store them again. Text is committed before the data set is updated,
      /// and the data set is updated before the note is saved.
      /// </summary>
      private void menuSave_Click(object sender, EventArgs e) {
         note.Position = BoundsNoBorder;
         FormResized = false;
         WasMoved = false;
         UpdateText();
         note.UpdateDataSet();
         note.Save();
      }

      private void menuEdit_Click(object sender, EventArgs e) {
         ShowHideEditingToolbar();
      }

      /// <summary>
      /// Flips the toolbar against its current visibility and keeps ShowFormatting in step so the
      /// choice is saved with the note.
      /// </summary>
      internal void ShowHideEditingToolbar() {
         if (this.toolStripRTF.Visible) {
            SetEditingToolbar(false);
            NoteData.ShowFormatting = false;
         } else {
            SetEditingToolbar(true);
            NoteData.ShowFormatting = true;
         }
      }

      internal void SetEditingToolbar(bool visible) {
         toolStripRTF.Visible = visible;
      }

      /// <summary>
      /// The panel keeps the hover handler only while it is visible and the toolbar is hidden.
      /// Removing a handler that is not attached has no effect, but adding one that already is
      /// attaches it a second time.
      /// </summary>
      private void panel_VisibleChanged(object sender, EventArgs e) {
         if (toolStripRTF.Visible && panel.Visible)
            panel.MouseHover -= new EventHandler(this.NoteForm_MouseHover);
         else
            if (panel.Visible)
               panel.MouseHover += new EventHandler(this.NoteForm_MouseHover);
            else
               panel.MouseHover -= new EventHandler(this.NoteForm_MouseHover);
      }

      /// <summary>
      /// Toggles bullets on the selection. A bulleted selection unchecks the numbered button, since
      /// the two list kinds exclude each other.
      /// </summary>
      private void btnBullet_Click(object sender, EventArgs e) {
         txtNote.SelectionBullet = !txtNote.SelectionBullet;
         btnBullet.Checked = txtNote.SelectionBullet;
         if (btnBullet.Checked)
            btnNumbered.Checked = false;
         textChanged = true;
      }

      /// <summary>
      /// Turns numbering on when the current list type is not numbered and off when it is, using
      /// arabic numbers. A zero result means no list is left, and the numbered button is unchecked.
      /// </summary>
      private void btnNumbered_Click(object sender, EventArgs e) {
         short current = RtfFormats.GetListType(txtNote);
         short changed = RtfFormats.NumberedBulletList(txtNote, !RtfFormats.SelectionNumbered(current), (short)WinImports.AdvRichTextBulletType.Arabic);
         if (changed != 0) {
            btnBullet.Checked = false;
            btnNumbered.Checked = true;
         } else {
            btnNumbered.Checked = false;
         }
         textChanged = true;
      }

      /// <summary>
      /// Runs only while the toolbar is visible. Any list type other than none or normal bullets
      /// counts as numbered.
      /// </summary>
      private void CheckToolbarButtons(short listType) {
         if (toolStripRTF.Visible) {
            switch ((WinImports.AdvRichTextBulletType)listType) {
               case (WinImports.AdvRichTextBulletType.NoList):
                  btnBullet.Checked = false;
                  btnNumbered.Checked = false;
                  break;
               case (WinImports.AdvRichTextBulletType.Normal):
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
      /// Showing the toolbar shrinks the text box, syncs the buttons with the selection and turns
      /// off the caption hover on the text and panel. Hiding does not give the height back here,
      /// since NoteForm_Resize recomputes it from the client size.
      /// </summary>
      private void toolStripRTF_VisibleChanged(object sender, EventArgs e) {
         if (toolStripRTF.Visible) {
            txtNote.Height -= toolStripRTF.Height;
            txtNote_SelectionChanged(null, null);
            txtNote.MouseHover -= new System.EventHandler(this.NoteForm_MouseHover);
            if (panel.Visible)      // not to set the event handler twice
               panel.MouseHover -= new System.EventHandler(this.NoteForm_MouseHover);
         } else {
            txtNote.MouseHover += new System.EventHandler(this.NoteForm_MouseHover);
            if (panel.Visible)
               panel.MouseHover += new System.EventHandler(this.NoteForm_MouseHover);
         }
         formattingStripMenuItem.Checked = toolStripRTF.Visible;
      }

      /// <summary>
      /// The style buttons are left as they are when SelectionFont is null, which happens for a
      /// selection with mixed fonts.
      /// </summary>
      private void txtNote_SelectionChanged(object sender, EventArgs e) {
         if (toolStripRTF.Visible) {
            CheckToolbarButtons(RtfFormats.GetListType(txtNote));
            if (txtNote.SelectionFont != null) {
               btnBold.Checked = txtNote.SelectionFont.Bold;
               btnItalic.Checked = txtNote.SelectionFont.Italic;
               btnStrike.Checked = txtNote.SelectionFont.Strikeout;
               btnUnderline.Checked = txtNote.SelectionFont.Underline;
            }
         }
      }

      /// <summary>
      /// XOR clears bold when it is set and OR adds it when it is not. The new Font copies family
      /// and size from the current one. A mixed-font selection has no SelectionFont and is left
      /// alone.
      /// </summary>
      private void btnBold_Click(object sender, EventArgs e) {
         Font currentFont = txtNote.SelectionFont;
         if (currentFont == null)
            return;
         Font newFont;
         if (currentFont.Bold) {
            newFont = new Font(currentFont, currentFont.Style ^ FontStyle.Bold);
         } else {
            newFont = new Font(currentFont, currentFont.Style | FontStyle.Bold);
         }
         txtNote.SelectionFont = newFont;
         btnBold.Checked = newFont.Bold;
         textChanged = true;
      }

      /// <summary>
      /// Same toggle as bold, applied to italic, with the button synced to the result.
      /// </summary>
      private void btnItalic_Click(object sender, EventArgs e) {
         Font currentFont = txtNote.SelectionFont;
         if (currentFont == null)
            return;
         Font newFont;
         if (currentFont.Italic) {
            newFont = new Font(currentFont, currentFont.Style ^ FontStyle.Italic);
         } else {
            newFont = new Font(currentFont, currentFont.Style | FontStyle.Italic);
         }
         txtNote.SelectionFont = newFont;
         btnItalic.Checked = newFont.Italic;
         textChanged = true;
      }

      /// <summary>
      /// Same toggle applied to strikeout. The button is not re-synced here;
      /// txtNote_SelectionChanged updates it on the next selection change.
      /// </summary>
      private void btnStrike_Click(object sender, EventArgs e) {
         Font currentFont = txtNote.SelectionFont;
         if (currentFont == null)
            return;
         Font newFont;
         if (currentFont.Strikeout) {
            newFont = new Font(currentFont, currentFont.Style ^ FontStyle.Strikeout);
         } else {
            newFont = new Font(currentFont, currentFont.Style | FontStyle.Strikeout);
         }
         txtNote.SelectionFont = newFont;
         textChanged = true;
      }

      /// <summary>
      /// Same toggle applied to underline, with the button synced to the result.
      /// </summary>
      private void btnUnderline_Click(object sender, EventArgs e) {
         Font currentFont = txtNote.SelectionFont;
         if (currentFont == null)
            return;
         Font newFont;
         if (currentFont.Underline) {
            newFont = new Font(currentFont, currentFont.Style ^ FontStyle.Underline);
         } else {
            newFont = new Font(currentFont, currentFont.Style | FontStyle.Underline);
         }
         txtNote.SelectionFont = newFont;
         btnUnderline.Checked = newFont.Underline;
         textChanged = true;
      }

      /// <summary>
      /// Each step adds INDENT pixels. Example: 0, then 10, then 20.
      /// </summary>
      private void btnIndentRight_Click(object sender, EventArgs e) {
         txtNote.SelectionIndent += INDENT;
      }

      /// <summary>
      /// The indent is reduced only while at least one full step remains, so it never goes below
      /// zero. Example: 15 becomes 5, and 5 stays 5.
      /// </summary>
      private void btnIndentLeft_Click(object sender, EventArgs e) {
         if (txtNote.SelectionIndent >= INDENT)
            txtNote.SelectionIndent -= INDENT;
      }

      /// <summary>
      /// The dialog starts from the selection's font and color, and only OK applies them. If the
      /// dialog deactivated the note, DeactivateForm will have removed the frame;
      /// SetResizableBorder puts it back and returns early when the frame is still there.
      /// </summary>
      private void btnFont_Click(object sender, EventArgs e) {
         fontDialog.Font = txtNote.SelectionFont;
         fontDialog.Color = txtNote.SelectionColor;
         if (DialogResult.OK == fontDialog.ShowDialog()) {
            txtNote.SelectionFont = fontDialog.Font;
            txtNote.SelectionColor = fontDialog.Color;
            textChanged = true;
         }
         SetResizableBorder();
      }

      /// <summary>
      /// Colors the background behind the selected text only. The dialog starts from the note's
      /// background color, not from the selection's.
      /// </summary>
      private void btnBackColor_Click(object sender, EventArgs e) {
         colorDialog.Color = BackgroundColor;
         if (DialogResult.OK == colorDialog.ShowDialog()) {
            txtNote.SelectionBackColor = colorDialog.Color;
         }
         SetResizableBorder();
      }

      /// <summary>
      /// Recolors the whole note and saves the color in the note. The frame is restored as in
      /// btnFont_Click.
      /// </summary>
      private void btnNotebackColor_Click(object sender, EventArgs e) {
         colorDialog.Color = BackgroundColor;
         if (DialogResult.OK == colorDialog.ShowDialog()) {
            BackgroundColor = colorDialog.Color;
            note.BackgroundColor = colorDialog.Color;
         }
         SetResizableBorder();
      }

      /// <summary>
      /// Clearing the text raises TextChanged once it is subscribed, which marks the note dirty.
      /// </summary>
      internal void ResetAppearance() {
         txtNote.Text = "";
         BackgroundColor = note.BackgroundColor;
         TextColor = DeskNotes.Properties.Settings.Default.TextColor;
         txtNote.Font = DeskNotes.Properties.Settings.Default.Font;
      }

      /// <summary>
      /// Toggles note.Switchable and syncs the check mark. The taskbar and border effects take hold
      /// in Show and RemoveResizableBorder.
      /// </summary>
      private void mnuSwitchable_Click(object sender, EventArgs e) {
         if (note.Switchable == false)
            note.Switchable = true;
         else
            note.Switchable = false;
         mnuSwitchable.Checked = note.Switchable;
      }

      /// <summary>
      /// A user close only hides the note and cancels the close. Other close reasons let the form
      /// close.
      /// </summary>
      internal void NoteForm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e) {
         if (CloseReason.UserClosing == e.CloseReason) {
            NoteData.Hidden = true;
            e.Cancel = true;
         }
      }

      /// <summary>
      /// Pointer position in client coordinates, sampled when tracking starts and compared later to
      /// decide whether the pointer has rested.
      /// </summary>
      private System.Drawing.Point lastMousePos;
      private bool trackMousePos = false;
      /// <summary>
      /// Its 2000 ms interval, set by the designer, is how long the pointer must rest before the
      /// caption bar appears.
      /// </summary>
      internal System.Windows.Forms.Timer timerCaptionBar;

      public void NoteForm_MouseHover(object sender, System.EventArgs e) {
         StartTrackMousePos();
         Logger.WriteLine("MouseHoverTime: " + SystemInformation.MouseHoverTime);
      }

      private void StartTrackMousePos() {
         lastMousePos = this.PointToClient(Cursor.Position);
         trackMousePos = true;
         timerCaptionBar.Enabled = true;
      }
      /// <summary>
      /// Restarts the countdown only when the pointer is at the sampled point and below
      /// CaptionBar.maxHeight.
      /// </summary>
      private void IsMouseStationary() {
         Point mousePos = this.PointToClient(Cursor.Position);
         if (mousePos == lastMousePos)
            if (mousePos.Y > CaptionBar.maxHeight) {
               lastMousePos = mousePos;
               timerCaptionBar.Stop();
               timerCaptionBar.Start();
            }
      }

      /// <summary>
      /// Fires once per countdown. The bar is shown only if the pointer has not moved since
      /// sampling and sits within the top CaptionBar.maxHeight pixels. Otherwise any bar is hidden
      /// and tracking starts over.
      /// </summary>
      private void TimeToShowCaptionBar(System.Object sender, EventArgs e) {
         timerCaptionBar.Stop();
         trackMousePos = false;
         // get mouse position
         Point mousePos = this.PointToClient(Cursor.Position);
         if (mousePos == lastMousePos && mousePos.Y <= CaptionBar.maxHeight) {
            // Created on first use, wired to the move and leave handlers, sized to the client
            // width at that moment and placed at the top-left. Later shows reuse the same bar.
            if (cBar == null) {
               cBar = new CaptionBar(this);
               cBar.CaptionBarMouseDownEvent += new EventHandler<MouseEventArgs>(CaptionBarMouseDownEventHandler);
               cBar.CaptionBarMouseUpEvent += new EventHandler<MouseEventArgs>(CaptionBarMouseUpEventHandler);
               cBar.CaptionBarMouseMoveEvent += new EventHandler<MouseEventArgs>(CaptionBarMouseMoveEventHandler);
               cBar.CaptionBarMouseLeaveEvent += this.NoteForm_MouseLeave;

               cBar.Width = this.ClientSize.Width;

               cBar.Top = 0;
               cBar.Left = 0;
               this.Controls.Add(cBar);
               this.UpdateZOrder();
            }
            lastMousePos = mousePos;
            cBar.Show();
         } else {
            RemoveDynamicCaption();
            StartTrackMousePos();
         }
      }


      /// <summary>
      /// The bar sits at (0,0) of the client area, so its mouse coordinates match the form's. That
      /// lets the Ctrl-move arithmetic work unchanged.
      /// </summary>
      internal void CaptionBarMouseMoveEventHandler(object sender, MouseEventArgs e) {
         if ((MoveOperation) && (e.Button == MouseButtons.Left)) {
            WasMoved = true;
            int old = this.Left + e.X;
            this.Left = old - mouseX;
            old = this.Top + e.Y;
            this.Top = old - mouseY;
         }
      }

      /// <summary>
      /// Ends the move, stores the position only after real motion, samples the pointer for the
      /// next hover and hides the bar.
      /// </summary>
      internal void CaptionBarMouseUpEventHandler(object sender, MouseEventArgs e) {
         Logger.WriteLine("CaptionBarMouseUpEventHandler Move completed '{0}'.", note.ShortPlainText);
         MoveOperation = false;
         this.Cursor = beforeMoveCursor;
         txtNote.Cursor = beforeMoveNoteCursor;
         if (WasMoved) {
            int old = this.Left + e.X;
            this.Left = old - mouseX;
            old = this.Top + e.Y;
            this.Top = old - mouseY;
            note.Position = BoundsNoBorder;
         }
         lastMousePos.X = e.X;
         lastMousePos.Y = e.Y;
         WasMoved = false;
         cBar.Visible = false;
      }


      /// <summary>
      /// A press on the bar activates the form first when it is not active, which can bring the
      /// frame back through NoteForm_Activated. It then records the grab point.
      /// </summary>
      public void CaptionBarMouseDownEventHandler(object sender, MouseEventArgs e) {
         Logger.WriteLine("CaptionBarMouseDownEventHandler: Move started '{0}'.", note.ShortPlainText);

         if ((ActiveForm != this))
            Activate();
         MoveOperation = true;
         mouseX = e.X;
         mouseY = e.Y;
         this.Cursor = Cursors.Arrow;
         txtNote.Cursor = Cursors.Arrow;
      }

      /// <summary>
      /// Unlike RemoveDynamicCaption, this hides the bar and also restarts hover tracking. It
      /// focuses the form so later moves are tracked.
      /// </summary>
      private void HideDynamicCaption() {
         if (cBar != null && cBar.Visible) {
            cBar.Hide();
            StartTrackMousePos();
            this.Focus();     // to track mouse anytime it is moved over the form
         }
      }
      private void RemoveDynamicCaption() {
         if (cBar != null && cBar.Visible) {
            cBar.Hide();
         }
      }
      /// <summary>
      /// Attaches or detaches the hover handler on five surfaces. Each call with the setting on
      /// adds one more subscription per surface, so a handler the designer already attached then
      /// runs twice per hover. Each call with it off removes one.
      /// </summary>
      private void DynamicCaptionPropChanged(object sender, EventArgs e) {
         if (Properties.Settings.Default.DynamicCaption) {
            this.MouseHover += new EventHandler(this.NoteForm_MouseHover);
            txtNote.MouseHover += new EventHandler(this.NoteForm_MouseHover);
            reminder.MouseHover += new EventHandler(this.NoteForm_MouseHover);
            panel.MouseHover += new EventHandler(this.NoteForm_MouseHover);
            toolStripRTF.MouseHover += new EventHandler(this.NoteForm_MouseHover);
         } else {
            this.MouseHover -= new EventHandler(this.NoteForm_MouseHover);
            txtNote.MouseHover -= new EventHandler(this.NoteForm_MouseHover);
            reminder.MouseHover -= new EventHandler(this.NoteForm_MouseHover);
            panel.MouseHover -= new EventHandler(this.NoteForm_MouseHover);
            toolStripRTF.MouseHover -= new EventHandler(this.NoteForm_MouseHover);
         }
      }
      /// <summary>
      /// Wired to the reminder's Click and Enter and the panel's Enter, so touching the alarm strip
      /// sends focus to the text and brings the frame back.
      /// </summary>
      private void reminder_Click(object sender, EventArgs e) {
         txtNote.Focus();
         Logger.WriteLine("NoteForm reminder_Click called");
         SetResizableBorder();
      }


   }


}
