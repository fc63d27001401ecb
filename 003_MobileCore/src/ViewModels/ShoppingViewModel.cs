using Mobile.Core.Models;
using Mobile.Core.Repositories;
using Mobile.Core.Resources;
using Mobile.Core.Views;
using Xamarin.Forms;

namespace Mobile.Core.ViewModels
{
    /// <summary>
    /// Base of the shop and checkout view models. They share one session of type T for the
    /// signed-in identity, loaded or created through ShoppingCartSessionRepository on first use, so
    /// a choice made on one page shows on the others. A page whose model allows it gets the cart
    /// toolbar item.
    /// </summary>
    public abstract class ShoppingViewModel<T> : ViewModel
        where T : ShoppingCartSession, new()
    {
        private static T _session;
        private static Identity _sessionIdentity;

        public T ShoppingContext
        {
            get
            {
                // A new sign-in brings a new identity, and with it the session stored for it.
                if (_session == null || _sessionIdentity != App.Identity)
                {
                    _session = new ShoppingCartSessionRepository().GetCurrentSession<T>();
                    _sessionIdentity = App.Identity;
                }
                return _session;
            }
            set
            {
                _session = value;
                _sessionIdentity = App.Identity;
                OnPropertyChanged();
            }
        }

        public override Page Page
        {
            get { return base.Page; }
            set
            {
                base.Page = value;
                if (value != null && AllowViewCart())
                {
                    value.ToolbarItems.Add(new ToolbarItem { Text = Labels.YourCart, Command = new Command(async () => await App.Navigation.PushAsync(new CartView())) });
                }
            }
        }

        public virtual bool AllowSearch()
        {
            return true;
        }

        public virtual bool AllowViewCart()
        {
            return true;
        }
    }
}
