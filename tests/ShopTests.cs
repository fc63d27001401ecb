using System.Linq;
using System.Threading.Tasks;
using Mobile.Core.Controls;
using Mobile.Core.Models;
using Mobile.Core.Resources;
using Mobile.Core.Views;
using Mobile.Tests.Support;
using Xamarin.Forms;
using Xunit;

namespace Mobile.Tests
{
    /// <summary>
    /// [E] The shop from the menu: categories, a category's items, an item's page and its add to cart.
    /// </summary>
    [Collection(AppFixture.Collection)]
    public class ShopTests : IClassFixture<AppFixture>
    {
        readonly AppFixture _app;

        public ShopTests(AppFixture app)
        {
            _app = app;
        }

        /// <summary>
        /// Waits for the page's list to be built, then taps the row whose item the text picks, as
        /// the phone's list reports a tap; gives the page that the tap opens.
        /// </summary>
        internal static async Task<Page> TapRowAsync(MasterView master, Page page, string text)
        {
            await AppHarness.WaitUntilAsync(() => page.Descendants<ListView>().Any());
            var list = page.Descendants<ListView>().Single();
            var cells = list.TemplatedItems.Cast<ViewCell>().ToList();
            var index = cells.FindIndex(c => c.View.Descendants<Label>().Any(l => l.Text == text));
            Assert.True(index >= 0, text + " is not listed");
            list.NotifyRowTapped(index, cells[index]);
            await AppHarness.WaitUntilAsync(() => master.CurrentPage() != page);
            return master.CurrentPage();
        }

        /// <summary>
        /// Opens a seeded item from the shop menu, through its category.
        /// </summary>
        internal static async Task<ItemView> OpenItemAsync(MasterView master, string category, string item)
        {
            var shop = Assert.IsType<ItemCategoryListView>(master.OpenMenu(Labels.Shop));
            var items = Assert.IsType<ItemListView>(await TapRowAsync(master, shop, category));
            Assert.Equal(category, items.Title);
            var itemView = Assert.IsType<ItemView>(await TapRowAsync(master, items, item));
            // The page is built off the test's thread; its last binding is the item's details.
            await AppHarness.WaitUntilAsync(() => itemView.Descendants<Label>().Any(l => l.Text == item) && !string.IsNullOrEmpty(itemView.Descendants<Label>().Last().Text));
            return itemView;
        }

        internal static void AddToCart(ItemView itemView)
        {
            itemView.Descendants<Button>().First(b => ((FileImageSource)b.ImageSource)?.File == "button_addtocart.png").SendClicked();
        }

        [Fact]
        public void AnItemAddedTwiceFromItsPageIsOneCartLineOfTwo() => MainThread.Run(async () =>
        {
            var master = await _app.SignInToMasterAsync();
            var itemView = await OpenItemAsync(master, "Skin Care", "Radiance Daily Serum");

            // The distributor's US price (price type 3) of SK100.
            var labels = itemView.Descendants<Label>().Select(l => l.Text).ToList();
            Assert.Contains(string.Format(Labels.SKUFormat, "SK100"), labels);
            Assert.Contains(itemView.Descendants<Button>(), b => b.Text == "$39.95");

            AddToCart(itemView);
            AddToCart(itemView);

            var line = Assert.Single(App.ShoppingCartRepository.GetItems(App.Identity.CustomerID, ShoppingCartItemType.Order));
            Assert.Equal(1, line.ItemID);
            Assert.Equal("SK100", line.ItemCode);
            Assert.Equal(2, line.Quantity);

            // The shop's cart toolbar item opens the cart, which holds the two.
            itemView.ToolbarItems.Single(t => t.Text == Labels.YourCart).Command.Execute(null);
            await AppHarness.WaitUntilAsync(() => master.CurrentPage() is CartView);
            var cartView = (CartView)master.CurrentPage();
            await AppHarness.WaitUntilAsync(() => cartView.Descendants<Label>().Any(l => l.Text == string.Format(Labels.CartSummaryFormat, 2, Labels.Items.ToLowerInvariant())));
        });

        [Fact]
        public void TheMexicanMembersCategoryListsItemsAtTheMarketsPrices() => MainThread.Run(async () =>
        {
            // Her own price type (2) has no Mexican prices; the app's Mexico settings ask for type 3 in mxp.
            var master = await _app.SignInToMasterAsync("100021", "demo-lucia");
            var itemView = await OpenItemAsync(master, "Cuidado de la piel", "Radiance Daily Serum");
            Assert.Contains(itemView.Descendants<Button>(), b => b.Text == "$699.00");
        });

        [Fact]
        public void ACategoryWithoutItemsShowsTheEmptyListLayout() => MainThread.Run(async () =>
        {
            var master = await _app.SignInToMasterAsync();
            var shop = master.OpenMenu(Labels.Shop);
            var items = Assert.IsType<ItemListView>(await TapRowAsync(master, shop, "Business Tools"));

            await AppHarness.WaitUntilAsync(() => items.Descendants<EmptyListLayout>().Any());
            Assert.True(items.Descendants<EmptyListLayout>().Single().IsVisible);
            Assert.False(items.Descendants<ListView>().Single().IsVisible);
            Assert.Contains(items.Descendants<Label>(), l => l.Text == Labels.NoItemsFound);
        });
    }
}
