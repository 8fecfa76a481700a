/*
 * Declares the handler signature for notify action events.
 */
namespace DeskNotes
{
	public delegate void NotifyActionHandler(object sender, NotifyActionEventArgs args);
}
