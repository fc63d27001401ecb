/*
 * Third heading level at size 34, otherwise the base defaults.
 */
using Xamarin.Forms;

namespace Mobile.Core.Styles.Fonts
{
	public class Heading3Font : FontConfiguration
	{
		protected override double GetFontSize()
		{
			return 34;
		}
	}
}
