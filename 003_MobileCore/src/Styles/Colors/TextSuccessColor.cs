/*
 * Fixed color behind MaterialColors.TextSuccess, replacing the transparent base default.
 */
using Xamarin.Forms;

namespace Mobile.Core.Styles.Colors
{
    public class TextSuccessColor : ColorConfiguration
	{
		protected override Color GetColor()
		{
            return Color.FromHex("#80BC39");
		}
	}
}
