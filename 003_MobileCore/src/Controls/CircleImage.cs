using Xamarin.Forms;

namespace Mobile.Core.Controls
{
    /// <summary>
    /// A round picture with a ring; the platform renderer clips it. It shows ImageUrl, or
    /// DefaultImage while there is none.
    /// </summary>
    public class CircleImage : Image
    {
        private string _defaultImage;
        private string _imageUrl;

        public Color StrokeColor { get; set; }
        public double StrokeThickness { get; set; }

        public string DefaultImage
        {
            get { return _defaultImage; }
            set
            {
                _defaultImage = value;
                UpdateSource();
            }
        }

        public string ImageUrl
        {
            get { return _imageUrl; }
            set
            {
                _imageUrl = value;
                UpdateSource();
            }
        }

        private void UpdateSource()
        {
            if (!string.IsNullOrEmpty(_imageUrl))
                Source = ImageSource.FromUri(new System.Uri(_imageUrl));
            else if (!string.IsNullOrEmpty(_defaultImage))
                Source = ImageSource.FromFile(_defaultImage);
        }
    }
}
