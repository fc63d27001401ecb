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
    /// The items of one web category; a tapped item opens its page.
    /// </summary>
    public class ItemListViewModel : ShoppingViewModel<OrderSession>, IListViewViewModel
    {
        private WebCategory _webCategory;
        private List<WebItemViewModel> _listItems;

        public event EventHandler<ItemTappedEventArgs> ListItemTapped;

        public WebCategory WebCategory
        {
            get { return _webCategory; }
            set
            {
                if (Equals(_webCategory, value)) return;
                _webCategory = value;
                OnPropertyChanged();
            }
        }

        public List<WebItemViewModel> ListItems
        {
            get { return _listItems; }
            set
            {
                if (Equals(_listItems, value)) return;
                _listItems = value;
                OnPropertyChanged();
            }
        }

        public async Task GetListItemsAsync()
        {
            IsBusy = true;
            try
            {
                var items = await App.DataService.GetItemSummariesAsync(WebCategory.WebCategoryID);
                ListItems = items.Select(i => new WebItemViewModel
                {
                    ItemID = i.ItemID,
                    ItemDescription = i.ItemDescription,
                    ImageUrl = i.ImageUrl
                }).ToList();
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
            return new DataTemplate(typeof(ItemListItemCell));
        }

        public async void OnListItemTapped(object sender, ItemTappedEventArgs e)
        {
            var item = e.Item as WebItemViewModel;
            if (item == null) return;

            ListItemTapped?.Invoke(this, e);
            await App.Navigation.PushAsync(new ItemView(item.ItemID));
        }
    }

    public class WebItemViewModel : ViewModel
    {
        public int ItemID { get; set; }
        public string ItemDescription { get; set; }
        public string ImageUrl { get; set; }
    }
}
