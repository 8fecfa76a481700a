/*
 * Shows an explanatory label, a DataStorageControl for the notes and archive files, and OK and
 * Cancel buttons that close it with their dialog results.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DeskNotes {
	/// <summary>
	/// Asked at the first start: where the notes file and the archive file are created.
	/// </summary>
	internal class SetDataStorageDlg : Form {
		private Label lblInfo;
		internal DataStorageControl storageControl;
		private Button btnOK;
		private Button btnCancel;

		public SetDataStorageDlg() {
			InitializeComponent();
		}

		#region Windows Form Designer generated code

		private void InitializeComponent() {
			this.lblInfo = new Label();
			this.storageControl = new DataStorageControl();
			this.btnOK = new Button();
			this.btnCancel = new Button();
			this.SuspendLayout();
			// 
			// lblInfo
			// 
			this.lblInfo.Location = new Point(12, 12);
			this.lblInfo.Name = "lblInfo";
			this.lblInfo.Size = new Size(396, 32);
			this.lblInfo.Text = "Choose the files in which DeskNotes keeps your notes and your archive. Files that do not exist are created.";
			// 
			// storageControl
			// 
			this.storageControl.Location = new Point(12, 52);
			this.storageControl.Name = "storageControl";
			this.storageControl.Size = new Size(396, 52);
			this.storageControl.TabIndex = 0;
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = DialogResult.OK;
			this.btnOK.Location = new Point(252, 116);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new Size(75, 23);
			this.btnOK.TabIndex = 1;
			this.btnOK.Text = "OK";
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new Point(333, 116);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(75, 23);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "Cancel";
			// 
			// SetDataStorageDlg
			// 
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(420, 151);
			this.Controls.Add(this.lblInfo);
			this.Controls.Add(this.storageControl);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SetDataStorageDlg";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "DeskNotes data files";
			this.ResumeLayout(false);
		}

		#endregion
	}
}
