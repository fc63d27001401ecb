/*
 * Second heading level at size 45, otherwise the base defaults.
 */
using Xamarin.Forms;

namespace Mobile.Core.Styles.Fonts
{
	public class Heading2Font : FontConfiguration
	{
		protected override double GetFontSize()
		{
			return 45;
		}
	}
}
