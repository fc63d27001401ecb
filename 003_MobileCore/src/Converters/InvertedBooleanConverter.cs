/*
 * Flips a boolean for bindings, in both directions; null or any non-bool counts as false and so
 * becomes true.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Mobile.Core.Converters
{
    public class InvertedBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool && (bool)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool && (bool)value);
        }
    }
}
