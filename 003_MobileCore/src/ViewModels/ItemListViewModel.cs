/*
 * GetListItemsAsync fetches the summaries of the items in WebCategory and maps each one to a row
 * with its ID, description and image, handing the loading to the base class's LoadAsync. PageFor
 * returns the item page for a tapped row. WebCategory must be set before loading.
 */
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
    public class ItemListViewModel : ShopListViewModel<WebItemViewModel, ItemListItemCell>
    {
        private WebCategory _webCategory;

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

        public Task GetListItemsAsync()
        {
            return LoadAsync(async () =>
            {
                var items = await App.DataService.GetItemSummariesAsync(WebCategory.WebCategoryID);
                // Only the ID, description and image of each summary are kept. Price is not part
                // of these rows.
                return items.Select(i => new WebItemViewModel
                {
                    ItemID = i.ItemID,
                    ItemDescription = i.ItemDescription,
                    ImageUrl = i.ImageUrl
                }).ToList();
            });
        }

        protected override Page PageFor(WebItemViewModel row)
        {
            return new ItemView(row.ItemID);
        }
    }

    public class WebItemViewModel : ViewModel
    {
        public int ItemID { get; set; }
        public string ItemDescription { get; set; }
        public string ImageUrl { get; set; }
    }
}
