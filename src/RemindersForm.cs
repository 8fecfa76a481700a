using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DeskNotes
{
	/// <summary>
	/// The window of missed reminders: one row per note whose alarm went unanswered. Each
	/// row's note hears through its MissedRemindersHandler whether it was opened, dismissed or
	/// left when the window closed.
	/// </summary>
	internal class RemindersForm : Form
	{
		internal enum Action
		{
			Open,
			Dismiss,
			Closed
		}

		#region Fields

		private ListView listReminders;
		private ColumnHeader colNote;
		private ColumnHeader colAlarm;
		private Button btnOpen;
		private Button btnDismiss;

		#endregion

		#region Life cycle

		/// <summary>
		/// The data handler forgets this window once it is disposed and builds a new one on its
		/// next use.
		/// </summary>
		internal RemindersForm(DeskNotesData data)
		{
			InitializeComponent();
			this.Disposed += new EventHandler(data.RemindersDisposed);
		}

		private void InitializeComponent()
		{
			this.listReminders = new ListView();
			this.colNote = new ColumnHeader();
			this.colAlarm = new ColumnHeader();
			this.btnOpen = new Button();
			this.btnDismiss = new Button();
			this.SuspendLayout();
			// 
			// listReminders
			// 
			this.listReminders.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.listReminders.Columns.AddRange(new ColumnHeader[] {
				this.colNote,
				this.colAlarm});
			this.listReminders.FullRowSelect = true;
			this.listReminders.HideSelection = false;
			this.listReminders.Location = new Point(8, 8);
			this.listReminders.Name = "listReminders";
			this.listReminders.Size = new Size(376, 186);
			this.listReminders.View = View.Details;
			this.listReminders.DoubleClick += new EventHandler(this.btnOpen_Click);
			// 
			// colNote
			// 
			this.colNote.Text = "Note";
			this.colNote.Width = 210;
			// 
			// colAlarm
			// 
			this.colAlarm.Text = "Alarm";
			this.colAlarm.Width = 160;
			// 
			// btnOpen
			// 
			this.btnOpen.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnOpen.Location = new Point(228, 202);
			this.btnOpen.Name = "btnOpen";
			this.btnOpen.Size = new Size(75, 23);
			this.btnOpen.Text = "Open";
			this.btnOpen.Click += new EventHandler(this.btnOpen_Click);
			// 
			// btnDismiss
			// 
			this.btnDismiss.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnDismiss.Location = new Point(309, 202);
			this.btnDismiss.Name = "btnDismiss";
			this.btnDismiss.Size = new Size(75, 23);
			this.btnDismiss.Text = "Dismiss";
			this.btnDismiss.Click += new EventHandler(this.btnDismiss_Click);
			// 
			// RemindersForm
			// 
			this.ClientSize = new Size(392, 233);
			this.Controls.Add(this.listReminders);
			this.Controls.Add(this.btnOpen);
			this.Controls.Add(this.btnDismiss);
			this.MinimizeBox = false;
			this.MaximizeBox = false;
			this.Name = "RemindersForm";
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Missed reminders";
			this.FormClosed += new FormClosedEventHandler(this.RemindersForm_FormClosed);
			this.ResumeLayout(false);
		}

		#endregion

		#region Rows

		/// <summary>
		/// Lists the note with its alarm time and shows the window.
		/// </summary>
		internal ListViewItem AddNote(Note note)
		{
			ListViewItem item = new ListViewItem(new string[] {
				note.PlainText.Replace("\n", " "), note.AlarmText });
			item.Tag = note;
			listReminders.Items.Add(item);
			Show();
			return item;
		}

		/// <summary>
		/// The window hides when its last row goes.
		/// </summary>
		internal void RemoveNote(ListViewItem item)
		{
			listReminders.Items.Remove(item);
			if (listReminders.Items.Count == 0)
				Hide();
		}

		private void Report(ListViewItem item, Action action)
		{
			Note note = (Note)item.Tag;
			note.MissedRemindersHandler(this, new RemindersActionEventArgs(action));
		}

		#endregion

		#region Events

		private void btnOpen_Click(object sender, EventArgs e)
		{
			foreach (ListViewItem item in new ArrayList(listReminders.SelectedItems))
				Report(item, Action.Open);
		}

		/// <summary>
		/// The note clears its alarm, which may already take its row away.
		/// </summary>
		private void btnDismiss_Click(object sender, EventArgs e)
		{
			foreach (ListViewItem item in new ArrayList(listReminders.SelectedItems))
			{
				Report(item, Action.Dismiss);
				if (item.ListView != null)
					RemoveNote(item);
			}
		}

		private void RemindersForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			foreach (ListViewItem item in listReminders.Items)
				Report(item, Action.Closed);
		}

		#endregion
	}
}
