/*
 * Base font entry whose properties call overridable getters on every read. The defaults are size
 * 14, Font.Default's family and attributes, and no formatter, unless a subclass overrides them.
 * Implicit conversions let an entry stand in wherever a Font, a size, a family name,
 * FontAttributes or a ValueConverter is expected.
 */
using Mobile.Core.Converters;
using Xamarin.Forms;

namespace Mobile.Core.Styles.Fonts
{
    public class FontConfiguration : IFontConfiguration
	{
        public string FontFamily { get { return GetFontFamily(); } }
        public double FontSize { get { return GetFontSize(); } }
        public FontAttributes FontAttributes { get { return GetFontAttributes(); } }
        public ValueConverter<string> Formatter { get { return GetFormatter(); } }

        protected virtual string GetFontFamily() { return Font.Default.FontFamily; }
        protected virtual double GetFontSize() { return 14; }
        protected virtual FontAttributes GetFontAttributes() { return Font.Default.FontAttributes; }
        protected virtual ValueConverter<string> GetFormatter() { return null; }

		public static implicit operator Font(FontConfiguration font)
		{
            // Builds the Font from family and size, then applies the attributes, so a bold
            // subclass yields a bold Font.
            return Font.OfSize(font.FontFamily, font.FontSize).WithAttributes(font.FontAttributes);
		}

        public static implicit operator double(FontConfiguration font)
        {
            return font.FontSize;
        }

        public static implicit operator string(FontConfiguration font)
        {
            return font.FontFamily;
        }

        public static implicit operator FontAttributes(FontConfiguration font)
        {
            return font.FontAttributes;
        }

        public static implicit operator ValueConverter<string>(FontConfiguration font)
        {
            return font.Formatter;
        }
	}
}
