using Mobile.Core.Controls;

namespace Mobile.Core.Gestures
{
    /// <summary>
    /// What kind of gesture was recognised.
    /// </summary>
    public class GestureResult
    {
        public GestureType Type { get; set; }
    }
}
