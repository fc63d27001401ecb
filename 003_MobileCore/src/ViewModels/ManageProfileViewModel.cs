/*
 * Loads the signed-in customer's name, company, email and phone for editing and saves them back as
 * a customer update. A successful save also copies first name, last name and company into the
 * locally stored identity and sends IdentityUpdated; email and phone go only to the service.
 * DoneCommand runs the save, logs it and leaves the page, or shows an alert when the save throws.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Mobile.Core.Models;
using Mobile.Core.Resources;
using Mobile.Core.Views;
using System;
using Mobile.Core.Models.Profile;
using TeltaLor.WebService;
using Mobile.Core.Services;

namespace Mobile.Core.ViewModels
{
    public class ManageProfileViewModel : ViewModel
    {
        private string _firstName;
        private string _lastName;
        private string _company;
        private string _email;
        private string _phone;
        /// <summary>
        /// Set only after a successful save; GetProfile does not fill it.
        /// </summary>
        private int _customerId;


        public string FirstName
        {
            get { return _firstName; }
            set
            {
                if (string.Equals(_firstName, value)) return;
                _firstName = value;
                OnPropertyChanged();
            }
        }

        public string LastName
        {
            get { return _lastName; }
            set
            {
                if (string.Equals(_lastName, value)) return;
                _lastName = value;
                OnPropertyChanged();
            }
        }

        public string Company
        {
            get { return _company; }
            set
            {
                if (string.Equals(_company, value)) return;
                _company = value;
                OnPropertyChanged();
            }
        }

        public string Email
        {
            get { return _email; }
            set
            {
                if (string.Equals(_email, value)) return;
                _email = value;
                OnPropertyChanged();
            }
        }

        public string Phone
        {
            get { return _phone; }
            set
            {
                if (string.Equals(_phone, value)) return;
                _phone = value;
                OnPropertyChanged();
            }
        }

        public int CustomerId
        {
            get { return _customerId; }
            set
            {
                if (_customerId == value) return;
                _customerId = value;
                OnPropertyChanged();
            }
        }

        ICommand _doneCommand;
        public ICommand DoneCommand
        {
            get
            {
                // Created once and cached; the parameter must be the ManageProfileView used for
                // the alert.
                return _doneCommand ?? (_doneCommand = new Command<ManageProfileView>(
                    async (ManageProfileView view) =>
                    {
                        try
                        {
                            // SaveAsync records its errors through SetDataError and rethrows them,
                            // so a failed save alerts here and the page stays.
                            await SaveAsync();
                            App.Logger.Log("Customer profile information Updated", null, null);
                            await App.Navigation.PopAsync(false);
                        }
                        catch (Exception e)
                        {
                            view.LogWithAlert(e, "Unable to save customer profile, please try again");
                        }
                    }));
            }
        }

        /// <summary>
        /// ToProfile copies the five edited fields, and the customer ID is then taken from the
        /// identity, not from the CustomerId property.
        /// </summary>
        public async Task SaveAsync()
        {
            IsBusy = true;

            // convert the model to a profile
            var profile = ToProfile(this);
            profile.CustomerId = App.Identity.CustomerID;

            // All five profile fields go in the request together with the customer ID.
            var request = new UpdateCustomerRequest
            {
                CustomerID = profile.CustomerId,
                Phone = profile.Phone,
                FirstName = profile.FirstName,
                LastName = profile.LastName,
                Email = profile.Email,
                Company = profile.Company
            };

            try
            {
                await App.DataService.UpdateCustomerAsync(request);
                var sqlite = App.Sqlite;

                // The local identity takes only names and company; Email and Phone from the
                // request are not copied to it.
                var localItem = sqlite.GetIdentity();
                localItem.FirstName = request.FirstName;
                localItem.LastName = request.LastName;
                localItem.Company = request.Company;
                sqlite.UpdateIdentity(localItem);

                // Sent after the local identity is saved, so receivers that read it see the new
                // names.
                MessagingCenter.Send(this, "IdentityUpdated");

                // Changes only here, after the service call and the local update have both
                // succeeded.
                CustomerId = profile.CustomerId;
            }
            catch (Exception e)
            {
                await SetDataError(e);
                throw;
            }
            finally
            {
                // Cleared after both success and failure.
                IsBusy = false;
            }
        }

        /// <summary>
        /// Copies the five editable fields from the given model, which need not be this instance;
        /// CustomerId is left for the caller to set.
        /// </summary>
        public Profile ToProfile(ManageProfileViewModel manageProfileViewModel)
        {
            return new Profile
            {                
                FirstName = manageProfileViewModel.FirstName,
                LastName = manageProfileViewModel.LastName,               
                Company = manageProfileViewModel.Company,
                Email = manageProfileViewModel.Email,
                Phone = manageProfileViewModel.Phone
            };
        }

        internal async Task GetProfile()
        {
            IsBusy = true;
            try
            {

                var customer = await App.DataService.GetCustomerAsync(App.Identity.CustomerID);
                // A null customer leaves every field as it was.
                if (customer != null)
                {
                    FirstName = customer.FirstName;
                    LastName = customer.LastName;
                    // Phone is only overwritten with a non-null value, so an earlier phone
                    // survives a customer without one; the other fields take nulls as they come.
                    if (customer.Phone != null) Phone = customer.Phone;
                    Email = customer.Email;
                    Company = customer.Company;
                }
            }
            catch (Exception e)
            {
                // Load errors are recorded and swallowed, so IsBusy is reset below and no
                // exception reaches the caller.
                await SetDataError(e);
            }
            IsBusy = false;

        }
    }
}
