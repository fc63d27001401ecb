using System;
using System.Globalization;
using Xamarin.Forms;

namespace Mobile.Core.Views
{
    /// <summary>
    /// Shows a number from 0 to 100 as a whole percentage, e.g. 42.4 as "42%".
    /// </summary>
    public class PercentageValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value == null ? string.Empty : string.Format("{0:0}%", System.Convert.ToDecimal(value));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
