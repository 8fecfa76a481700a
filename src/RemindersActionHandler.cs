/*
 * Declares the internal handler signature for reminder action events.
 */
namespace DeskNotes
{
	internal delegate void RemindersActionHandler(object sender, RemindersActionEventArgs args);
}
