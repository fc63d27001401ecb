/*
 * Image control with two extra bindable string properties, ImageUrl and DefaultImage, both one-way
 * with a null default; their setters skip unchanged values and raise a property-changed
 * notification after each change.
 */
using System;
using Xamarin.Forms;

namespace Mobile.Core.Controls
{
    public class WebImage : Image
    {
        public static readonly BindableProperty ImageUrlProperty = BindableProperty.Create("ImageUrl", typeof(string), typeof(WebImage), default(string), BindingMode.OneWay);
        public string ImageUrl
        {
            get
            {
                return (string)GetValue(ImageUrlProperty);
            }
            set
            {
                // Ordinal comparison, so setting the same text, or null over null, returns without
                // storing or notifying.
                if (string.Equals(ImageUrl, value))
                    return;
                SetValue(ImageUrlProperty, value);
                OnPropertyChanged("ImageUrl");
            }
        }

        public static readonly BindableProperty DefaultImageProperty = BindableProperty.Create("DefaultImage", typeof(string), typeof(WebImage), default(string), BindingMode.OneWay);
        public string DefaultImage
        {
            get
            {
                return (string)GetValue(DefaultImageProperty);
            }
            set
            {
                if (string.Equals(DefaultImage, value))
                    return;
                SetValue(DefaultImageProperty, value);
                OnPropertyChanged("DefaultImage");
            }
        }
    }
}
