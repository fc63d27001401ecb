/*
 * Ten read-only font styles: Body, Button, Heading1 to Heading6, Lead and Small, each a concrete
 * FontConfiguration.
 */
using Xamarin.Forms;

namespace Mobile.Core.Styles.Fonts
{
    public interface IFontConfigurationCollection
    {
        FontConfiguration Body { get; }
        FontConfiguration Button { get; }
        FontConfiguration Heading1 { get; }
        FontConfiguration Heading2 { get; }
        FontConfiguration Heading3 { get; }
        FontConfiguration Heading4 { get; }
        FontConfiguration Heading5 { get; }
        FontConfiguration Heading6 { get; }
        FontConfiguration Lead { get; }
        FontConfiguration Small { get; }
    }
}
