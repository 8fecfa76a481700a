// SKELETON: replaced by the reminders issue.
using System;
namespace DeskNotes {
	internal class RemindersActionEventArgs : EventArgs {
		internal RemindersForm.Action PostReminderAction { get { return RemindersForm.Action.Open; } }
	}
}
