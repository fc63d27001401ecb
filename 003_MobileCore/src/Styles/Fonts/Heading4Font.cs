/*
 * Fourth heading level at size 24, otherwise the base defaults.
 */
using Xamarin.Forms;

namespace Mobile.Core.Styles.Fonts
{
	public class Heading4Font : FontConfiguration
	{
		protected override double GetFontSize()
		{
			return 24;
		}
	}
}
