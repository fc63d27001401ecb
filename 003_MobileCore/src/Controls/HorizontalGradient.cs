using Xamarin.Forms;

namespace Mobile.Core.Controls
{
    /// <summary>
    /// A shade that fades from the background color; the platform renderer draws it.
    /// </summary>
    public class HorizontalGradient : View
    {
        public static readonly BindableProperty OrientationProperty =
            BindableProperty.Create(nameof(Orientation), typeof(HorizontalGradientOrientation), typeof(HorizontalGradient), default(HorizontalGradientOrientation));

        public HorizontalGradientOrientation Orientation
        {
            get { return (HorizontalGradientOrientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }
    }
}
