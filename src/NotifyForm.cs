using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DeskNotes
{
	/// <summary>
	/// The pop-up shown in the corner of the screen when a note's alarm fires. It reports once
	/// what became of it and closes.
	/// </summary>
	public class NotifyForm : Form
	{
		public enum Action
		{
			Selected,
			Closed,
			Missed
		}

		#region Fields

		/// <summary>
		/// How long the pop-up waits for an answer before it reports Missed, in milliseconds.
		/// </summary>
		private const int MISSED_TIMEOUT = 60000;

		private IContainer components;
		private Label lblText;
		private Button btnClose;
		private Timer timerMissed;
		private NotifyActionHandler handler;

		#endregion

		#region Life cycle

		public NotifyForm()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new Container();
			this.lblText = new Label();
			this.btnClose = new Button();
			this.timerMissed = new Timer(this.components);
			this.SuspendLayout();
			// 
			// lblText
			// 
			this.lblText.Cursor = Cursors.Hand;
			this.lblText.Location = new Point(8, 8);
			this.lblText.Name = "lblText";
			this.lblText.Size = new Size(220, 84);
			this.lblText.Click += new EventHandler(this.lblText_Click);
			// 
			// btnClose
			// 
			this.btnClose.FlatStyle = FlatStyle.Flat;
			this.btnClose.Location = new Point(228, 4);
			this.btnClose.Name = "btnClose";
			this.btnClose.Padding = new Padding(0);
			this.btnClose.Size = new Size(24, 22);
			this.btnClose.Text = "x";
			this.btnClose.Click += new EventHandler(this.btnClose_Click);
			// 
			// timerMissed
			// 
			this.timerMissed.Interval = MISSED_TIMEOUT;
			this.timerMissed.Tick += new EventHandler(this.timerMissed_Tick);
			// 
			// NotifyForm
			// 
			this.BackColor = SystemColors.Info;
			this.ClientSize = new Size(256, 100);
			this.Controls.Add(this.lblText);
			this.Controls.Add(this.btnClose);
			this.ForeColor = SystemColors.InfoText;
			this.FormBorderStyle = FormBorderStyle.FixedSingle;
			this.ControlBox = false;
			this.Name = "NotifyForm";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.Manual;
			this.Text = "DeskNotes";
			this.TopMost = true;
			this.ResumeLayout(false);
		}

		#endregion

		#region Notification

		internal string NoteText
		{
			set { lblText.Text = value; }
		}

		/// <summary>
		/// Shows the pop-up in the bottom right corner of the screen; the handler hears once
		/// whether the text was clicked, the pop-up closed or left unanswered.
		/// </summary>
		internal void StartNotification(NotifyActionHandler handler)
		{
			this.handler = handler;
			Rectangle area = Screen.PrimaryScreen.WorkingArea;
			Location = new Point(area.Right - Width, area.Bottom - Height);
			Show();
			timerMissed.Start();
		}

		private void Report(Action action)
		{
			timerMissed.Stop();
			NotifyActionHandler h = handler;
			handler = null;
			if (h != null)
			{
				h(this, new NotifyActionEventArgs(action));
			}
			Close();
		}

		#endregion

		#region Events

		private void lblText_Click(object sender, EventArgs e)
		{
			Report(Action.Selected);
		}

		private void btnClose_Click(object sender, EventArgs e)
		{
			Report(Action.Closed);
		}

		private void timerMissed_Tick(object sender, EventArgs e)
		{
			Report(Action.Missed);
		}

		#endregion
	}
}
