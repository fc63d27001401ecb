using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;


namespace Mobile.Core.Models
{
	/// <summary>
	/// Removal sets quantity to zero instead of deleting, so a save can delete the row.
	/// "CartUpdated" is sent after load and after save.
	/// </summary>
	public class ShoppingCart : BaseShoppingCart
	{
		// Constructor
		public ShoppingCart(int customerID, ShoppingCartItemType type)
			: base(
				customerID: customerID,
				type: type,
				repository: App.ShoppingCartRepository
			)
		{
			// Track changes
			this.ItemsLoaded += (sender, e) =>
			{
				// ToArray sends a copy, so subscribers never hold the live list.
				Xamarin.Forms.MessagingCenter.Send(this as object, "CartUpdated", e.Items.ToArray());
			};
		}

		protected override void UpdateItem(ShoppingCartItem existingItem, ShoppingCartItem newItem, List<ShoppingCartItem> items)
		{
			// Call base method to increment quantity
			base.UpdateItem(existingItem, newItem, items);
		}
		protected override void RemoveItem(ShoppingCartItem item, List<ShoppingCartItem> items)
		{
			// Do not remove the item; rather change the quantity to 0
			// so when we save the changes to the shopping cart, we
			// can actually delete this item from the database
			item.Quantity = 0;
		}

		protected override void OnShoppingCartSaved(ShoppingCartEventArgs e)
		{
			// Remove all items that have a quantity of 0
			// since this cart is not deleted in the datastore,
			// only the quantity is set to zero.
			foreach (var item in e.Items.Where(c => c.Quantity == 0).ToList())
			{
				this.ItemList.Remove(item);
			}

			// Call base
			base.OnShoppingCartSaved(e);

			// Broadcast message
			Xamarin.Forms.MessagingCenter.Send(this as object, "CartUpdated", this.ItemList.ToArray());
		}
		protected override void ClearItems(List<ShoppingCartItem> items)
		{
			// Call existing remove method to handle setting all quantity to zero
			this.Remove(items);
		}
	}
}
