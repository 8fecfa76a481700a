/*
 * Drives the reminder flow of DeskNotes through its real forms. Each test starts the program on a
 * new data directory, makes notes with alarms, and invokes private handlers by name through the
 * Desk helper. It reads private fields to shorten timers, then pumps the message loop so those
 * timers can fire. The tests check the alarm pop-up, the reminders window and the tray menu's note
 * entries. Settings.Default is shared by all tests, and every test stops its program in a finally
 * block.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DeskNotes.Properties;
using Xunit;

namespace DeskNotes.Tests {
	public class ReminderTests {
		/// <summary>
		/// Single throws when none or more than one form of type T is open, so the call also
		/// asserts that exactly one is.
		/// </summary>
		static T Open<T>() where T : Form {
			return Application.OpenForms.OfType<T>().Single();
		}

		/// <summary>
		/// Pumps up to 500 rounds of 10 ms, about 5 seconds, and returns early once the form is
		/// disposed; a timeout is not failed here, the assertions after it catch it.
		/// </summary>
		static void WaitDisposed(Form f) {
			for (int i = 0; i < 500 && !f.IsDisposed; i++) {
				Desk.Pump();
				Thread.Sleep(10);
			}
		}

		static Note NoteWithAlarm(Program p, string text, int minutes) {
			Settings.Default.SoundFile = "";
			Note note = p.Data().CreateNewNote(text, new Rectangle(100, 100, 200, 150));
			// Negative minutes put the alarm in the past, as the -1 used below does.
			note.Alarm = DateTime.Now.AddMinutes(minutes);
			return note;
		}

		static ListView List(RemindersForm rf) {
			return Desk.Get<ListView>(rf, "listReminders");
		}

		[Fact]
		public void UnansweredAlarmIsListedAndDismissedInTheRemindersWindow() {
			Program p = Desk.Start(Desk.NewDir());
			try {
				Note note = NoteWithAlarm(p, "Call the bank", 1);
				note.MyForm.Alarmed();
				NotifyForm nf = Open<NotifyForm>();
				Assert.True(nf.Visible);
				// A 10 ms missed timer lets the unanswered pop-up close at once, which hands the
				// alarm on to the reminders window.
				Desk.Get<System.Windows.Forms.Timer>(nf, "timerMissed").Interval = 10;
				WaitDisposed(nf);

				RemindersForm rf = p.Data().RemindersWindow;
				ListView list = List(rf);
				Assert.True(rf.Visible);
				Assert.Equal(new[] { "Call the bank", note.AlarmText },
					list.Items[0].SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text));

				list.Items[0].Selected = true;
				Desk.Click(rf, "btnDismiss_Click");
				Assert.False(note.HasAlarm);
				Assert.Empty(list.Items);
				Assert.False(rf.Visible);
			} finally {
				p.Stop();
			}
		}

		// A click on the pop-up is reported once: its timer does not report Missed afterwards.
		[Theory]
		[InlineData("lblText_Click", false)]
		[InlineData("btnClose_Click", true)]
		public void AnsweredPopupIsReportedOnce(string handler, bool alarmKept) {
			Program p = Desk.Start(Desk.NewDir());
			try {
				Note note = NoteWithAlarm(p, "Dentist", 1);
				note.MyForm.Alarmed();
				NotifyForm nf = Open<NotifyForm>();
				Desk.Get<System.Windows.Forms.Timer>(nf, "timerMissed").Interval = 10;
				Desk.Click(nf, handler);
				Assert.True(nf.IsDisposed);
				// Pumping after the click gives the shortened timer its chance to fire; the empty
				// list afterwards shows it did not report the answered alarm as missed.
				for (int i = 0; i < 20; i++) {
					Desk.Pump();
					Thread.Sleep(10);
				}
				Assert.Equal(alarmKept, note.HasAlarm);
				Assert.Empty(List(p.Data().RemindersWindow).Items);
			} finally {
				p.Stop();
			}
		}

		// Open keeps the row; closing the window hands every row back to its note, and the next
		// missed reminder gets a new window; a dismiss reaches the note's window after a switch.
		[Fact]
		public void ClosingTheRemindersWindowReleasesItsNotes() {
			Program p = Desk.Start(Desk.NewDir());
			try {
				Note note = NoteWithAlarm(p, "Past due", -1);
				// The alarm is already past, so setting the toolbar lists the note in the
				// reminders window at once, with no pop-up.
				note.MyForm.SetAlarmToolbar();
				RemindersForm rf = p.Data().RemindersWindow;
				List(rf).Items[0].Selected = true;
				Desk.Click(rf, "btnOpen_Click");
				Assert.Single(List(rf).Items);

				rf.Close();
				Assert.True(rf.IsDisposed);
				Assert.Null(Desk.Get<ListViewItem>(note.MyForm, "remindersItem"));
				Assert.True(note.HasAlarm);
				note.MyForm.SetAlarmToolbar();
				// After the close the old window is disposed, so the next missed reminder must
				// build a new window rather than reuse it.
				Assert.NotSame(rf, p.Data().RemindersWindow);
				Assert.Single(List(p.Data().RemindersWindow).Items);

				// dismissed after the note has switched to the taskbar (a new window), the
				// reminder leaves that window and the list
				rf = p.Data().RemindersWindow;
				List(rf).Items[0].Selected = true;
				Desk.Click(rf, "btnOpen_Click");
				// Switching replaces note.MyForm with a new window, so the panel checked after the
				// dismiss belongs to that new form.
				Desk.Click(note.MyForm, "mnuSwitchable_Click");
				List(rf).Items[0].Selected = true;
				Desk.Click(rf, "btnDismiss_Click");
				Assert.False(note.HasAlarm);
				Assert.False(Desk.Get<Panel>(note.MyForm, "panel").Visible);
				Assert.Empty(List(rf).Items);
			} finally {
				p.Stop();
			}
		}


		// The wait is longer than the timer can take at once: when the timer runs out first, the
		// reminder does not show; the timer is set again for the rest.
		[Fact]
		public void ReminderAMonthAheadIsKeptAndWaits() {
			string dir = Desk.NewDir();
			// 30 days is 2,592,000,000 ms, more than Int32.MaxValue (2,147,483,647), the largest
			// interval a System.Timers.Timer accepts.
			DateTime at = DateTime.Today.AddDays(30).AddHours(9);
			Program p = Desk.Start(dir);
			try {
				Note note = p.Data().CreateNewNote("Renew the lease", Note.DefaultPosition);
				Desk.OnDialog<AlarmDialog>(d => {
					d.Alarm = at;
					d.DialogResult = DialogResult.OK;
				});
				Desk.Click(note.MyForm, "SetAlarm");
			} finally {
				p.Stop();
			}

			// The restart reads the note back from the data file, so the alarm time and its label
			// must survive the save at stop.
			p = Desk.Start(dir);
			try {
				Note note = Desk.Get<System.Collections.Generic.List<Note>>(p.Data(), "notes").Single();
				Assert.True(note.MyForm.Visible);
				Assert.Equal(at, note.Alarm);
				Assert.Equal(note.AlarmText, Desk.Get<ReminderControl>(note.MyForm, "reminder").Label);

				System.Timers.Timer timer = Desk.Get<System.Timers.Timer>(note.MyForm, "timer1");
				// At 10 ms the timer runs out long before the alarm time; no pop-up may show, and
				// the timer must be running again for the rest of the wait.
				timer.Interval = 10;
				for (int i = 0; i < 50; i++) {
					Desk.Pump();
					Thread.Sleep(10);
				}
				Assert.Empty(Application.OpenForms.OfType<NotifyForm>());
				Assert.True(timer.Enabled);
			} finally {
				p.Stop();
			}
		}

		[Fact]
		public void TrayMenuListsEachNoteWithItsTitle() {
			Program p = Desk.Start(Desk.NewDir());
			try {
				Note shown = p.Data().CreateNewNote("Shopping", new Rectangle(100, 100, 200, 150));
				Note hidden = p.Data().CreateNewNote("A title longer than twenty", new Rectangle(300, 100, 200, 150));
				hidden.Hidden = true;
				MainForm m = p.Main();
				ContextMenuStrip menu = Desk.Get<ContextMenuStrip>(m, "mainMenu");
				// Opening the menu twice checks that the note entries are rebuilt rather than
				// appended, so their count still equals the number of notes.
				Desk.Call(m, "mainMenu_Opening", null, new CancelEventArgs());
				Desk.Call(m, "mainMenu_Opening", null, new CancelEventArgs());

				ToolStripItem[] entries = menu.Items.Cast<ToolStripItem>().Skip(Desk.Get<int>(m, "lastMenuIndex")).ToArray();
				Assert.Equal(p.Data().Count, entries.Length);
				ToolStripItem a = entries.Single(i => i.Text == "Shopping");
				Assert.Equal(shown.BackgroundColor.ToArgb(), ((Bitmap)a.Image).GetPixel(8, 8).ToArgb());
				// The title is cut to its first 17 characters plus "..."; the hidden note gets an
				// image other than its form's coloured icon.
				ToolStripItem b = entries.Single(i => i.Text == "A title longer th...");
				Assert.NotSame(hidden.MyForm.coloredIcon.Get, b.Image);
			} finally {
				p.Stop();
			}
		}
	}
}
