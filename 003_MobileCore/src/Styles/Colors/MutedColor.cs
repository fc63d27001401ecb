/*
 * Fixed color behind MaterialColors.Muted, overriding the transparent base default.
 */
using Xamarin.Forms;

namespace Mobile.Core.Styles.Colors
{
	public class MutedColor : ColorConfiguration
	{
		protected override Color GetColor()
		{
			return Color.FromHex("#727272");
		}
	}
}
