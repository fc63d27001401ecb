/*
 * Shows the orders list behind a loading placeholder until the view model's first fetch succeeds.
 * OnInitializing asks the view model for orders and builds the real layout only when no data error
 * is reported. The list and an empty-state view share one frame, and each one's visibility comes
 * from the Orders value. The Add toolbar button is added on every appearance and removed on every
 * disappearance.
 */
using System;
using Xamarin.Forms;
using System.Threading.Tasks;
using Mobile.Core.Controls;
using Mobile.Core.Models;
using Mobile.Core.Converters;

namespace Mobile.Core.Views
{
	public class OrderListView  : AuthenticatedContentPage<ViewModels.OrderListViewModel>
	{
	    public OrderListView()
		{
			Title = Core.Resources.Labels.Orders;
		    Content = new LoadingLayout();
		}

	    protected override async void OnInitializing()
		{
			base.OnInitializing();

            try
            {
                await ViewModel.GetOrdersAsync();

                // On a data error the method returns without replacing Content, so the loading
                // layout set in the constructor stays on screen.
                if (ViewModel.IsDataError)
                {
                    return;
                }

                await OnInitializingSuccessAsync();
            }
            catch (Exception e)
            {
                OnInitializingError(e);
            }
		}

        protected override async Task OnInitializingSuccessAsync()
		{
			var layout = new RelativeLayout() {
				HorizontalOptions = LayoutOptions.StartAndExpand,
				VerticalOptions = LayoutOptions.StartAndExpand
			};

			// Rows have a fixed height of 92 and recycle their cells, and loading further pages is
			// handed to the view model's NextPageCommand.
			var list = new Controls.LazyListView(ListViewCachingStrategy.RecycleElement) {
				RowHeight = 92,
				ItemTemplate = new DataTemplate(typeof(OrderListItemCell)),
				IsPullToRefreshEnabled = true,
				LoadMoreCommand = ViewModel.NextPageCommand
			};
			list.SetBinding(ListView.ItemsSourceProperty, "Orders");
			// The selection is cleared after every tap, whether navigation succeeded or failed, so
			// the row does not stay highlighted.
			list.ItemTapped += async (sender, e) => {
				var item = e.Item as Models.OrderSummary;
				if (item != null) {
					try {
						await App.Navigation.PushAsync(new OrderDetailView(item.OrderID));
					} catch(Exception ex) {
						this.LogWithAlert(ex, Core.Resources.Labels.Error_LoadingListFailed);
					}
				}

				((Controls.LazyListView)sender).SelectedItem = null;
			};
			// EndRefresh stops the pull-to-refresh indicator only after the view model's refresh
			// has finished.
			list.RefreshCommand = new Command(async () => {
				await ViewModel.RefreshDataAsync();
				list.EndRefresh();
			});
			// The list is visible only when Orders is a non-empty
			// ObservableCollection<OrderSummary>; null or any other type hides it. The converter
			// reruns when Orders itself is reported changed, not when items change inside the same
			// collection.
			list.SetBinding(ListView.IsVisibleProperty, new Binding("Orders", converter: new ValueConverter<bool>((value) => {
					var items = value as System.Collections.ObjectModel.ObservableCollection<Models.OrderSummary>;
					return items != null && items.Count > 0;
			})));
			layout.Children.Add(list, Constraint.Constant(0), Constraint.Constant(0), Constraint.RelativeToParent((parent) => { return parent.Width; }), Constraint.RelativeToParent((parent) => { return parent.Height; }));

			var emptyView = new EmptyListLayout(Core.Resources.Labels.NoOrdersFound, "emptylist_orders.png");
			emptyView.HorizontalOptions = LayoutOptions.FillAndExpand;
			emptyView.VerticalOptions = LayoutOptions.FillAndExpand;
			// The empty view is given the view model as its binding context explicitly; the list
			// relies on the context it inherits.
			emptyView.BindingContext = ViewModel;
			// IsVisibleProperty here is the inherited VisualElement property, so this binds the
			// layout's own visibility. It is shown only for a non-null, empty collection, which
			// means a null Orders hides both views.
			emptyView.SetBinding(ListView.IsVisibleProperty, new Binding("Orders", converter: new ValueConverter<bool>((value) => {
					var items = value as System.Collections.ObjectModel.ObservableCollection<Models.OrderSummary>;
					return items != null && items.Count == 0;
			})));
			// Copying the list's X, Y, Width and Height places the empty view exactly over the
			// list.
			layout.Children.Add(emptyView,
				Constraint.RelativeToView(list, (parent, sibling) => { return sibling.X; }),
				Constraint.RelativeToView(list, (parent, sibling) => { return sibling.Y; }),
				Constraint.RelativeToView(list, (parent, sibling) => { return sibling.Width; }),
				Constraint.RelativeToView(list, (parent, sibling) => { return sibling.Height; })
			);

			Content = layout;
		}

        protected override void OnAppearing()
        {
            base.OnAppearing();

            var toolbarItem = new ToolbarItem()
            {
                Icon = "toolbar_add.png",
                Text = Core.Resources.Labels.Add,
                Order = ToolbarItemOrder.Primary,
                BindingContext = ViewModel
            };
            toolbarItem.Bind(MenuItem.CommandProperty, "AddOrderCommand");
            ToolbarItems.Add(toolbarItem);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Clearing here keeps OnAppearing from stacking a second Add button each time the page
            // reappears.
            ToolbarItems.Clear();
        }
	}
}
