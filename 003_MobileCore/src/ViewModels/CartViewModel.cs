/*
 * Cart page state. GetCartAsync opens the signed-in customer's stored order cart and turns its
 * lines into line view models, priced by the market's order configuration in one fetch for the
 * distinct item IDs. Quantity changes and removals are written back through the ShoppingCart held
 * in _cart, so GetCartAsync must run before UpdateItemQuantityAsync or RemoveItemFromCartAsync.
 * The count and subtotal are computed from Items on every read, and change notices for them are
 * raised whenever the list or a stored quantity changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Mobile.Core.Markets;
using Mobile.Core.Models;
using Mobile.Core.Views;
using Xamarin.Forms;

namespace Mobile.Core.ViewModels
{
    /// <summary>
    /// The signed-in member's order cart: its lines priced for the member's market, with the count
    /// of units and their subtotal.
    /// </summary>
    public class CartViewModel : ViewModel
    {
        /// <summary>
        /// Replaced on every GetCartAsync, so later writes go to the newest instance, opened for
        /// the customer signed in at that time.
        /// </summary>
        private ShoppingCart _cart;
        private List<CartItemViewModel> _items = new List<CartItemViewModel>();
        private ICommand _viewProductCommand;

        public List<CartItemViewModel> Items
        {
            get { return _items; }
            set
            {
                _items = value;
                OnPropertyChanged();
                // The count and subtotal derive from the list, so a new list must announce them
                // too.
                OnTotalsChanged();
            }
        }

        public int CartItemsCount
        {
            // Quantities are decimal, and the cast truncates the sum toward zero: 1.5 plus 2 gives
            // 3.
            get { return (int)Items.Sum(i => i.Quantity); }
        }

        public decimal CartItemsSubtotal
        {
            // A line with price 0 adds nothing: 2 at 9.99 plus 1 at 0 gives 19.98.
            get { return Items.Sum(i => i.Price * i.Quantity); }
        }

        /// <summary>
        /// Opens the page of the item whose ID is the parameter.
        /// </summary>
        public ICommand ViewProductCommand
        {
            get
            {
                // Built once and cached, so every read returns the same command instance.
                return _viewProductCommand ?? (_viewProductCommand = new Command<int>(async itemID =>
                    await App.Navigation.PushAsync(new ItemView(itemID))));
            }
        }

        public async Task GetCartAsync()
        {
            IsBusy = true;
            try
            {
                _cart = new ShoppingCart(App.Identity.CustomerID, ShoppingCartItemType.Order);
                // If this call fails, Items keeps its previous list while _cart already refers to
                // the new cart.
                Items = await CartItemViewModel.GetItemsAsync(_cart.Items, App.Identity.Market.Configurations.Orders);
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
        /// Stores the quantity that the line's view model now holds.
        /// </summary>
        public Task UpdateItemQuantityAsync(Guid id)
        {
            // Copies the quantity already changed on the line's view model into the matching
            // stored line. If either one is missing, nothing is saved and no totals notice is
            // raised.
            var item = Items.FirstOrDefault(i => i.ID == id);
            var line = _cart.Items.FirstOrDefault(l => l.ID == id);
            if (item != null && line != null)
            {
                line.Quantity = item.Quantity;
                _cart.SaveChanges();
                // The list itself is unchanged, so only the totals are announced.
                OnTotalsChanged();
            }
            return Task.FromResult(0);
        }

        public Task RemoveItemFromCartAsync(Guid id)
        {
            _cart.Remove(id);
            _cart.SaveChanges();
            // A new list rather than an in-place removal, so the Items setter runs and both the
            // view and the totals refresh.
            Items = Items.Where(i => i.ID != id).ToList();
            return Task.FromResult(0);
        }

        private void OnTotalsChanged()
        {
            OnPropertyChanged(nameof(CartItemsCount));
            OnPropertyChanged(nameof(CartItemsSubtotal));
        }
    }

    /// <summary>
    /// One cart line with its item's description, picture, price and volume.
    /// </summary>
    public class CartItemViewModel : ViewModel
    {
        private decimal _quantity;

        public Guid ID { get; set; }
        public int ItemID { get; set; }
        public string ImageUrl { get; set; }
        public string ItemDescription { get; set; }
        public decimal Price { get; set; }
        public decimal BusinessVolume { get; set; }

        public decimal Quantity
        {
            get { return _quantity; }
            set
            {
                // Setting the same value raises no notice.
                if (_quantity == value) return;
                _quantity = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The lines with their items as priced under the configuration; a line whose item the
        /// configuration doesn't price keeps no price.
        /// </summary>
        public static async Task<List<CartItemViewModel>> GetItemsAsync(IEnumerable<ShoppingCartItem> lines, IOrderConfiguration configuration)
        {
            // Read into a list once, because the lines are enumerated twice: once for the IDs and
            // once for the view models.
            var cartLines = lines.ToList();
            // Duplicate item IDs are requested once: lines for items 5, 5 and 7 ask for {5, 7}.
            var items = await App.DataService.GetItemsAsync(cartLines.Select(l => l.ItemID).Distinct().ToArray(), configuration);
            return cartLines.Select(line =>
            {
                // A line whose item is missing from the result takes a new Item's values instead
                // of being dropped, so every stored line still shows. If the result holds
                // duplicates, the first match wins.
                var item = items.FirstOrDefault(i => i.ItemID == line.ItemID) ?? new Item();
                return new CartItemViewModel
                {
                    ID = line.ID,
                    ItemID = line.ItemID,
                    Quantity = line.Quantity,
                    ImageUrl = item.ImageUrl,
                    ItemDescription = item.ItemDescription,
                    Price = item.Price,
                    BusinessVolume = item.BusinessVolume
                };
            }).ToList();
        }
    }
}
