using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Mobile.Core.Models;
using Mobile.Core.Views;
using Xamarin.Forms;

namespace Mobile.Core.ViewModels
{
    /// <summary>
    /// The shop's categories under the market's root category; a tapped category opens its items.
    /// </summary>
    public class ItemCategoryListViewModel : ShoppingViewModel<OrderSession>, IListViewViewModel
    {
        private List<WebCategoryViewModel> _listItems;

        public event EventHandler<ItemTappedEventArgs> ListItemTapped;

        public List<WebCategoryViewModel> ListItems
        {
            get { return _listItems; }
            set
            {
                if (Equals(_listItems, value)) return;
                _listItems = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The categories are read from the server on every call, refresh or not.
        /// </summary>
        public async Task GetListItemsAsync(bool refresh)
        {
            IsBusy = true;
            try
            {
                var categoryID = App.Identity.Market.Configurations.Orders.CategoryID;
                var categories = await App.DataService.GetItemCategoriesAsync(categoryID);
                ListItems = categories.Select(c => new WebCategoryViewModel(c)).ToList();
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

        public DataTemplate GetListViewDataTemplate()
        {
            return new DataTemplate(typeof(ItemCategoryListItemCell));
        }

        public async void OnListItemTapped(object sender, ItemTappedEventArgs e)
        {
            var category = e.Item as WebCategoryViewModel;
            if (category == null) return;

            ListItemTapped?.Invoke(this, e);
            await App.Navigation.PushAsync(new ItemListView(category.WebCategory));
        }
    }

    public class WebCategoryViewModel : ViewModel
    {
        public WebCategoryViewModel(WebCategory webCategory)
        {
            WebCategory = webCategory;
            WebCategoryDescription = webCategory.WebCategoryDescription;
        }

        public WebCategory WebCategory { get; set; }
        public string WebCategoryDescription { get; set; }
    }
}
