/*
 * Shared spacing: a 16-unit margin, and modal padding of 20 on top on iOS and zero on other
 * platforms.
 */
using Xamarin.Forms;

namespace Mobile.Core.Styles.Layouts
{
    public class MaterialLayouts : ILayoutConfiguration
    {
        public double Margin { get { return 16; } }

        public Thickness ModalPadding
        {
            get { return new Thickness(0, Device.OnPlatform(20, 0, 0), 0, 0); }
        }
    }
}
