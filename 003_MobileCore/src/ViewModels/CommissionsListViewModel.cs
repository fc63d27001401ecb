/*
 * Builds a growing list of commissions for the signed-in customer. `GetCommissionsAsync` appends
 * the customer's commissions. `NextPageCommand` appends historical commissions one page at a time,
 * using `CurrentPage` as the page counter. Items are only ever added, so repeated calls append to
 * what is already shown.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Mobile.Core.Models;
using Xamarin.Forms;

namespace Mobile.Core.ViewModels
{
    public class CommissionsListViewModel : ViewModel
    {
        private ObservableCollection<ICommission> _commissions;
        /// <summary>
        /// Starts at 0, so the first `GetNextPage` call requests page 1.
        /// </summary>
        private int _currentPage;
        private ICommand _nextPageCommand;

        public CommissionsListViewModel()
        {
            Commissions = new ObservableCollection<ICommission>();

            // Commands are created in the constructor so bindings find `NextPageCommand` as soon
            // as the view model exists.
            RegisterCommands();
        }

        public ObservableCollection<ICommission> Commissions
        {
            get
            {
                return _commissions;
            }
            set
            {
                if (Equals(_commissions, value))
                    return;

                _commissions = value;
                OnPropertyChanged();
            }
        }

        public int CurrentPage
        {
            get
            {
                return _currentPage;
            }
            set
            {
                if (_currentPage == value)
                    return;

                _currentPage = value;
                OnPropertyChanged();
            }
        }

        
        public async Task GetCommissionsAsync()
        {
            IsBusy = true;

            try
            {
                // Items are added one by one to the existing collection, so each one raises a
                // collection-changed notification and earlier items stay in place.
                foreach (var commission in await App.DataService.GetCustomerCommissionsAsync(App.Identity.CustomerID))
                    Commissions.Add(commission);
            }
            catch (Exception e)
            {
                // On failure, commissions added before the exception stay in the list.
                await SetDataError(e);
            }

            IsBusy = false;
        }

        protected void RegisterCommands()
        {
            // The command's execute action returns void, so the command never awaits the task from
            // `GetNextPage`. Errors are handled inside `GetNextPage` itself.
            NextPageCommand = new Command(async () =>
            {
                await GetNextPage();
            });
        }

        public ICommand NextPageCommand
        {
            get
            {
                return _nextPageCommand;
            }
            protected set
            {
                if (Equals(_nextPageCommand, value))
                    return;

                _nextPageCommand = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The page counter is incremented before the fetch and has no upper bound, and a repeat tap
        /// requests the following page. A failed fetch is reported as a data error and takes the
        /// counter back, so the next try requests the same page.
        /// </summary>
        public async Task GetNextPage()
        {
            // Request the next page of commissions
            CurrentPage = CurrentPage + 1;
            try
            {
                foreach (var commission in await App.DataService.GetCustomerHistoricalCommissionsAsync(App.Identity.CustomerID, CurrentPage))
                    Commissions.Add(commission);
            }
            catch (Exception e)
            {
                CurrentPage = CurrentPage - 1;
                await SetDataError(e);
            }
        }
    }
}
