/*
 * Loads the signed-in customer's first auto order and offers an edit action. The edit action opens
 * web content for that order in an `ExternalWebView`. `HasAutoOrder` is derived from `AutoOrder`
 * and gates the edit action.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using Mobile.Core.Models;
using Xamarin.Forms;

namespace Mobile.Core.ViewModels
{
    public class MyAutoshipViewModel : ViewModel
    {
        
        /// <summary>
        /// A public field with no change notification. It is set to true before the edit view is
        /// pushed, and nothing in this class clears it.
        /// </summary>
        public bool ReturningFromEdit;
        private AutoOrder _autoOrder;

        public MyAutoshipViewModel()
        {
        }

        public AutoOrder AutoOrder
        {
            get
            {
                return _autoOrder;
            }
            set
            {
                if (Equals(_autoOrder, value))
                    return;

                _autoOrder = value;
                // `HasAutoOrder` has no setter, so it is raised whenever `AutoOrder` changes.
                OnPropertyChanged("HasAutoOrder");
                OnPropertyChanged();
            }
        }

        public bool HasAutoOrder { get { return AutoOrder != null; } }

        public async Task GetAutoOrderAsync()
        {
            IsBusy = true;
            try
            {
                // A null result leaves `HasAutoOrder` false.
                AutoOrder = await App.DataService.GetCustomerFirstAutoOrderAsync(App.Identity.CustomerID);
            }
            finally
            {
                // Cleared when the call throws as well; the view alerts with its exception.
                IsBusy = false;
            }
        }

        
        private ICommand _editCommand;
        public ICommand EditCommand
        {
            get
            {
                // Created on first access and cached. Tapping it does nothing when there is no
                // auto order.
                return _editCommand ?? (_editCommand = new Command(async () =>
                {
                    if (HasAutoOrder)
                    {
                        ReturningFromEdit = true;
                        await App.Navigation.PushAsync(new ExternalWebView(App.DataService.GetEditEZOrderContent(AutoOrder.AutoOrderID)));
                    }

                }));
            }
        }
    }
}
