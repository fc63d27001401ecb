/*
 * Body text entry at size 16, with family and attributes from the base defaults.
 */
using Xamarin.Forms;

namespace Mobile.Core.Styles.Fonts
{
	public class BodyFont : FontConfiguration
	{
		protected override double GetFontSize()
		{
			return 16;
		}
	}
}
