/*
 * Extends ListView so that scrolling the last item into view asks for more data by running
 * LoadMoreCommand, once its CanExecute allows it.
 */
using System.Collections;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace Mobile.Core.Controls
{
    /// <summary>
    /// A list that runs LoadMoreCommand when its last item comes into view.
    /// </summary>
    public class LazyListView : ListView
    {
        public static readonly BindableProperty LoadMoreCommandProperty =
            BindableProperty.Create(nameof(LoadMoreCommand), typeof(ICommand), typeof(LazyListView), null);

        public LazyListView(ListViewCachingStrategy cachingStrategy) : base(cachingStrategy)
        {
            ItemAppearing += OnItemAppearing;
        }

        public ICommand LoadMoreCommand
        {
            get { return (ICommand)GetValue(LoadMoreCommandProperty); }
            set { SetValue(LoadMoreCommandProperty, value); }
        }

        private void OnItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var items = ItemsSource as IList;
            // Works only when ItemsSource is an IList. The last item is matched by reference, so
            // with 20 items only the object at index 19 triggers a load.
            if (items == null || items.Count == 0 || e.Item != items[items.Count - 1]) return;

            // Repeated loads are held back only by the command's own CanExecute.
            if (LoadMoreCommand != null && LoadMoreCommand.CanExecute(null))
            {
                LoadMoreCommand.Execute(null);
            }
        }
    }
}
