/*
 * Maps a bool binding value to an image file name: qualified.png for true, unqualified.png for
 * false. Binding works one way only, since ConvertBack throws.
 */
namespace Mobile.Core.Views
{
	using System;
	using System.Globalization;
	using Xamarin.Forms;

	public class SuccessErrorValueConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return (bool)value ? "qualified.png" : "unqualified.png";
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
