using System;

namespace DeskNotes
{
	/// <summary>
	/// What the user did with the alarm pop-up (NotifyForm).
	/// </summary>
	public class NotifyActionEventArgs : EventArgs
	{
		private NotifyForm.Action notifyAction;

		internal NotifyActionEventArgs(NotifyForm.Action action)
		{
			notifyAction = action;
		}

		public NotifyForm.Action NotifyAction
		{
			get { return notifyAction; }
		}
	}
}
