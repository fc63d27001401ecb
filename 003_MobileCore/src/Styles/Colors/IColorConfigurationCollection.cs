/*
 * Fourteen read-only color slots for app styling, from Primary through Divider, each typed as the
 * concrete ColorConfiguration rather than IColorConfiguration, so implementers must return that
 * class.
 */
using Xamarin.Forms;

namespace Mobile.Core.Styles.Colors
{
    public interface IColorConfigurationCollection
    {
        ColorConfiguration Primary { get; }
        ColorConfiguration Secondary { get; }
        ColorConfiguration Muted { get; }
        ColorConfiguration Success { get; }
        ColorConfiguration Info { get; }
        ColorConfiguration Warning { get; }
        ColorConfiguration Danger { get; }
        ColorConfiguration Inverted { get; }
        ColorConfiguration Text { get; }
        ColorConfiguration TextSuccess { get; }
        ColorConfiguration TextDanger { get; }
        ColorConfiguration TextInputBackground { get; }
        ColorConfiguration Disabled { get; }
        ColorConfiguration Divider { get; }
    }
}
