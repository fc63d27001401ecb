using Xamarin.Forms;

namespace Mobile.Core.Helpers
{
    /// <summary>
    /// The screen size in device-independent units, set by the platform at start.
    /// </summary>
    public static class Metrics
    {
        public static Size Current { get; set; }
    }
}
