/*
 * Wraps one Xamarin.Forms Color as a read-only value.
 */
using Xamarin.Forms;

namespace Mobile.Core.Styles.Colors
{
    public interface IColorConfiguration
    {
        Color Color { get; }
    }
}
