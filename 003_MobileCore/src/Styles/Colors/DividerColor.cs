/*
 * Fixed color behind MaterialColors.Divider, replacing the transparent base default.
 */
using Xamarin.Forms;

namespace Mobile.Core.Styles.Colors
{
	public class DividerColor : ColorConfiguration
	{
		protected override Color GetColor()
		{
			return Color.FromHex("#38393D");
		}
	}
}
