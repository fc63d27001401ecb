/*
 * Loads the signed-in customer's addresses into Addresses and turns a chosen Address into an
 * AddressViewModel for editing.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Mobile.Core.Models;
using Mobile.Core.Resources;
using Xamarin.Forms;

namespace Mobile.Core.ViewModels
{
    public class ManageAddressesViewModel : ViewModel
    {
        private List<Address> _addresses = new List<Address>();

        public List<Address> Addresses
        {
            get { return _addresses; }
            set
            {
                if (_addresses == value) return;
                _addresses = value;
                OnPropertyChanged();
            }
        }

        public async Task GetCustomerAddresses()
        {
            IsBusy = true;
            // The list is cleared and refilled in place, so the setter never runs and no Addresses
            // change is raised; after a failed fetch the list stays empty.
            Addresses.Clear();
            try
            {
                var customer = await App.DataService.GetCustomerAsync(App.Identity.CustomerID);

                foreach (var address in customer.Addresses)
                {
                    Addresses.Add(address);
                }
            }
            catch (System.Exception e)
            {
                // Errors are recorded and swallowed, so IsBusy below is still reset.
                await SetDataError(e);
            }
            IsBusy = false;
        }

        public AddressViewModel ToViewModel(Address item)
        {
            // Country is set after State; if it differs from the country the constructor set, a
            // region load starts and may replace State.
            return new AddressViewModel
            {
                Address1 = item.Address1,
                Address2 = item.Address2,
                City = item.City,
                State = item.State,
                Zip = item.Zip,
                Country = item.Country,
                Type = item.Type
            };
        }
    }
}
