/*
 * Fixed color behind MaterialColors.Primary; TextDangerColor returns the same hex value.
 */
using Mobile.Core.Utilities;
using Xamarin.Forms;

namespace Mobile.Core.Styles.Colors
{
	public class PrimaryColor : ColorConfiguration
	{
		protected override Color GetColor()
		{
            return Color.FromHex("#B20002");
		}
	}
}
