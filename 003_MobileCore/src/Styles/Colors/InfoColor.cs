/*
 * Fixed color returned for MaterialColors.Info whenever its Color is read.
 */
using Xamarin.Forms;

namespace Mobile.Core.Styles.Colors
{
	public class InfoColor : ColorConfiguration
	{
		protected override Color GetColor()
		{
			return Color.FromHex("#00BCD4");
		}
	}
}
