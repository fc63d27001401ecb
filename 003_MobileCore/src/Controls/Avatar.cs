/*
 * Shows a customer's avatar in a white-stroked circle. The image is driven by CustomerID, which is
 * set directly or through a binding. The OnPropertyChanged override turns each CustomerID change
 * into an ImageUrl through Refresh, or clears it for 0. Cache is passed on to the URL builder.
 */
using Xamarin.Forms;
using System.Net.Http;
using Mobile.Core.Styles;
using Mobile.Core.Resources;
using Mobile.Core.Models;

namespace Mobile.Core.Controls
{
    public class Avatar : CircleImage
    {
        #region Properties

        /// <summary>
        /// Default 0 means no customer, which leaves ImageUrl null rather than showing a fetched
        /// avatar.
        /// </summary>
        public static readonly BindableProperty CustomerIDProperty = BindableProperty.Create("CustomerID", typeof(int), typeof(Avatar), 0, BindingMode.OneWay);

        private bool _cache;
        public bool Cache
        {
            get { return _cache; }
            set
            {
                if (_cache == value) return;
                _cache = value;
                OnPropertyChanged("Cache");
            }
        }

        public int CustomerID
        {
            get { return (int)GetValue(CustomerIDProperty); }
            set
            {
                if (CustomerID == value) return;
                SetValue(CustomerIDProperty, value);
                OnPropertyChanged("CustomerID");
            }
        }

        public string DefaultImageUrl
        {
            get { return "avatar.png"; }
        }
        #endregion

        public Avatar(bool cache = false)
        {
            Cache = cache;

            StrokeColor = Color.White;
            StrokeThickness = 3;
            DefaultImage = "avatar.png";
        }

        public Avatar(int customerID, bool cache = false) : this(cache)
        {

            CustomerID = customerID;

        }

        public Avatar(string bindingPath) : this(false)
        {

            // A binding writes through SetValue and skips the CLR setter, so the OnPropertyChanged
            // override is what reacts to bound updates.
            SetBinding(CustomerIDProperty, new Binding() { Path = bindingPath });
        }

        public Avatar(object bindingContext, string bindingPath) : this(bindingPath)
        {
            BindingContext = bindingContext;
        }

        /// <summary>
        /// Uses the current Cache value, but changing Cache alone does not rebuild the URL until
        /// this is called.
        /// </summary>
        public void Refresh()
        {
            ImageUrl = GlobalUtilities.GetCustomerAvatarUrl(CustomerID, GlobalUtilities.AvatarType.Default, Cache);
        }


        #region Events

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // For example, CustomerID 42 builds the avatar URL for 42, while 0 sets ImageUrl to
            // null.
            if (propertyName == CustomerIDProperty.PropertyName && CustomerID != 0)
                Refresh();
            else if (propertyName == CustomerIDProperty.PropertyName)
                ImageUrl = null;
        }
        #endregion
    }
}
