/*
 * Fixed color behind MaterialColors.TextDanger, the same hex value as PrimaryColor.
 */
using Xamarin.Forms;

namespace Mobile.Core.Styles.Colors
{
    public class TextDangerColor : ColorConfiguration
	{
		protected override Color GetColor()
		{
            return Color.FromHex("#B20002");
		}
	}
}
