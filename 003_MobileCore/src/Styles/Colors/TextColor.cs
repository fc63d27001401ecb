/*
 * Fixed color behind MaterialColors.Text, replacing the transparent base default.
 */
using Xamarin.Forms;

namespace Mobile.Core.Styles.Colors
{
	public class TextColor : ColorConfiguration
	{
		protected override Color GetColor()
		{
			return Color.FromHex("#FFFFFF");
		}
	}
}
