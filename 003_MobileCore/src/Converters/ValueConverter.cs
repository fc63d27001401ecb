/*
 * Wraps a function as a one-way binding converter: both constructors store it as a
 * value-and-parameter delegate, which Convert calls, ignoring target type and culture; ConvertBack
 * throws.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Mobile.Core.Converters
{
    /// <summary>
    /// A one-way converter made from a function of the bound value (and the converter
    /// parameter).
    /// </summary>
    public class ValueConverter<T> : IValueConverter
    {
        private readonly Func<object, object, T> _convert;

        public ValueConverter(Func<object, T> convert)
        {
            // Wrapping drops the parameter, so Convert calls both kinds of function the same way.
            _convert = (value, parameter) => convert(value);
        }

        public ValueConverter(Func<object, object, T> convert)
        {
            _convert = convert;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return _convert(value, parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
