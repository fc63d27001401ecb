/*
 * Shows a paged list of customer wall items whose rows open related pages when tapped. The
 * constructor puts up a loading layout; OnInitializing loads the first page, and only after that
 * succeeds does OnInitializingSuccessAsync swap in the real content, while a failure leaves the
 * loader in place and shows an alert. The list and an empty-state layout both bind to WallItems,
 * so the content follows the data without further calls. Further pages are fetched when a cell
 * broadcasts "CellAppearing", and the page listens for that message only between OnAppearing and
 * OnDisappearing.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Mobile.Core.Converters;
using Mobile.Core.Models;
using Mobile.Core.Resources;
using Mobile.Core.ViewModels;
using Xamarin.Forms;

namespace Mobile.Core.Views
{
    /** Layout Hierarchy
     * (1) - Content
     */
    public class CustomerWallListView : AuthenticatedContentPage<CustomerWallListViewModel>
    {
        public CustomerWallListView()
        {
            Title = Labels.BusinessActivities;
            Padding = 0;

            // Stays on screen until the first load has succeeded and OnInitializingSuccessAsync
            // replaces it.
            Content = new LoadingLayout(); // Show loading layout as a page loads
        }

        protected override async void OnInitializing()
        {
            base.OnInitializing();

            try
            {
                // The first load passes false; the paging handler in OnAppearing passes true when
                // it asks for more rows.
                await ViewModel.GetCustomerWallItemsAsync(false);
                await OnInitializingSuccessAsync();
            }
            catch (System.Exception ex)
            {
                this.LogWithAlert(ex, Labels.Error_LoadingListFailed);
            }
        }

        protected override async Task OnInitializingSuccessAsync()
        {
            var contentLayout = new RelativeLayout
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand
            };

            #region (1) Content

            // Wall items ListView
            var listView = new ListView
            {
                HasUnevenRows = true,
                ItemTemplate = new DataTemplate(typeof(CustomerWallListItemCell)),
                SeparatorColor = App.Colors.Divider,
                BackgroundColor = App.Colors.Secondary
            };
            listView.SetBinding(ListView.ItemsSourceProperty, "WallItems");

            #region List Item Events

            listView.ItemTapped += async (sender, e) =>
            {
                CustomerWallItem item = e.Item as CustomerWallItem;

                if (item != null)
                {
                    // The entry type comes from Field1 without regard to case, and any value other
                    // than "enroll" or "rank" only clears the selection. Either case navigates
                    // only when Field2 parses as an integer: "1234" opens CustomerView for
                    // customer 1234, while an empty or non-numeric Field2 leaves the user on this
                    // page.
                    switch (item.Field1.ToLower())
                    {
                        case "enroll":
                            int customerId = 0;
                            if (int.TryParse(item.Field2, out customerId))
                            {
                                await App.Navigation.PushAsync(new CustomerView(customerId));
                            }
                            break;
                        case "rank":
                            int param = 0;
                            if (int.TryParse(item.Field2, out param))
                            {
                                // The parsed value only gates navigation; the rank list is opened
                                // for the item's own CustomerID with an empty second argument.
                                await App.Navigation.PushAsync(new RankListView(item.CustomerID, ""));
                            }                            
                            break;                        
                    }
                }

                ((ListView)sender).SelectedItem = null;
            };

            #endregion

            // The list shows only when WallItems is a List<CustomerWallItem> with at least one
            // row. Together with the empty view's converter, a null or non-List value hides both
            // views and leaves a blank page.
            listView.SetBinding(IsVisibleProperty, new Binding
            {
                Path = "WallItems",
                Converter = new ValueConverter<bool>(value => (value is List<CustomerWallItem> && ((List<CustomerWallItem>)value).Count > 0))
            });

            contentLayout.Children.Add(listView,
                xConstraint: Constraint.Constant(0),
                yConstraint: Constraint.Constant(0),
                widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                heightConstraint: Constraint.RelativeToParent(parent => parent.Height));

            // Empty ListView
            var emptyView = new EmptyListLayout(Labels.NoNotificationsFound, "emptylist_alerts.png", false, 100);
            emptyView.SetBinding(IsVisibleProperty, new Binding
            {
                Path = "WallItems",
                Converter = new ValueConverter<bool>((value) => (value is List<CustomerWallItem> && ((List<CustomerWallItem>)value).Count == 0))
            });
            // The empty view copies the list's frame, so the two views swap in the same place.
            contentLayout.Children.Add(emptyView,
                xConstraint: Constraint.RelativeToView(listView, (parent, sibling) => sibling.X),
                yConstraint: Constraint.RelativeToView(listView, (parent, sibling) => sibling.Y),
                widthConstraint: Constraint.RelativeToView(listView, (parent, sibling) => sibling.Width),
                heightConstraint: Constraint.RelativeToView(listView, (parent, sibling) => sibling.Height));

            Content = contentLayout;

            #endregion
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            #region Subscribe - CellAppearing

            // Subscribing here and unsubscribing in OnDisappearing means cells that appear while
            // another page is on top trigger no loads, and coming back to this page does not add a
            // second handler.
            MessagingCenter.Subscribe<CustomerWallListItemCell, int>
            (this, "CellAppearing", async (sender, id) =>
            {
                // Both checks must hold: the appearing cell's ID equals the last loaded ID and
                // the pages loaded so far are all full. For example, with 25 rows loaded and the
                // twenty-fifth cell appearing, the next page is requested.
                if (id == ViewModel.LastID && ViewModel.WallItems.Count % ViewModel.RowCount == 0)
                {
                    try
                    {
                        await ViewModel.GetCustomerWallItemsAsync(true);
                    }
                    catch (System.Exception ex)
                    {
                        // A failed page load is reported but leaves the rows already shown
                        // untouched.
                        this.LogWithAlert(ex, Labels.Error_LoadingListFailed);
                    }
                }
            });

            #endregion
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            MessagingCenter.Unsubscribe<CustomerWallListItemCell, int>(this, "CellAppearing");
        }
    }
}
