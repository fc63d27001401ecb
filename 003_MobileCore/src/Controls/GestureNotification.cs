/*
 * Feedback options for a gesture: none, the zero default, or vibration.
 */
namespace Mobile.Core.Controls
{
    public enum GestureNotification
    {
        None,
        Vibrate
    }
}
