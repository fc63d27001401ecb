/*
 * Builds the signed-in shell as a master-detail page, with a menu list on the master side and a
 * navigation page as the detail. The constructor registers itself as App.MasterPage, fills the
 * list from MenuItems and shows Home. Choosing a menu row clears the selection and calls
 * OpenAsync. OpenAsync closes the menu, then opens an external entry's address on the device,
 * pushes a modal page, or replaces the detail through ShowPage. ShowPage keeps App.Navigation
 * pointing at the detail's current navigation, so code that navigates through App.Navigation acts
 * on the page now shown.
 */
using System;
using System.Collections.Generic;
using Mobile.Core.Resources;
using Xamarin.Forms;

namespace Mobile.Core.Views
{
    /// <summary>
    /// The signed-in member's shell: a menu beside the page chosen from it. It is App.MasterPage, and
    /// App.Navigation is the navigation of its detail page, which starts on Home.
    /// </summary>
    public class MasterView : MasterDetailPage
    {
        /// <summary>
        /// The menu's entries, in order; each page that is brought in adds its entry here.
        /// </summary>
        public static List<INavigationListItem> MenuItems()
        {
            // Each entry holds a factory rather than a page, so a page is built only when its
            // entry is opened. The RanksProgress entry reads App.Identity, and the web entries
            // call App.DataService for their content, at that moment.
            return new List<INavigationListItem>
            {
                new NavigationListItem { Name = Labels.Home, Page = () => new HomeView() },
                new NavigationListItem { Name = Labels.Shop, Page = () => new ItemCategoryListView() },
                new NavigationListItem { Name = Labels.YourCart, Page = () => new CartView() },
                new NavigationListItem { Name = Labels.Orders, Page = () => new OrderListView() },
                new NavigationListItem { Name = Labels.MyAutoship, Page = () => new MyAutoshipView() },
                new NavigationListItem { Name = Labels.Leads, Page = () => new LeadListView() },
                new NavigationListItem { Name = Labels.Commissions, Page = () => new CommissionsListView() },
                new NavigationListItem { Name = Labels.CorporateMessages, Page = () => new PushNotificationListView() },
                new NavigationListItem { Name = Labels.Reports, Page = () => new Reports.ReportListView() },
                new NavigationListItem { Name = Labels.Events, Page = () => new EventListView() },
                new NavigationListItem { Name = Labels.BusinessActivities, Page = () => new CustomerWallListView() },
                new NavigationListItem { Name = Labels.RanksProgress, Page = () => new RankListView(App.Identity.CustomerID, App.Identity.FirstName) },
                new NavigationListItem { Name = Labels.Prospecting, Page = () => new ExternalWebView(App.DataService.GetProspectingContent()) },
                new NavigationListItem { Name = Labels.Genealogy, Page = () => new ExternalWebView(App.DataService.GetGenealogyContent()) },
                new NavigationListItem { Name = Labels.PersonalCustomers, Page = () => new ExternalWebView(App.DataService.GetPersonalCustomersContent()) },
                new NavigationListItem { Name = Labels.EZOrder, Page = () => new ExternalWebView(App.DataService.GetViewEZOrderContent()) },
                new NavigationListItem { Name = Labels.ShopNow, Page = () => new ExternalWebView(App.DataService.GetShopNowContent()) },
                new NavigationListItem { Name = Labels.ContactUs, Page = () => new ExternalWebView(App.DataService.GetContactUsContent()) },
                new NavigationListItem { Name = Labels.Settings, Page = () => new AccountPortalView() },
            };
        }

        public MasterView()
        {
            // This is set before the detail page is created, so App.MasterPage already refers to
            // this shell when HomeView is constructed below.
            App.MasterPage = this;

            // Each row binds Name to a label that fills the row's width, which pushes the
            // ContentView bound to Indicator to the right edge.
            var menu = new ListView
            {
                ItemsSource = MenuItems(),
                ItemTemplate = new DataTemplate(() => new ViewCell
                {
                    View = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Padding = App.Layouts.Margin,
                        Children =
                        {
                            App.Controls.PrimaryContentLabel().Bind(Label.TextProperty, nameof(INavigationListItem.Name))
                                .Set(label => label.HorizontalOptions = LayoutOptions.FillAndExpand),
                            new ContentView().Bind(ContentView.ContentProperty, nameof(INavigationListItem.Indicator))
                        }
                    }
                })
            };
            menu.ItemSelected += async (sender, e) =>
            {
                // Resetting SelectedItem below raises ItemSelected again with a null item, and
                // this return ignores that second event.
                if (e.SelectedItem == null) return;
                // Clearing the selection lets the same entry be chosen again later, since
                // ItemSelected fires only when the selection changes.
                menu.SelectedItem = null;
                // The handler is async void, so an exception from OpenAsync could not reach any
                // caller; it is logged here instead.
                try
                {
                    await OpenAsync((INavigationListItem)e.SelectedItem);
                }
                catch (Exception ex)
                {
                    App.Logger.Error(ex);
                }
            };

            Master = new ContentPage { Title = Labels.Menu, Content = menu };
            // The detail starts on Home, and ShowPage also sets App.Navigation for it.
            ShowPage(new HomeView());
        }

        /// <summary>
        /// An in-app page replaces the detail page, or is pushed modally over it; an external entry
        /// opens its address on the phone.
        /// </summary>
        private async System.Threading.Tasks.Task OpenAsync(INavigationListItem item)
        {
            // Closes the menu drawer before anything opens.
            IsPresented = false;
            // External entries never build a page; the address that external.Url() returns is
            // handed to the device to open.
            var external = item as ExternalNavigationListItem;
            if (external != null)
            {
                Device.OpenUri(new Uri(external.Url()));
                return;
            }

            // Every item that is not external is cast to NavigationListItem, and its factory
            // builds a new page on each open.
            var page = ((NavigationListItem)item).Page();
            // A modal page goes onto App.Navigation, which is the current detail's stack, so the
            // detail stays in place beneath it.
            if (item.IsModal)
                await App.Navigation.PushModalAsync(page);
            else
                ShowPage(page);
        }

        /// <summary>
        /// As HomeViewModel.NavigateToPage: a new navigation stack, and App.Navigation repointed at it.
        /// </summary>
        private void ShowPage(Page page)
        {
            // Each call replaces the detail with a new stack, so pages pushed on the old stack are
            // dropped along with it.
            Detail = new NavigationPage(page);
            // Without this line, App.Navigation would still point at the stack that was just
            // replaced.
            App.Navigation = Detail.Navigation;
        }
    }
}
