/*
 * Each browse button passes its box's current text to Browse and writes the result back into the
 * same box. The two flags are read only when a dialog opens, so setting them at any time before a
 * click takes effect.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace DeskNotes {
	/// <summary>
	/// The notes file and the archive file, each with a button to browse for it. With
	/// OpenDirectory the buttons choose a folder and the file keeps its name.
	/// </summary>
	internal class DataStorageControl : UserControl {
		private Label lblDataFile;
		private TextBox txtDataFile;
		private Button btnDataFile;
		private Label lblArchiveFile;
		private TextBox txtArchiveFile;
		private Button btnArchiveFile;
		/// <summary>
		/// True by default, so the file dialogs accept only existing files until CheckFileExists is
		/// set to false.
		/// </summary>
		private bool checkFileExists = true;
		private bool openDirectory = false;

		public DataStorageControl() {
			InitializeComponent();
		}

		#region Component Designer generated code

		private void InitializeComponent() {
			this.lblDataFile = new Label();
			this.txtDataFile = new TextBox();
			this.btnDataFile = new Button();
			this.lblArchiveFile = new Label();
			this.txtArchiveFile = new TextBox();
			this.btnArchiveFile = new Button();
			this.SuspendLayout();
			// 
			// lblDataFile
			// 
			this.lblDataFile.Location = new Point(0, 3);
			this.lblDataFile.Name = "lblDataFile";
			this.lblDataFile.Size = new Size(90, 20);
			this.lblDataFile.Text = "Notes file:";
			// 
			// txtDataFile
			// 
			this.txtDataFile.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.txtDataFile.Location = new Point(95, 0);
			this.txtDataFile.Name = "txtDataFile";
			this.txtDataFile.Size = new Size(265, 20);
			this.txtDataFile.TabIndex = 0;
			// 
			// btnDataFile
			// 
			this.btnDataFile.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnDataFile.Location = new Point(366, 0);
			this.btnDataFile.Name = "btnDataFile";
			this.btnDataFile.Size = new Size(30, 22);
			this.btnDataFile.TabIndex = 1;
			this.btnDataFile.Text = "...";
			this.btnDataFile.Click += new EventHandler(this.btnDataFile_Click);
			// 
			// lblArchiveFile
			// 
			this.lblArchiveFile.Location = new Point(0, 31);
			this.lblArchiveFile.Name = "lblArchiveFile";
			this.lblArchiveFile.Size = new Size(90, 20);
			this.lblArchiveFile.Text = "Archive file:";
			// 
			// txtArchiveFile
			// 
			this.txtArchiveFile.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.txtArchiveFile.Location = new Point(95, 28);
			this.txtArchiveFile.Name = "txtArchiveFile";
			this.txtArchiveFile.Size = new Size(265, 20);
			this.txtArchiveFile.TabIndex = 2;
			// 
			// btnArchiveFile
			// 
			this.btnArchiveFile.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnArchiveFile.Location = new Point(366, 28);
			this.btnArchiveFile.Name = "btnArchiveFile";
			this.btnArchiveFile.Size = new Size(30, 22);
			this.btnArchiveFile.TabIndex = 3;
			this.btnArchiveFile.Text = "...";
			this.btnArchiveFile.Click += new EventHandler(this.btnArchiveFile_Click);
			// 
			// DataStorageControl
			// 
			this.Controls.Add(this.lblDataFile);
			this.Controls.Add(this.txtDataFile);
			this.Controls.Add(this.btnDataFile);
			this.Controls.Add(this.lblArchiveFile);
			this.Controls.Add(this.txtArchiveFile);
			this.Controls.Add(this.btnArchiveFile);
			this.Name = "DataStorageControl";
			this.Size = new Size(396, 52);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		internal string DataFileName {
			get { return txtDataFile.Text; }
			set { txtDataFile.Text = value; }
		}

		internal string ArchiveFileName {
			get { return txtArchiveFile.Text; }
			set { txtArchiveFile.Text = value; }
		}

		/// <summary>
		/// Passed to the file dialogs: false lets the user name a file that does not exist yet.
		/// </summary>
		internal bool CheckFileExists {
			set { checkFileExists = value; }
		}

		/// <summary>
		/// The browse buttons choose a folder; the file keeps its name.
		/// </summary>
		internal bool OpenDirectory {
			set { openDirectory = value; }
		}

		private void btnDataFile_Click(object sender, EventArgs e) {
			txtDataFile.Text = Browse(txtDataFile.Text);
		}

		private void btnArchiveFile_Click(object sender, EventArgs e) {
			txtArchiveFile.Text = Browse(txtArchiveFile.Text);
		}

		/// <summary>
		/// Returns the file the user chose, or <paramref name="fileName"/> when the dialog is cancelled.
		/// </summary>
		private string Browse(string fileName) {
			// Folder mode keeps the file name from the box: "C:\Old\notes.xml" and the chosen
			// folder "D:\Data" give "D:\Data\notes.xml". An empty box yields just the folder path.
			if (openDirectory) {
				using (FolderBrowserDialog dlg = new FolderBrowserDialog()) {
					if (DialogResult.OK == dlg.ShowDialog(this))
						return Path.Combine(dlg.SelectedPath, Path.GetFileName(fileName));
				}
			} else {
				using (OpenFileDialog dlg = new OpenFileDialog()) {
					dlg.CheckFileExists = checkFileExists;
					dlg.Filter = "XML files (*.xml)|*.xml|All files (*.*)|*.*";
					// Prefilling the dialog with the current path lets the user start from it.
					dlg.FileName = fileName;
					if (DialogResult.OK == dlg.ShowDialog(this))
						return dlg.FileName;
				}
			}
			// Reached when either dialog is cancelled, so the box keeps its text.
			return fileName;
		}
	}
}
