/*
 * Builds a fixed-size modal settings form whose internal controls the caller fills before showing
 * it and reads back after it closes; OK and Cancel close it through their DialogResult. The colour
 * and font buttons each open a picker seeded from the preview label and write back to it only when
 * the picker returns OK. The sound check box switches the path box and its browse button on or off
 * together. The language list is filled in the constructor after the controls exist.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace DeskNotes {
	/// <summary>
	/// The program's settings (MainForm.menuOptions_Click reads and writes the fields). lblFont
	/// previews the default note and carries its colours and font.
	/// </summary>
	internal class SettingsDialog : Form {
		private GroupBox grpNote;
		internal Label lblFont;
		private Button btnBackColor;
		private Button btnTextColor;
		private Button btnFont;
		internal CheckBox chkInsertOnlyDate;
		internal CheckBox chkSound;
		internal TextBox txtSound;
		internal Button btnSound;
		private Label lblLanguage;
		internal ComboBox comboLanguage;
		private GroupBox grpArchive;
		internal RadioButton rbDragDrop;
		internal RadioButton rbArchive;
		internal CheckBox chkRemoveOutlook;
		internal CheckBox chkNewSwitchable;
		internal CheckBox chkFloatingCaption;
		private GroupBox grpData;
		internal DataStorageControl dataStorage;
		private Button btnOK;
		private Button btnCancel;

		public SettingsDialog() {
			// Must come first: the language combo box and every other control are created here and
			// are null before.
			InitializeComponent();
			// English first: MainForm takes index 0 as en-US and any other as cs-CZ.
			comboLanguage.Items.Add(new CultureInfo("en-US").NativeName);
			comboLanguage.Items.Add(new CultureInfo("cs-CZ").NativeName);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent() {
			this.grpNote = new GroupBox();
			this.lblFont = new Label();
			this.btnBackColor = new Button();
			this.btnTextColor = new Button();
			this.btnFont = new Button();
			this.chkInsertOnlyDate = new CheckBox();
			this.chkSound = new CheckBox();
			this.txtSound = new TextBox();
			this.btnSound = new Button();
			this.lblLanguage = new Label();
			this.comboLanguage = new ComboBox();
			this.grpArchive = new GroupBox();
			this.rbDragDrop = new RadioButton();
			this.rbArchive = new RadioButton();
			this.chkRemoveOutlook = new CheckBox();
			this.chkNewSwitchable = new CheckBox();
			this.chkFloatingCaption = new CheckBox();
			this.grpData = new GroupBox();
			this.dataStorage = new DataStorageControl();
			this.btnOK = new Button();
			this.btnCancel = new Button();
			this.grpNote.SuspendLayout();
			this.grpArchive.SuspendLayout();
			this.grpData.SuspendLayout();
			this.SuspendLayout();
			// 
			// grpNote
			// 
			this.grpNote.Controls.Add(this.lblFont);
			this.grpNote.Controls.Add(this.btnBackColor);
			this.grpNote.Controls.Add(this.btnTextColor);
			this.grpNote.Controls.Add(this.btnFont);
			this.grpNote.Location = new Point(12, 12);
			this.grpNote.Name = "grpNote";
			this.grpNote.Size = new Size(420, 112);
			this.grpNote.TabIndex = 0;
			this.grpNote.TabStop = false;
			this.grpNote.Text = "New note";
			// 
			// lblFont
			// 
			this.lblFont.BorderStyle = BorderStyle.FixedSingle;
			this.lblFont.Location = new Point(12, 20);
			this.lblFont.Name = "lblFont";
			this.lblFont.Size = new Size(250, 81);
			this.lblFont.Text = "AaBbCc 123";
			this.lblFont.TextAlign = ContentAlignment.MiddleCenter;
			// 
			// btnBackColor
			// 
			this.btnBackColor.Location = new Point(280, 20);
			this.btnBackColor.Name = "btnBackColor";
			this.btnBackColor.Size = new Size(128, 23);
			this.btnBackColor.TabIndex = 0;
			this.btnBackColor.Text = "Note colour...";
			this.btnBackColor.Click += new EventHandler(this.btnBackColor_Click);
			// 
			// btnTextColor
			// 
			this.btnTextColor.Location = new Point(280, 49);
			this.btnTextColor.Name = "btnTextColor";
			this.btnTextColor.Size = new Size(128, 23);
			this.btnTextColor.TabIndex = 1;
			this.btnTextColor.Text = "Text colour...";
			this.btnTextColor.Click += new EventHandler(this.btnTextColor_Click);
			// 
			// btnFont
			// 
			this.btnFont.Location = new Point(280, 78);
			this.btnFont.Name = "btnFont";
			this.btnFont.Size = new Size(128, 23);
			this.btnFont.TabIndex = 2;
			this.btnFont.Text = "Font...";
			this.btnFont.Click += new EventHandler(this.btnFont_Click);
			// 
			// chkInsertOnlyDate
			// 
			this.chkInsertOnlyDate.Location = new Point(12, 132);
			this.chkInsertOnlyDate.Name = "chkInsertOnlyDate";
			this.chkInsertOnlyDate.Size = new Size(420, 20);
			this.chkInsertOnlyDate.TabIndex = 1;
			this.chkInsertOnlyDate.Text = "A timestamp inserts only the date";
			// 
			// chkSound
			// 
			this.chkSound.Location = new Point(12, 157);
			this.chkSound.Name = "chkSound";
			this.chkSound.Size = new Size(420, 20);
			this.chkSound.TabIndex = 2;
			this.chkSound.Text = "Play a sound when a reminder is due";
			this.chkSound.CheckedChanged += new EventHandler(this.chkSound_CheckedChanged);
			// 
			// txtSound
			// 
			this.txtSound.Location = new Point(30, 182);
			this.txtSound.Name = "txtSound";
			this.txtSound.Size = new Size(366, 20);
			this.txtSound.TabIndex = 3;
			// 
			// btnSound
			// 
			this.btnSound.Location = new Point(402, 181);
			this.btnSound.Name = "btnSound";
			this.btnSound.Size = new Size(30, 22);
			this.btnSound.TabIndex = 4;
			this.btnSound.Text = "...";
			this.btnSound.Click += new EventHandler(this.btnSound_Click);
			// 
			// lblLanguage
			// 
			this.lblLanguage.Location = new Point(12, 215);
			this.lblLanguage.Name = "lblLanguage";
			this.lblLanguage.Size = new Size(100, 20);
			this.lblLanguage.Text = "Language:";
			// 
			// comboLanguage
			// 
			this.comboLanguage.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboLanguage.Location = new Point(118, 212);
			this.comboLanguage.Name = "comboLanguage";
			this.comboLanguage.Size = new Size(200, 21);
			this.comboLanguage.TabIndex = 5;
			// 
			// grpArchive
			// 
			this.grpArchive.Controls.Add(this.rbDragDrop);
			this.grpArchive.Controls.Add(this.rbArchive);
			this.grpArchive.Location = new Point(12, 242);
			this.grpArchive.Name = "grpArchive";
			this.grpArchive.Size = new Size(420, 70);
			this.grpArchive.TabIndex = 6;
			this.grpArchive.TabStop = false;
			this.grpArchive.Text = "Archive a note";
			// 
			// rbDragDrop
			// 
			this.rbDragDrop.Location = new Point(12, 18);
			this.rbDragDrop.Name = "rbDragDrop";
			this.rbDragDrop.Size = new Size(396, 20);
			this.rbDragDrop.TabIndex = 0;
			this.rbDragDrop.Text = "by dragging it onto the archive window";
			// 
			// rbArchive
			// 
			this.rbArchive.Location = new Point(12, 42);
			this.rbArchive.Name = "rbArchive";
			this.rbArchive.Size = new Size(396, 20);
			this.rbArchive.TabIndex = 1;
			this.rbArchive.Text = "at once";
			// 
			// chkRemoveOutlook
			// 
			this.chkRemoveOutlook.Location = new Point(12, 320);
			this.chkRemoveOutlook.Name = "chkRemoveOutlook";
			this.chkRemoveOutlook.Size = new Size(420, 20);
			this.chkRemoveOutlook.TabIndex = 7;
			this.chkRemoveOutlook.Text = "Removing a note removes its copy in Outlook";
			// 
			// chkNewSwitchable
			// 
			this.chkNewSwitchable.Location = new Point(12, 345);
			this.chkNewSwitchable.Name = "chkNewSwitchable";
			this.chkNewSwitchable.Size = new Size(420, 20);
			this.chkNewSwitchable.TabIndex = 8;
			this.chkNewSwitchable.Text = "New notes are shown in the taskbar";
			// 
			// chkFloatingCaption
			// 
			this.chkFloatingCaption.Location = new Point(12, 370);
			this.chkFloatingCaption.Name = "chkFloatingCaption";
			this.chkFloatingCaption.Size = new Size(420, 20);
			this.chkFloatingCaption.TabIndex = 9;
			this.chkFloatingCaption.Text = "Floating caption bar";
			// 
			// grpData
			// 
			this.grpData.Controls.Add(this.dataStorage);
			this.grpData.Location = new Point(12, 398);
			this.grpData.Name = "grpData";
			this.grpData.Size = new Size(420, 82);
			this.grpData.TabIndex = 10;
			this.grpData.TabStop = false;
			this.grpData.Text = "Data files (used after a restart)";
			// 
			// dataStorage
			// 
			this.dataStorage.Location = new Point(12, 20);
			this.dataStorage.Name = "dataStorage";
			this.dataStorage.Size = new Size(396, 52);
			this.dataStorage.TabIndex = 0;
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = DialogResult.OK;
			this.btnOK.Location = new Point(276, 490);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new Size(75, 23);
			this.btnOK.TabIndex = 11;
			this.btnOK.Text = "OK";
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new Point(357, 490);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(75, 23);
			this.btnCancel.TabIndex = 12;
			this.btnCancel.Text = "Cancel";
			// 
			// SettingsDialog
			// 
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(444, 525);
			this.Controls.Add(this.grpNote);
			this.Controls.Add(this.chkInsertOnlyDate);
			this.Controls.Add(this.chkSound);
			this.Controls.Add(this.txtSound);
			this.Controls.Add(this.btnSound);
			this.Controls.Add(this.lblLanguage);
			this.Controls.Add(this.comboLanguage);
			this.Controls.Add(this.grpArchive);
			this.Controls.Add(this.chkRemoveOutlook);
			this.Controls.Add(this.chkNewSwitchable);
			this.Controls.Add(this.chkFloatingCaption);
			this.Controls.Add(this.grpData);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SettingsDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "DeskNotes settings";
			this.grpNote.ResumeLayout(false);
			this.grpArchive.ResumeLayout(false);
			this.grpData.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		/// <summary>
		/// Shows the default note's text and background colours in the preview.
		/// </summary>
		internal void SetPreviewColors(Color textColor, Color backColor) {
			lblFont.ForeColor = textColor;
			lblFont.BackColor = backColor;
		}

		/// <summary>
		/// Passes the current text colour through unchanged, so only the background changes; Cancel
		/// in the picker leaves the preview as it was.
		/// </summary>
		private void btnBackColor_Click(object sender, EventArgs e) {
			using (ColorDialog dlg = new ColorDialog()) {
				dlg.Color = lblFont.BackColor;
				if (DialogResult.OK == dlg.ShowDialog(this))
					SetPreviewColors(lblFont.ForeColor, dlg.Color);
			}
		}

		private void btnTextColor_Click(object sender, EventArgs e) {
			using (ColorDialog dlg = new ColorDialog()) {
				dlg.Color = lblFont.ForeColor;
				if (DialogResult.OK == dlg.ShowDialog(this))
					SetPreviewColors(dlg.Color, lblFont.BackColor);
			}
		}

		private void btnFont_Click(object sender, EventArgs e) {
			using (FontDialog dlg = new FontDialog()) {
				// Seeds the picker with the preview's font so it opens on the current choice; on
				// OK the label's font is replaced.
				dlg.Font = lblFont.Font;
				if (DialogResult.OK == dlg.ShowDialog(this))
					lblFont.Font = dlg.Font;
			}
		}

		/// <summary>
		/// Runs only when Checked actually changes, so the path box and browse button keep their
		/// designer state, enabled, until the box is toggled.
		/// </summary>
		private void chkSound_CheckedChanged(object sender, EventArgs e) {
			txtSound.Enabled = chkSound.Checked;
			btnSound.Enabled = chkSound.Checked;
		}

		private void btnSound_Click(object sender, EventArgs e) {
			using (OpenFileDialog dlg = new OpenFileDialog()) {
				// The .wav entry comes first and is the default filter; the current path is the
				// starting file name, and Cancel keeps the text box unchanged.
				dlg.Filter = "Sound files (*.wav)|*.wav|All files (*.*)|*.*";
				dlg.FileName = txtSound.Text;
				if (DialogResult.OK == dlg.ShowDialog(this))
					txtSound.Text = dlg.FileName;
			}
		}
	}
}
