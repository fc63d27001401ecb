/*
 * Loads one customer by `CustomerID` and derives display values from it. It exposes whether the
 * signed-in user enrolled that customer, and a label made from rank and customer type.
 * `CustomerID` must be set before `GetCustomerAsync` runs. Replacing `Customer` resets the cached
 * enrollment answer and notifies both derived properties.
 */
using System;
using System.Threading.Tasks;
using Mobile.Core.Models;

namespace Mobile.Core.ViewModels
{
    public class CustomerViewModel : ViewModel
    {
        private int _customerID;
        private Models.Customer _customer;
        /// <summary>
        /// Null means not yet computed for the current `Customer`. The getter fills it on first
        /// read.
        /// </summary>
        private bool? _isPersonallyEnrolled;

        public int CustomerID
        {
            get
            {
                return _customerID;
            }
            set
            {
                if (_customerID == value)
                    return;

                _customerID = value;
                OnPropertyChanged();
            }
        }

        public Models.Customer Customer
        {
            get
            {
                return _customer;
            }
            set
            {
                if (Equals(_customer, value))
                    return;

                _customer = value;
                // The cached answer is cleared and bindings re-read it for the new Customer.
                _isPersonallyEnrolled = null;
                OnPropertyChanged("IsPersonallyEnrolled");
                OnPropertyChanged("RankIdentifier");
                OnPropertyChanged();
            }
        }

        public bool IsPersonallyEnrolled
        {
            get
        {
                // False until Customer is loaded. A customer with no enroller counts as enroller 0,
                // which matches only if the signed-in id is 0.
                return Customer != null && (bool) (_isPersonallyEnrolled ?? (_isPersonallyEnrolled = (Customer.EnrollerID ?? 0) == App.Identity.CustomerID));

            }
        }

        public string RankIdentifier
        {
            get
            {
                var text = "";

                if (Customer != null)
                {
                    if (Customer.CustomerType != null)
                    {
                        if (Customer.Rank != null)
                        {
                            // The label joins rank then type with a space; a "Gold" rank and
                            // "Distributor" type give "Gold Distributor". It stays empty unless
                            // the customer, its type and its rank are all present.
                            text = string.Format("{0} {1}", Customer.Rank.RankDescription, Customer.CustomerType.CustomerTypeDescription);
                        }
                    }
                }
                

                return text;
            }
            
        }

        public async Task GetCustomerAsync()
        {
            IsBusy = true;
            try
            {
                // A successful load clears any earlier data error. After a failure, `Customer`
                // keeps its previous value.
                Customer = await App.DataService.GetCustomerAsync(CustomerID, true, true);
                IsDataError = false;
            }
            catch (Exception e)
            {
                await SetDataError(e);
            }
            IsBusy = false;
        }

    }
}
