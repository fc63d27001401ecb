using System;
using System.Globalization;
using Xamarin.Forms;

namespace Mobile.Core.Converters
{
    /// <summary>
    /// Shows an editor field's value as text and hands the edited text back unchanged.
    /// </summary>
    public class DefaultEditorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value == null ? string.Empty : value.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
