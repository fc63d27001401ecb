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
    public class ItemCategoryListViewModel : ShopListViewModel<WebCategoryViewModel, ItemCategoryListItemCell>
    {
        /// <summary>
        /// The categories are read from the server on every call, refresh or not.
        /// </summary>
        public Task GetListItemsAsync(bool refresh)
        {
            return LoadAsync(async () =>
            {
                var categoryID = App.Identity.Market.Configurations.Orders.CategoryID;
                var categories = await App.DataService.GetItemCategoriesAsync(categoryID);
                return categories.Select(c => new WebCategoryViewModel(c)).ToList();
            });
        }

        protected override Page PageFor(WebCategoryViewModel row)
        {
            return new ItemListView(row.WebCategory);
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
