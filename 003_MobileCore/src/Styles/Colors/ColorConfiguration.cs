/*
 * Base color entry: Color calls the overridable GetColor on every read, transparent by default,
 * and converts implicitly to Color.
 */
using Xamarin.Forms;

namespace Mobile.Core.Styles.Colors
{
	public class ColorConfiguration : IColorConfiguration
	{
		public Color Color { get { return GetColor(); } }

		protected virtual Color GetColor()
		{
            return Color.Transparent;
		}

        public static implicit operator Color(ColorConfiguration color)
		{
			return color.Color;
		}
	}
}
