/*
 * Fixed color behind MaterialColors.Inverted; every read of Color returns it.
 */
using Xamarin.Forms;

namespace Mobile.Core.Styles.Colors
{
	public class InvertedColor : ColorConfiguration
	{
		protected override Color GetColor()
		{
			return Color.FromHex("#FDFDFD");
		}
	}
}
