using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace DeskNotes {
	/// <summary>
	/// Asked when the settings of an earlier version are found: shows its files and asks where
	/// they are to be copied. The copies keep the old files' names.
	/// </summary>
	internal class UpgradeDataStorageDlg : Form {
		private Label lblInfo;
		private Label lblOldDataFile;
		private Label lblOldArchiveFile;
		private Label lblCopyTo;
		internal DataStorageControl storageControl;
		private Button btnOK;
		private Button btnCancel;

		public UpgradeDataStorageDlg() {
			InitializeComponent();
		}

		#region Windows Form Designer generated code

		private void InitializeComponent() {
			this.lblInfo = new Label();
			this.lblOldDataFile = new Label();
			this.lblOldArchiveFile = new Label();
			this.lblCopyTo = new Label();
			this.storageControl = new DataStorageControl();
			this.btnOK = new Button();
			this.btnCancel = new Button();
			this.SuspendLayout();
			// 
			// lblInfo
			// 
			this.lblInfo.Location = new Point(12, 12);
			this.lblInfo.Name = "lblInfo";
			this.lblInfo.Size = new Size(396, 20);
			this.lblInfo.Text = "An earlier version of DeskNotes kept your notes in these files:";
			// 
			// lblOldDataFile
			// 
			this.lblOldDataFile.Location = new Point(24, 36);
			this.lblOldDataFile.Name = "lblOldDataFile";
			this.lblOldDataFile.Size = new Size(384, 20);
			// 
			// lblOldArchiveFile
			// 
			this.lblOldArchiveFile.Location = new Point(24, 58);
			this.lblOldArchiveFile.Name = "lblOldArchiveFile";
			this.lblOldArchiveFile.Size = new Size(384, 20);
			// 
			// lblCopyTo
			// 
			this.lblCopyTo.Location = new Point(12, 86);
			this.lblCopyTo.Name = "lblCopyTo";
			this.lblCopyTo.Size = new Size(396, 20);
			this.lblCopyTo.Text = "Copy them to:";
			// 
			// storageControl
			// 
			this.storageControl.Location = new Point(12, 110);
			this.storageControl.Name = "storageControl";
			this.storageControl.Size = new Size(396, 52);
			this.storageControl.TabIndex = 0;
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = DialogResult.OK;
			this.btnOK.Location = new Point(252, 174);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new Size(75, 23);
			this.btnOK.TabIndex = 1;
			this.btnOK.Text = "Copy";
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new Point(333, 174);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(75, 23);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "Cancel";
			// 
			// UpgradeDataStorageDlg
			// 
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(420, 209);
			this.Controls.Add(this.lblInfo);
			this.Controls.Add(this.lblOldDataFile);
			this.Controls.Add(this.lblOldArchiveFile);
			this.Controls.Add(this.lblCopyTo);
			this.Controls.Add(this.storageControl);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "UpgradeDataStorageDlg";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "DeskNotes data files";
			this.ResumeLayout(false);
		}

		#endregion

		/// <summary>
		/// The earlier version's notes file; its copy is offered under the same name in My Documents.
		/// </summary>
		internal string OldDataFile {
			set {
				lblOldDataFile.Text = value;
				storageControl.DataFileName = CopyName(value);
			}
		}

		/// <summary>
		/// The earlier version's archive file; its copy is offered under the same name in My Documents.
		/// </summary>
		internal string OldArchiveFile {
			set {
				lblOldArchiveFile.Text = value;
				storageControl.ArchiveFileName = CopyName(value);
			}
		}

		private static string CopyName(string oldFile) {
			return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), Path.GetFileName(oldFile));
		}
	}
}
