/*
 * Shows the items of one web category as a page, with a loading placeholder first. Once the view
 * model has fetched the items without a data error, the page builds a list and an empty-state
 * panel that cover the same area. Bindings on ListItems control which one is visible: the list
 * shows when the collection has entries and the panel shows when it is empty. Item templates and
 * tap handling come from the view model when it implements IListViewViewModel.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Xamarin.Forms;
using Mobile.Core.ViewModels;
using Mobile.Core.Controls;
using Mobile.Core.Models;
using Mobile.Core.Converters;
using Mobile.Core.Resources;
using System.Collections;

namespace Mobile.Core.Views
{
	public class ItemListView : AuthenticatedContentPage<ItemListViewModel>
	{
		public ItemListView(WebCategory webCategory)
		{
			// Set before Title, because Title reads the description back from the view model.
			ViewModel.WebCategory = webCategory;

			Title = ViewModel.WebCategory.WebCategoryDescription;
			Content = new LoadingLayout();
		}

		/// <summary>
		/// Any exception from fetching or building the page is caught here and passed to
		/// OnInitializingError. A data error returns without building the list.
		/// </summary>
		protected async override void OnInitializing()
		{
			base.OnInitializing();

			try {
				await ViewModel.GetListItemsAsync();

				if (ViewModel.IsDataError) {
					return;
				}

				await OnInitializingSuccessAsync();
			} catch(Exception ex) {
				this.OnInitializingError(ex);
			}
		}

		protected async override Task OnInitializingSuccessAsync()
		{
			var relativeLayout = new RelativeLayout {
				HorizontalOptions = LayoutOptions.StartAndExpand,
				VerticalOptions = LayoutOptions.StartAndExpand
			};

			var listView = new ListView {
				ItemsSource = ViewModel.ListItems,
				HasUnevenRows = true,
			}.Bind(
				VisualElement.IsVisibleProperty, "ListItems", (object value) => {
					// A null or non-list value counts as "no items", which hides the list.
					var items = value as IList;
					return (items != null && items.Count > 0);
				}
			);

			// Clearing SelectedItem on every tap keeps the tapped row from staying selected.
			listView.ItemTapped += (object sender, ItemTappedEventArgs e) => {
				((ListView)sender).SelectedItem = null;
			};

			var viewModel = (ViewModel as IListViewViewModel);
			if (viewModel != null) {
				listView.ItemTemplate = viewModel.GetListViewDataTemplate();
				// Added after the clearing handler, so the selection is already cleared when the
				// view model's handler runs.
				listView.ItemTapped += viewModel.OnListItemTapped;
			}

			relativeLayout.Children.Add(
				listView,
				Constraint.Constant (0),
				Constraint.Constant (0),
				Constraint.RelativeToParent ((parent) => parent.Width),
				Constraint.RelativeToParent ((parent) => parent.Height)
			);

			var emptyListLayout = new EmptyListLayout(Labels.NoItemsFound, "emptylist_orders.png") {
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
			};

			emptyListLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding {
				Path = "ListItems",
				Converter = new ValueConverter<bool>((value) => {
					var items = value as IList;
					return (items != null && items.Count == 0);
				})
			});

			// The empty panel copies the list's bounds so it overlays exactly the same area.
			relativeLayout.Children.Add(
				emptyListLayout,
				Constraint.RelativeToView(listView, (parent, sibling) => {
					return sibling.X;
				}),
				Constraint.RelativeToView (listView, (parent, sibling) => {
					return sibling.Y;
				}),
				Constraint.RelativeToView (listView, (parent, sibling) => {
					return sibling.Width;
				}),
				Constraint.RelativeToView (listView, (parent, sibling) => {
					return sibling.Height;
				})
			);

			Content = relativeLayout;
		}

	}

}
