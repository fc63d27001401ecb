/*
 * Button entry: bold, at the base size of 14, with a formatter that upper-cases text invariantly,
 * so "Buy now" becomes "BUY NOW". Null, empty or non-string input gives an empty string.
 */
using System;
using Xamarin.Forms;
using Mobile.Core.Converters;

namespace Mobile.Core.Styles.Fonts
{
	public class ButtonFont : FontConfiguration
	{
		protected override FontAttributes GetFontAttributes()
		{
			return FontAttributes.Bold;
		}

		protected override ValueConverter<string> GetFormatter()
		{
			return new ValueConverter<string>(value => (!string.IsNullOrEmpty(value as string) ? value.ToString().ToUpperInvariant() : string.Empty));
		}
	}
}
