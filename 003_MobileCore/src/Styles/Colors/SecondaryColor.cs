/*
 * Fixed color behind MaterialColors.Secondary, replacing the transparent base default.
 */
using Xamarin.Forms;

namespace Mobile.Core.Styles.Colors
{
	public class SecondaryColor : ColorConfiguration
	{
		protected override Color GetColor()
		{
            return Color.FromHex("#212226");
		}
	}
}
