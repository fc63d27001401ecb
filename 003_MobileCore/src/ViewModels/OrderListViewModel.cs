using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Mobile.Core.Models;
using Mobile.Core.Views;
using Xamarin.Forms;

namespace Mobile.Core.ViewModels
{
    /// <summary>
    /// The member's order history, newest first, read a page at a time: the first page on loading
    /// and on refresh, the next one each time the list asks for more.
    /// </summary>
    public class OrderListViewModel : ViewModel
    {
        private ObservableCollection<OrderSummary> _orders;
        private int _currentPage;
        private ICommand _nextPageCommand;
        private ICommand _addOrderCommand;

        public ObservableCollection<OrderSummary> Orders
        {
            get { return _orders; }
            set
            {
                if (Equals(_orders, value)) return;
                _orders = value;
                OnPropertyChanged();
            }
        }

        public async Task GetOrdersAsync()
        {
            IsBusy = true;
            try
            {
                _currentPage = 0;
                Orders = new ObservableCollection<OrderSummary>(await App.DataService.GetCustomerOrderSummariesAsync(App.Identity.CustomerID, _currentPage));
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

        public Task RefreshDataAsync()
        {
            return GetOrdersAsync();
        }

        /// <summary>
        /// Appends the next page; a request made while a page is loading is dropped.
        /// </summary>
        public ICommand NextPageCommand
        {
            get
            {
                return _nextPageCommand ?? (_nextPageCommand = new Command(async () =>
                {
                    if (IsBusy || Orders == null) return;
                    IsBusy = true;
                    try
                    {
                        var orders = await App.DataService.GetCustomerOrderSummariesAsync(App.Identity.CustomerID, _currentPage + 1);
                        foreach (var order in orders)
                            Orders.Add(order);
                        // An empty page leaves the counter, so the next request asks for it again.
                        if (orders.Length > 0) _currentPage++;
                    }
                    catch (Exception exception)
                    {
                        await SetDataError(exception);
                    }
                    finally
                    {
                        IsBusy = false;
                    }
                }));
            }
        }

        /// <summary>
        /// A new order starts in the shop.
        /// </summary>
        public ICommand AddOrderCommand
        {
            get
            {
                return _addOrderCommand ?? (_addOrderCommand = new Command(async () => await App.Navigation.PushAsync(new ItemCategoryListView())));
            }
        }
    }
}
