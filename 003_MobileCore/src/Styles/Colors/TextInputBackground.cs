/*
 * Fixed color returned by MaterialColors.TextInputBackground each time its Color is read.
 */
using Xamarin.Forms;

namespace Mobile.Core.Styles.Colors
{
    public class TextInputBackground : ColorConfiguration
    {
        protected override Color GetColor()
        {
            return Color.FromHex("#323337");
        }
    }
}
