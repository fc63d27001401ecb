/*
 * Fifth heading level at size 20, otherwise the base defaults.
 */
using Xamarin.Forms;

namespace Mobile.Core.Styles.Fonts
{
	public class Heading5Font : FontConfiguration
	{
		protected override double GetFontSize()
		{
            return 20;
		}
	}
}
