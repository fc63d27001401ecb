/*
 * Edits one customer address, mirrors each field edit into a private Address record and saves that
 * record as the main, mail or other address of the signed-in customer. Each setter raises its own
 * change plus the composed display property it feeds, AddressDisplay or CityStateZip. A Country
 * change notification, from the setter or raised directly, starts an unawaited region load through
 * the OnPropertyChanged override. That load may replace State with the first region of the new
 * list. DoneCommand checks the mirrored record, calls SaveAsync and only then leaves the page and
 * broadcasts Refresh.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using TeltaLor.WebService;
using Xamarin.Forms;
using Mobile.Core.Models;
using Mobile.Core.Controls;
using Mobile.Core.Resources;
using Mobile.Core.Views;
using Mobile.Core.Views.Account;
using System;

namespace Mobile.Core.ViewModels
{
    /// <summary>
    /// Load and save failures are recorded through the inherited SetDataError and IsDataError.
    /// </summary>
    public class AddressViewModel : ViewModel, IEditable
    {
        public AddressViewModel()
        {
            // The record is created before Country is assigned because the Country setter writes
            // into it; assigning Country here also starts a region load for the signed-in
            // customer's country.
            _addressData = new Address();
            Country = App.Identity.Country;
        }

        /// <summary>
        /// Every setter copies its new value here; SaveAsync sends this record and DoneCommand
        /// validates it, rather than reading the backing fields.
        /// </summary>
        private readonly Address _addressData;

        private string _address1;
        public string Address1
        {
            get { return _address1; }
            set
            {
                // An unchanged value returns early, so rebinding the same text neither raises
                // events nor touches the record.
                if (_address1 != value)
                {
                    _address1 = value;
                    // AddressDisplay is raised before the record is updated, but its getter reads
                    // the backing fields, which already hold the new value.
                    OnPropertyChanged("AddressDisplay");
                    _addressData.Address1 = _address1;
                    OnPropertyChanged();
                }
            }
        }

        private AddressType _type;
        /// <summary>
        /// Type selects which address group SaveAsync fills; it takes no part in either display
        /// string.
        /// </summary>
        public AddressType Type
        {
            get { return _type; }
            set
            {
                if (_type != value)
                {
                    _type = value;
                    _addressData.Type = _type;
                    OnPropertyChanged();
                }
            }
        }

        private string _address2;
        public string Address2
        {
            get { return _address2; }
            set
            {
                if (_address2 != value)
                {
                    _address2 = value;
                    OnPropertyChanged("AddressDisplay");
                    _addressData.Address2 = _address2;
                    OnPropertyChanged();
                }
            }
        }

        private string _city;
        public string City
        {
            get { return _city; }
            set
            {
                if (_city != value)
                {
                    _city = value;
                    // City, State and Zip each raise CityStateZip, since that string is composed
                    // from all three.
                    OnPropertyChanged("CityStateZip");
                    _addressData.City = _city;
                    OnPropertyChanged();
                }
            }
        }

        private string _state;
        public string State
        {
            get { return _state; }
            set
            {
                if (_state == value) return;
                _state = value;
                OnPropertyChanged("CityStateZip");
                _addressData.State = _state;
                OnPropertyChanged();
            }
        }

        private string _zip;
        public string Zip
        {
            get { return _zip; }
            set
            {
                if (_zip != value)
                {
                    _zip = value;
                    OnPropertyChanged("CityStateZip");
                    _addressData.Zip = _zip;
                    OnPropertyChanged();
                }
            }
        }

        private string _country;
        public string Country
        {
            get { return _country; }
            set
            {
                if (_country == value) return;
                _country = value;
                _addressData.Country = _country;
                // The caller name passed here is Country, so the override below starts an
                // unawaited GetRegionsAsync for the new code.
                OnPropertyChanged();
            }
        }

        public string AddressDisplay
        {
            // Address1 alone, or Address1, a space and Address2; for example "1 Main St" with
            // "Unit 2" gives "1 Main St Unit 2", and a null Address2 gives "1 Main St".
            get { return Address1 + (!String.IsNullOrEmpty(Address2) ? " " + Address2 : ""); }
        }

        public string CityStateZip
        {
            get
            {
                // Example: City "Springfield", State "IL", Zip "62701" gives "Springfield, IL
                // 62701"; with no City it gives "IL 62701"; with all three empty it gives an empty
                // string rather than stray punctuation.
                if (string.IsNullOrEmpty(City) && String.IsNullOrEmpty(State) && String.IsNullOrEmpty(Zip))
                {
                    return String.Empty;
                }
                if (string.IsNullOrEmpty(City))
                {
                    return String.Format("{0} {1}", State, Zip);
                }
                return String.Format("{0}, {1} {2}", City, State, Zip);
            }
        }

        /// <summary>
        /// Picker items filled by GetCountriesAsync, each with a description and the country code
        /// as Value; the setter compares by reference, so only a newly built list raises a change.
        /// </summary>
        private List<ListPickerItem> _countries = new List<ListPickerItem>();
        public List<ListPickerItem> Countries
        {
            get { return _countries; }
            set
            {
                if (_countries == value) return;
                _countries = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Region picker items for the current country, replaced as a whole by GetRegionsAsync.
        /// </summary>
        private List<ListPickerItem> _regions = new List<ListPickerItem>();
        public List<ListPickerItem> Regions
        {
            get { return _regions; }
            set
            {
                if (_regions == value) return;
                _regions = value;
                OnPropertyChanged();
            }
        }

        private string _defaultLabel;
        public string DefaultLabel
        {
            get { return _defaultLabel; }
            set
            {
                if (string.Equals(_defaultLabel, value)) return;
                _defaultLabel = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Fields are copied in this order, so Country is set after State; a different Country then
        /// starts a region load that keeps State only if it is one of the new country's region
        /// codes.
        /// </summary>
        public void Populate(Address address)
        {
            Address1 = address.Address1;
            Address2 = address.Address2;
            City = address.City;
            State = address.State;
            Zip = address.Zip;
            Country = address.Country;
            Type = address.Type;
        }

        /// <summary>
        /// Loads the country list sorted by description and, when no country is chosen, picks one:
        /// the signed-in customer's country, then the first listed code, then a fixed literal code.
        /// </summary>
        public async Task<bool> GetCountriesAsync()
        {
            try
            {
                var countries = await App.DataService.GetCountriesAsync();
                Countries = countries
                    .Select(c => new ListPickerItem { Description = c.CountryDescription, Value = c.CountryCode })
                    .OrderBy(c => c.Description)
                    .ToList();
                // When a country is already set, the else branch raises Country's change without a
                // new value, which through the override reloads its regions now that Countries is
                // filled.
                if (string.IsNullOrEmpty(Country))
                {
                    Country = App.Identity.Country;
                    if (string.IsNullOrEmpty(Country))
                        Country = (string)Countries.FirstOrDefault().Value;

                    if (string.IsNullOrEmpty(Country))
                        Country = "AU";
                }
                else OnPropertyChanged("Country");
                // Success clears any earlier data error flag; on failure the error is recorded and
                // false is returned instead of throwing.
                IsDataError = false;
                return true;
            }
            catch (Exception e)
            {
                await SetDataError(e);
                return false;
            }
        }

        /// <summary>
        /// Picks a country code from the argument, then Country, the signed-in customer's country,
        /// the first listed country and the fixed literal code, in that order, and loads that
        /// country's regions.
        /// </summary>
        public async Task<bool> GetRegionsAsync(string countryCode)
        {
            if (string.IsNullOrEmpty(countryCode))
                countryCode = this.Country;

            if (string.IsNullOrEmpty(countryCode))
                countryCode = App.Identity.Country;

            if (string.IsNullOrEmpty(countryCode))
                countryCode = (string)Countries.FirstOrDefault().Value;

            if (string.IsNullOrEmpty(countryCode))
                countryCode = "AU";

            try
            {
                var regions = await App.DataService.GetRegionsAsync(countryCode);
                // A load for a country no longer chosen is dropped, so the latest choice's regions stay.
                if (!string.IsNullOrEmpty(Country) && Country != countryCode) return false;
                // Sorted by description, so the picker lists regions alphabetically while Value
                // keeps the code.
                Regions = regions.Select(c => new ListPickerItem { Description = c.RegionDescription, Value = c.RegionCode })
                                    .OrderBy(c => c.Description)
                                    .ToList();
                // Example: if the new country's codes are "A" and "B" and State is "IL", State
                // becomes "A"; if State is already "B" it is kept.
                var existingRegion = this.State;
                // If the current state is not in the new country's list, the first region is
                // chosen; a country without regions leaves no state.
                if (Regions.All((c) => (string)c.Value != existingRegion))
                {
                    State = (string)Regions.FirstOrDefault()?.Value;
                }
                // Raised even when State kept its value, so bindings reread it against the new
                // Regions list.
                OnPropertyChanged("State");
                IsDataError = false;
                return true;
            }
            catch (Exception e)
            {
                await SetDataError(e);
                return false;
            }
        }

        /// <summary>
        /// Returns a new empty list on each call.
        /// </summary>
        public List<EditableField> GetFields()
        {
            return new List<EditableField>();
        }

        /// <summary>
        /// Every change notification passes through here; a Country notification starts
        /// GetRegionsAsync without awaiting it, so regions arrive later and its errors go through
        /// SetDataError rather than to the caller.
        /// </summary>
        protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string name = null)
        {
            base.OnPropertyChanged(name);
            if (name == nameof(Country))
                GetRegionsAsync(this.Country);
        }

        /// <summary>
        /// The editor page is built around this same instance, so edits made on it land in this
        /// model.
        /// </summary>
        public AuthenticatedContentPage GetEditor()
        {
            return new ManageAddressView(this);
        }

        /// <summary>
        /// Builds a customer update from the mirrored record, filling only the field group that
        /// matches Type, sends it and then invalidates the cached customer entry.
        /// </summary>
        public async Task SaveAsync()
        {
            IsBusy = true;

            var user = App.Identity;
            // For a Type other than Main, Mail or Other the request stays this default one, with
            // no CustomerID or address fields.
            UpdateCustomerRequest request = new UpdateCustomerRequest();
            if(this.Type == AddressType.Main)
            {
                // Example: Type Main fills CustomerID and the six Main fields; the Mail and Other
                // fields stay unset, so only one address group is sent.
                request = new UpdateCustomerRequest
                {
                    CustomerID = user.CustomerID,
                    MainAddress1 = _addressData.Address1,
                    MainAddress2 = _addressData.Address2,
                    MainCity = _addressData.City,
                    MainState = _addressData.State,
                    MainZip = _addressData.Zip,
                    MainCountry = _addressData.Country
                };
            }
            else if(this.Type == AddressType.Mail)
            {
                request = new UpdateCustomerRequest
                {
                    CustomerID = user.CustomerID,
                    MailAddress1 = _addressData.Address1,
                    MailAddress2 = _addressData.Address2,
                    MailCity = _addressData.City,
                    MailState = _addressData.State,
                    MailZip = _addressData.Zip,
                    MailCountry = _addressData.Country
                };
            }
            else if(this.Type == AddressType.Other)
            {
                request = new UpdateCustomerRequest
                {
                    CustomerID = user.CustomerID,
                    OtherAddress1 = _addressData.Address1,
                    OtherAddress2 = _addressData.Address2,
                    OtherCity = _addressData.City,
                    OtherState = _addressData.State,
                    OtherZip = _addressData.Zip,
                    OtherCountry = _addressData.Country
                };
            }

            try
            {
                await App.DataService.UpdateCustomerAsync(request);
                // The cache key is "Customer_" plus the ID, for example "Customer_42", and it is
                // invalidated only after the update call returned without error.
                await App.Cache.InvalidateAsync("Customer_" + user.CustomerID);
            }
            catch (Exception e)
            {
                await SetDataError(e);
                // Rethrown, so DoneCommand alerts and stays on the page.
                throw;
            }
            finally
            {
                // IsBusy is cleared after success and failure alike.
                IsBusy = false;
            }
        }

        ICommand _doneCommand;
        /// <summary>
        /// Created once and cached; the command parameter must be the ManageAddressView that shows
        /// the alerts.
        /// </summary>
        public ICommand DoneCommand
        {
            get
            {
                return _doneCommand ?? (_doneCommand = new Command<ManageAddressView>(
                       async (ManageAddressView view) =>
                       {
                           // Checks run in the order Address1, Zip, Country and only the first
                           // missing one is reported; City and State are not required.
                           if (string.IsNullOrEmpty(_addressData.Address1))
                           {
                               await view.DisplayAlert(Labels.Error, Labels.Error_AddressLine1, Labels.OK);
                           }
                           else if (string.IsNullOrEmpty(_addressData.Zip))
                           {
                               await view.DisplayAlert(Labels.Error, Labels.Error_AddressZip, Labels.OK);
                           }
                           else if (string.IsNullOrEmpty(_addressData.Country))
                           {
                               await view.DisplayAlert(Labels.Error, Labels.Error_AddressCountry, Labels.OK);
                           }
                           else
                           {
                               try
                               {
                                   await SaveAsync();
                                   // Navigation and the "Refresh" message follow only a save that
                                   // succeeded; a failed one throws to the alert below.
                                   await App.Navigation.PopAsync(false);
                                   App.Logger.Log(string.Format("Customer {0} address updated", Type.ToString()), null, null);
                                   MessagingCenter.Send(this, "Refresh");
                               }
                               catch (Exception e)
                               {
                                   // The page stays open here because PopAsync was never reached.
                                   view.LogWithAlert(e, Labels.Error_SaveAddress);
                               }
                           }
                       }));
            }
        }
    }
}
