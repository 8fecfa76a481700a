using System;

namespace DeskNotes
{
	/// <summary>
	/// What the user did with a note in the reminders window (RemindersForm).
	/// </summary>
	internal class RemindersActionEventArgs : EventArgs
	{
		private RemindersForm.Action postReminderAction;

		internal RemindersActionEventArgs(RemindersForm.Action action)
		{
			postReminderAction = action;
		}

		internal RemindersForm.Action PostReminderAction
		{
			get { return postReminderAction; }
		}
	}
}
