/*
 * Fixed color behind MaterialColors.Success, replacing the transparent base default.
 */
using Xamarin.Forms;

namespace Mobile.Core.Styles.Colors
{
	public class SuccessColor : ColorConfiguration
	{
		protected override Color GetColor()
		{
			return Color.FromHex("#4CAF50");
		}
	}
}
