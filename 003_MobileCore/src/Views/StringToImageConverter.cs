/*
 * Turns a bound image file name into a file image source, giving null when the value is null,
 * empty or not a string; converting back throws NotSupportedException.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Mobile.Core.Views
{
    /// <summary>
    /// Turns the file name of an image into the image.
    /// </summary>
    public class StringToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var name = value as string;
            // The as cast above makes any non-string value null, so it also takes the null branch
            // rather than reaching FromFile.
            return string.IsNullOrEmpty(name) ? null : ImageSource.FromFile(name);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
