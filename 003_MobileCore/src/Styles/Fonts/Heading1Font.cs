/*
 * Largest heading at size 56; family and attributes come from the base defaults.
 */
using Xamarin.Forms;

namespace Mobile.Core.Styles.Fonts
{
	public class Heading1Font : FontConfiguration
	{
		protected override double GetFontSize()
		{
			return 56;
		}
	}
}
