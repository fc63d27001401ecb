/*
 * Turns a bound number into currency text by reading the market's currency code from App.Identity
 * on every conversion; converting back to a number is not supported.
 */
using System;
using System.Globalization;
using Mobile.Core.Utilities;
using Xamarin.Forms;

namespace Mobile.Core.Converters
{
    /// <summary>
    /// Shows an amount in the currency of the signed-in member's market.
    /// </summary>
    public class CurrencySignConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null) return string.Empty;
            // App.Identity must be set, or this line throws NullReferenceException.
            var currencyCode = App.Identity.Market.Configurations.Orders.CurrencyCode;
            return System.Convert.ToDecimal(value).ToString("C", FormattingUtil.GetCurrencyFormatProvider(currencyCode));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
