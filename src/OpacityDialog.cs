/*
 * Offers a track bar from 0 to 100 per cent whose value a label echoes; OK and Cancel close the
 * dialog with their dialog results.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DeskNotes {
	/// <summary>
	/// Asks for a note's opacity in per cent.
	/// </summary>
	internal class OpacityDialog : Form {
		internal TrackBar trackBar;
		internal Label lblOpacity;
		private Button btnOK;
		private Button btnCancel;

		public OpacityDialog() {
			InitializeComponent();
		}

		#region Windows Form Designer generated code

		private void InitializeComponent() {
			this.trackBar = new TrackBar();
			this.lblOpacity = new Label();
			this.btnOK = new Button();
			this.btnCancel = new Button();
			((System.ComponentModel.ISupportInitialize)(this.trackBar)).BeginInit();
			this.SuspendLayout();
			// 
			// trackBar
			// 
			this.trackBar.LargeChange = 10;
			this.trackBar.Location = new Point(12, 12);
			this.trackBar.Maximum = 100;
			this.trackBar.Minimum = 0;
			this.trackBar.Name = "trackBar";
			this.trackBar.Size = new Size(200, 45);
			this.trackBar.TabIndex = 0;
			this.trackBar.TickFrequency = 10;
			this.trackBar.ValueChanged += new EventHandler(this.trackBar_ValueChanged);
			// 
			// lblOpacity
			// 
			this.lblOpacity.Location = new Point(218, 16);
			this.lblOpacity.Name = "lblOpacity";
			this.lblOpacity.Size = new Size(50, 20);
			this.lblOpacity.TextAlign = ContentAlignment.MiddleRight;
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = DialogResult.OK;
			this.btnOK.Location = new Point(112, 66);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new Size(75, 23);
			this.btnOK.TabIndex = 1;
			this.btnOK.Text = "OK";
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new Point(193, 66);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(75, 23);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "Cancel";
			// 
			// OpacityDialog
			// 
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(280, 101);
			this.Controls.Add(this.trackBar);
			this.Controls.Add(this.lblOpacity);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "OpacityDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Opacity";
			((System.ComponentModel.ISupportInitialize)(this.trackBar)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		/// <summary>
		/// A value of 40 shows as "40%".
		/// </summary>
		private void trackBar_ValueChanged(object sender, EventArgs e) {
			lblOpacity.Text = trackBar.Value + "%";
		}
	}
}
