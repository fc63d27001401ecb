/*
 * Fixed color behind MaterialColors.Warning, replacing the transparent base default.
 */
using Xamarin.Forms;

namespace Mobile.Core.Styles.Colors
{
	public class WarningColor : ColorConfiguration
	{
		protected override Color GetColor()
		{
			return Color.FromHex("#FFC107");
		}
	}
}
