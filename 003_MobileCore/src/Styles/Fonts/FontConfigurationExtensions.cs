/*
 * Line height comes from GlobalUtilities.CalculateLineHeight with the font's size and a second
 * argument of 1.
 */
using Xamarin.Forms;

namespace Mobile.Core.Styles.Fonts
{
	public static class FontConfigurationExtensions
	{
		#region Metrics
        public static double LineHeight(this FontConfiguration font)
		{
			return GlobalUtilities.CalculateLineHeight(font.FontSize, 1);
		}
		#endregion
	}
}
