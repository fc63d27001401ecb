using Xamarin.Forms;

namespace Mobile.Core.Controls
{
    /// <summary>
    /// An invisible area that takes taps for the views around it.
    /// </summary>
    public class HitBox : ContentView
    {
        public HitBox()
        {
            BackgroundColor = Color.Transparent;
        }
    }
}
