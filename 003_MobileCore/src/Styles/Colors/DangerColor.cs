/*
 * Fixed color behind MaterialColors.Danger; the Dark and Light extensions shade it.
 */
using Xamarin.Forms;

namespace Mobile.Core.Styles.Colors
{
	public class DangerColor : ColorConfiguration
	{
		protected override Color GetColor()
		{
			return Color.FromHex("#F44336");
		}
	}
}
