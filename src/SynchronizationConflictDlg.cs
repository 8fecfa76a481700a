/*
 * Shows a modal choice for a note whose other copy changed alongside it, filling the labels from
 * the note and from the other copy's change time. Each of the four buttons carries its Result in
 * Tag and closes the form through its DialogResult. The shared click handler stores that Tag, and
 * the new ShowDialog returns it once the modal loop ends.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DeskNotes {
	/// <summary>
	/// Asked when a note and its Outlook copy have both changed since the last synchronisation:
	/// keep the note, keep the Outlook copy, merge both, or cancel.
	/// </summary>
	internal class SynchronizationConflictDlg : Form {
		/// <summary>
		/// SyncAll and SyncOne are passed to Note.SynchronizeOutlook to ask; OutlookMissing tells
		/// that the note's Outlook copy is gone; the others are the user's choices.
		/// </summary>
		internal enum Result { SyncAll, SyncOne, KeepDeskNote, KeepOutlook, Merge, OutlookMissing, Cancel }

		private Label lblInfo;
		private Label lblNoteChanged;
		private Label lblOutlookChanged;
		private Button btnKeepDeskNote;
		private Button btnKeepOutlook;
		private Button btnMerge;
		private Button btnCancel;
		/// <summary>
		/// Created hidden; only a caller can show it and read its Checked value.
		/// </summary>
		internal CheckBox chkSameConflicts;
		/// <summary>
		/// Starts as Cancel, so closing the window without clicking any button returns Cancel.
		/// </summary>
		private Result result = Result.Cancel;

		internal SynchronizationConflictDlg(Note note, DateTime outlookLastChanged) {
			InitializeComponent();
			lblInfo.Text = String.Format("The note \"{0}\" and its copy in Outlook have both changed since they were last synchronised ({1}).",
				note.ShortPlainText, note.SyncTime);
			lblNoteChanged.Text = "Note changed: " + note.LastModificationTime;
			lblOutlookChanged.Text = "Outlook changed: " + outlookLastChanged;
		}

		#region Windows Form Designer generated code

		private void InitializeComponent() {
			this.lblInfo = new Label();
			this.lblNoteChanged = new Label();
			this.lblOutlookChanged = new Label();
			this.btnKeepDeskNote = new Button();
			this.btnKeepOutlook = new Button();
			this.btnMerge = new Button();
			this.btnCancel = new Button();
			this.chkSameConflicts = new CheckBox();
			this.SuspendLayout();
			// 
			// lblInfo
			// 
			this.lblInfo.Location = new Point(12, 12);
			this.lblInfo.Name = "lblInfo";
			this.lblInfo.Size = new Size(396, 44);
			// 
			// lblNoteChanged
			// 
			this.lblNoteChanged.Location = new Point(12, 60);
			this.lblNoteChanged.Name = "lblNoteChanged";
			this.lblNoteChanged.Size = new Size(396, 20);
			// 
			// lblOutlookChanged
			// 
			this.lblOutlookChanged.Location = new Point(12, 82);
			this.lblOutlookChanged.Name = "lblOutlookChanged";
			this.lblOutlookChanged.Size = new Size(396, 20);
			// 
			// btnKeepDeskNote
			// 
			this.btnKeepDeskNote.DialogResult = DialogResult.OK;
			this.btnKeepDeskNote.Location = new Point(12, 112);
			this.btnKeepDeskNote.Name = "btnKeepDeskNote";
			this.btnKeepDeskNote.Size = new Size(93, 23);
			this.btnKeepDeskNote.TabIndex = 0;
			this.btnKeepDeskNote.Tag = Result.KeepDeskNote;
			this.btnKeepDeskNote.Text = "Keep note";
			this.btnKeepDeskNote.Click += new EventHandler(this.button_Click);
			// 
			// btnKeepOutlook
			// 
			this.btnKeepOutlook.DialogResult = DialogResult.OK;
			this.btnKeepOutlook.Location = new Point(113, 112);
			this.btnKeepOutlook.Name = "btnKeepOutlook";
			this.btnKeepOutlook.Size = new Size(93, 23);
			this.btnKeepOutlook.TabIndex = 1;
			this.btnKeepOutlook.Tag = Result.KeepOutlook;
			this.btnKeepOutlook.Text = "Keep Outlook";
			this.btnKeepOutlook.Click += new EventHandler(this.button_Click);
			// 
			// btnMerge
			// 
			this.btnMerge.DialogResult = DialogResult.OK;
			this.btnMerge.Location = new Point(214, 112);
			this.btnMerge.Name = "btnMerge";
			this.btnMerge.Size = new Size(93, 23);
			this.btnMerge.TabIndex = 2;
			this.btnMerge.Tag = Result.Merge;
			this.btnMerge.Text = "Merge";
			this.btnMerge.Click += new EventHandler(this.button_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new Point(315, 112);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(93, 23);
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Tag = Result.Cancel;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new EventHandler(this.button_Click);
			// 
			// chkSameConflicts
			// 
			this.chkSameConflicts.Location = new Point(12, 145);
			this.chkSameConflicts.Name = "chkSameConflicts";
			this.chkSameConflicts.Size = new Size(396, 20);
			this.chkSameConflicts.TabIndex = 4;
			this.chkSameConflicts.Text = "Do the same for the next conflicts";
			this.chkSameConflicts.Visible = false;
			// 
			// SynchronizationConflictDlg
			// 
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(420, 175);
			this.Controls.Add(this.lblInfo);
			this.Controls.Add(this.lblNoteChanged);
			this.Controls.Add(this.lblOutlookChanged);
			this.Controls.Add(this.btnKeepDeskNote);
			this.Controls.Add(this.btnKeepOutlook);
			this.Controls.Add(this.btnMerge);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.chkSameConflicts);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SynchronizationConflictDlg";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Synchronisation with Outlook";
			this.ResumeLayout(false);
		}

		#endregion

		private void button_Click(object sender, EventArgs e) {
			// The cast works because every button wired to this handler has its Tag set to a
			// Result in InitializeComponent.
			result = (Result)((Button)sender).Tag;
		}

		/// <summary>
		/// Shows the dialog and returns the user's choice; Cancel when it is closed without one.
		/// </summary>
		internal new Result ShowDialog(IWin32Window owner) {
			// The base DialogResult is discarded; the stored Result carries the choice instead.
			base.ShowDialog(owner);
			return result;
		}
	}
}
