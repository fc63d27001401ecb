/*
 * Lead text at size 18, between Body's 16 and Heading5's 20.
 */
using Xamarin.Forms;

namespace Mobile.Core.Styles.Fonts
{
	public class LeadFont : FontConfiguration
	{
		protected override double GetFontSize()
		{
			return 18;
		}
	}
}
