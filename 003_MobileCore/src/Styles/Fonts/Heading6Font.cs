/*
 * Smallest heading: size 14, the same as the base default, made distinct by bold attributes.
 */
using Xamarin.Forms;

namespace Mobile.Core.Styles.Fonts
{
	public class Heading6Font : FontConfiguration
	{
		protected override double GetFontSize()
		{
            return 14;
		}

		protected override FontAttributes GetFontAttributes()
		{
            return FontAttributes.Bold;
		}
	}
}
