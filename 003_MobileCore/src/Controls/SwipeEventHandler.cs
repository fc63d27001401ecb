namespace Mobile.Core.Controls
{
    // Swipe event handler definitions
    public delegate void SwipeLeftEventHandler();
    /// <summary>
    /// Both delegates take no arguments, so handlers get no sender or swipe details.
    /// </summary>
    public delegate void SwipeRightEventHandler();
}
