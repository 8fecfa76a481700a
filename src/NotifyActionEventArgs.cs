// SKELETON: replaced by the reminders issue.
using System;
namespace DeskNotes {
	public class NotifyActionEventArgs : EventArgs {
		public NotifyForm.Action NotifyAction { get { return NotifyForm.Action.Missed; } }
	}
}
