/*
 * Kinds of touch gesture, with Unknown as the default zero value.
 */
namespace Mobile.Core.Controls
{
    public enum GestureType
    {
        Unknown,
        SingleTap,
        DoubleTap,
        LongPress,
        Swipe
    }
}
