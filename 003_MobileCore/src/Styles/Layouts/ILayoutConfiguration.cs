/*
 * Margin is one double, while ModalPadding is a per-side Thickness.
 */
using Mobile.Core.Settings;
using Xamarin.Forms;

namespace Mobile.Core.Styles.Layouts
{
    public interface ILayoutConfiguration
    {
        double Margin { get; }
        Thickness ModalPadding { get; }
    }
}
