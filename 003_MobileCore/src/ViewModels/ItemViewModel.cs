using System;
using System.Threading.Tasks;
using Mobile.Core.Models;

namespace Mobile.Core.ViewModels
{
    /// <summary>
    /// One item priced for the signed-in member's market, and the adding of it to the order cart.
    /// </summary>
    public class ItemViewModel : ShoppingViewModel<OrderSession>
    {
        private Item _item;

        public int ItemID { get; set; }

        public Item Item
        {
            get { return _item; }
            set
            {
                if (Equals(_item, value)) return;
                _item = value;
                OnPropertyChanged();
            }
        }

        public async Task GetItemAsync()
        {
            IsBusy = true;
            try
            {
                Item = await App.DataService.GetItemAsync(ItemID, App.Identity.Market.Configurations.Orders);
            }
            catch (Exception exception)
            {
                await SetDataError(exception);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Adds one of the item to the stored cart; a line already holding it grows by one.
        /// </summary>
        public void AddItemToCart()
        {
            var cart = new ShoppingCart(App.Identity.CustomerID, ShoppingCartItemType.Order);
            cart.Add(new ShoppingCartItem
            {
                CustomerID = App.Identity.CustomerID,
                ItemID = Item.ItemID,
                ItemCode = Item.ItemCode,
                Quantity = 1,
                Type = ShoppingCartItemType.Order
            });
            cart.SaveChanges();
        }
    }
}
