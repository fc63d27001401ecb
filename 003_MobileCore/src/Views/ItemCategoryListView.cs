/*
 * Shows a list of item categories, starting with a loading placeholder. OnInitializing fetches the
 * list through the view model and builds the real layout only if no data error is reported. The
 * layout stacks a ListView and an empty-state panel in the same frame. Their visibility bindings
 * on ListItems show one or the other.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Forms;

using Mobile.Core.Converters;
using Mobile.Core.ViewModels;

namespace Mobile.Core.Views {
    public class ItemCategoryListView : AuthenticatedContentPage <ItemCategoryListViewModel>
    {
		public ItemCategoryListView ()
		{
			Title = Core.Resources.Labels.Shop;

			// Load the LoadingLayout
			Content = new LoadingLayout ();
		}

		/// <summary>
		/// If IsDataError is set, the method returns and the LoadingLayout stays as Content.
		/// Exceptions from the fetch or the build go to OnInitializingError.
		/// </summary>
		protected override async void OnInitializing ()
		{
            base.OnInitializing ();

			try {
				// Fetch data
				await ViewModel.GetListItemsAsync (false);

				// If there is an error
				if (ViewModel.IsDataError) {
					return;
				}

				await OnInitializingSuccessAsync ();
			} catch (Exception exception) {
				OnInitializingError (exception);
			}
		}

		protected override async Task OnInitializingSuccessAsync ()
		{
			var layout = new RelativeLayout () {
				HorizontalOptions = LayoutOptions.StartAndExpand,
				VerticalOptions = LayoutOptions.StartAndExpand
			};

			var listView = new ListView () {
				HasUnevenRows = true,
				ItemsSource = ViewModel.ListItems
			}.Bind (VisualElement.IsVisibleProperty, "ListItems", (value) => {
				var list = value as System.Collections.IList;
				return list != null && list.Count > 0;
			});

			// Clear the selection when an item is tapped
			listView.ItemTapped += (sender, e) => {
				((ListView) sender).SelectedItem = null;
			};

			// A view model that does not implement IListViewViewModel leaves the list with no item
			// template and no tap handling.
			var model = ViewModel as IListViewViewModel;

			if (model != null) {
				listView.ItemTemplate = model.GetListViewDataTemplate ();
				listView.ItemTapped += model.OnListItemTapped;
			}

			layout.Children.Add (listView, xConstraint: Constraint.Constant (0), yConstraint: Constraint.Constant (0), widthConstraint: Constraint.RelativeToParent ((parent) => parent.Width), heightConstraint: Constraint.RelativeToParent ((parent) => parent.Height));

			// Show the empty state when there are no list items
			var emptyLayout = new EmptyListLayout (Core.Resources.Labels.NoItemCategoriesFound) {
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand
			};

			emptyLayout.SetBinding (VisualElement.IsVisibleProperty, new Binding () {
				Path = "ListItems",
				Converter = new ValueConverter<bool> ((value) => {
					var list = value as System.Collections.IList;
					return list != null && list.Count == 0;
				})
			});

			// Every constraint copies the list view's frame, so the empty panel sits exactly where
			// the list would be.
			layout.Children.Add (emptyLayout, xConstraint: Constraint.RelativeToView (listView, (parent, sibling) => sibling.X), yConstraint: Constraint.RelativeToView (listView, (parent, sibling) => sibling.Y), widthConstraint: Constraint.RelativeToView (listView, (parent, sibling) => sibling.Width), heightConstraint: Constraint.RelativeToView (listView, (parent, sibling) => sibling.Height));

			Content = layout;
		}
    }
}
