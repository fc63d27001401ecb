/*
 * Shade helpers for any color entry. Dark, Darker and Darkest lower luminosity by 0.1, 0.25 and
 * 0.4 through Darken, and Light, Lighter and Lightest raise it by the same steps through Lighten.
 * All of them work through Xamarin.Forms Color.AddLuminosity on the entry's current Color.
 */
using Xamarin.Forms;

namespace Mobile.Core.Styles.Colors
{
	public static class ColorConfigurationExtensions
	{
		public static Color Dark(this ColorConfiguration color)
		{
			return Darken(color, 0.1);
		}

		public static Color Darker(this ColorConfiguration color)
		{
			return Darken(color, 0.25);
		}

		public static Color Darkest(this ColorConfiguration color)
		{
			return Darken(color, 0.4);
		}

		/// <summary>
		/// Passes the negated interval to AddLuminosity, e.g. 0.25 becomes -0.25.
		/// </summary>
		public static Color Darken(this ColorConfiguration color, double interval = 0.1)
		{
			return color.Color.AddLuminosity(-interval);
		}

		public static Color Light(this ColorConfiguration color)
		{
            return Lighten(color, 0.1);
		}

		public static Color Lighter(this ColorConfiguration color)
		{
            return Lighten(color, 0.25);
		}

		public static Color Lightest(this ColorConfiguration color)
		{
            return Lighten(color, 0.4);
		}

		public static Color Lighten(this ColorConfiguration color, double interval = 0.1)
		{
            return color.Color.AddLuminosity(interval);
		}
	}
}
