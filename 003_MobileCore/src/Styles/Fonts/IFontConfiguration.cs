/*
 * One font style: family, size, Xamarin.Forms FontAttributes and a string ValueConverter
 * Formatter.
 */
using Mobile.Core.Converters;
using Xamarin.Forms;

namespace Mobile.Core.Styles.Fonts
{
    public interface IFontConfiguration
    {
        string FontFamily { get; }
        double FontSize { get; }
        ValueConverter<string> Formatter { get; }
        FontAttributes FontAttributes { get; }
    }
}
