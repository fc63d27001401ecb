/*
 * Small text entry at size 14, the same as the base default.
 */
namespace Mobile.Core.Styles.Fonts
{
	public class SmallFont : FontConfiguration
	{
		protected override double GetFontSize()
		{
			return 14;
		}
	}
}
