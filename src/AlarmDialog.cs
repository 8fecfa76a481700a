using System;
using System.Drawing;
using System.Windows.Forms;

namespace DeskNotes {
	/// <summary>
	/// Asks for the date and time of a note's reminder.
	/// </summary>
	internal class AlarmDialog : Form {
		private Label lblDate;
		private DateTimePicker datePicker;
		private Label lblTime;
		private DateTimePicker timePicker;
		private Button btnOK;
		private Button btnCancel;

		public AlarmDialog() {
			InitializeComponent();
		}

		#region Windows Form Designer generated code

		private void InitializeComponent() {
			this.lblDate = new Label();
			this.datePicker = new DateTimePicker();
			this.lblTime = new Label();
			this.timePicker = new DateTimePicker();
			this.btnOK = new Button();
			this.btnCancel = new Button();
			this.SuspendLayout();
			// 
			// lblDate
			// 
			this.lblDate.Location = new Point(12, 15);
			this.lblDate.Name = "lblDate";
			this.lblDate.Size = new Size(50, 20);
			this.lblDate.Text = "Date:";
			// 
			// datePicker
			// 
			this.datePicker.Format = DateTimePickerFormat.Long;
			this.datePicker.Location = new Point(68, 12);
			this.datePicker.Name = "datePicker";
			this.datePicker.Size = new Size(230, 20);
			this.datePicker.TabIndex = 0;
			// 
			// lblTime
			// 
			this.lblTime.Location = new Point(12, 45);
			this.lblTime.Name = "lblTime";
			this.lblTime.Size = new Size(50, 20);
			this.lblTime.Text = "Time:";
			// 
			// timePicker
			// 
			this.timePicker.Format = DateTimePickerFormat.Time;
			this.timePicker.Location = new Point(68, 42);
			this.timePicker.Name = "timePicker";
			this.timePicker.ShowUpDown = true;
			this.timePicker.Size = new Size(120, 20);
			this.timePicker.TabIndex = 1;
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = DialogResult.OK;
			this.btnOK.Location = new Point(142, 80);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new Size(75, 23);
			this.btnOK.TabIndex = 2;
			this.btnOK.Text = "OK";
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new Point(223, 80);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(75, 23);
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "Cancel";
			// 
			// AlarmDialog
			// 
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(310, 115);
			this.Controls.Add(this.lblDate);
			this.Controls.Add(this.datePicker);
			this.Controls.Add(this.lblTime);
			this.Controls.Add(this.timePicker);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AlarmDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Reminder";
			this.ResumeLayout(false);
		}

		#endregion

		/// <summary>
		/// The reminder's date from the date picker with the time of day from the time picker.
		/// </summary>
		internal DateTime Alarm {
			get { return datePicker.Value.Date + timePicker.Value.TimeOfDay; }
			set {
				datePicker.Value = value;
				timePicker.Value = value;
			}
		}
	}
}
