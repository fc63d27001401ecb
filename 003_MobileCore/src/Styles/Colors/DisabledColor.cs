/*
 * Fixed color behind MaterialColors.Disabled, overriding the transparent base default.
 */
using Xamarin.Forms;

namespace Mobile.Core.Styles.Colors
{
	public class DisabledColor : ColorConfiguration
	{
		protected override Color GetColor()
		{
			return Color.FromHex("#B8B8B8");
		}
	}
}
