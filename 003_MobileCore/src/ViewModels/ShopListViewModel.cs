using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Mobile.Core.Models;
using Xamarin.Forms;

namespace Mobile.Core.ViewModels
{
    /// <summary>
    /// A shop list: rows of type TRow shown in TCell cells; a tapped row opens its page.
    /// </summary>
    public abstract class ShopListViewModel<TRow, TCell> : ShoppingViewModel<OrderSession>, IListViewViewModel
        where TRow : class
        where TCell : Cell
    {
        private List<TRow> _listItems;

        public event EventHandler<ItemTappedEventArgs> ListItemTapped;

        public List<TRow> ListItems
        {
            get { return _listItems; }
            set
            {
                if (Equals(_listItems, value)) return;
                _listItems = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Fills ListItems with the rows that load gives; a failure is a data error.
        /// </summary>
        protected async Task LoadAsync(Func<Task<List<TRow>>> load)
        {
            IsBusy = true;
            try
            {
                ListItems = await load();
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

        /// <summary>
        /// The page that a tap on the row opens.
        /// </summary>
        protected abstract Page PageFor(TRow row);

        public DataTemplate GetListViewDataTemplate()
        {
            return new DataTemplate(typeof(TCell));
        }

        public async void OnListItemTapped(object sender, ItemTappedEventArgs e)
        {
            var row = e.Item as TRow;
            if (row == null) return;

            ListItemTapped?.Invoke(this, e);
            await App.Navigation.PushAsync(PageFor(row));
        }
    }
}
