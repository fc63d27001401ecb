/*
 * Holds the state behind the page where a member edits a stored payment method, which is either a
 * primary or secondary credit card or a primary bank account, together with its billing address.
 * The overridden OnPropertyChanged chains loads without awaiting them. Setting BillingCountry
 * loads its regions and picks a state, and setting PaymentMethodType looks up the auto orders that
 * method pays for. GetCountriesAsync fills the country list and then sets or re-announces
 * BillingCountry, which starts the regions load. DoneCommand validates the inputs, asks for
 * confirmation when auto orders depend on the method, and calls SaveAsync. SaveAsync tokenizes a
 * card or sends the bank details. After a successful save the command leaves the page and
 * broadcasts "Refresh".
 */
namespace Mobile.Core.ViewModels.Account
{
    #region Namespaces

    using TeltaLor.Extensions;
    using TeltaLor.WebService;

    using Mobile.Core.Controls;
    using Mobile.Core.Models;
    using Mobile.Core.Views.Account;

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Input;

    using Xamarin.Forms;

    using TeltaLor;

    using BankAccountType = Mobile.Core.Models.BankAccountType;
    using CreditCardType = Mobile.Core.Models.CreditCardType;
    using PaymentMethodType = Mobile.Core.Models.PaymentMethodType;
    using Country = Mobile.Core.Models.Country;
    using CountryRegion = Mobile.Core.Models.CountryRegion;
    using Address = Mobile.Core.Models.Address;

    #endregion
    internal class ManagePaymentMethodViewModel : ViewModel
    {
        #region Private members

        #region General
        private PaymentMethodType _paymentMethodType;
        private string _billingAddressLine1;
        private string _billingCity;
        private string _billingState;
        private string _billingCountry;
        private string _billingZip;
        private string _billingAddressLine2;
        #endregion

        #region Credit Card
        private string _nameOnAccount;
        /// <summary>
        /// Starts as an empty list rather than null, so bindings and the Regions.All check in
        /// GetRegionsAsync work before the first load.
        /// </summary>
        private List<ListItem<string>> _countries = new List<ListItem<string>>();
        private List<ListItem<string>> _regions = new List<ListItem<string>>();
        /// <summary>
        /// Stays null until GetAutoOrderIDsAsync finds a matching method. Null or empty means
        /// DoneCommand skips the auto order confirmation.
        /// </summary>
        private int[] _autoOrderIDs;
        private CreditCardType _creditCardType;
        private string _cardNumber;
        private int _expirationMonth;
        private int _expirationYear;
        private string _cvv;
        #endregion

        #region Bank Account
        private BankAccountType _bankAccountType;
        private string _bankName;
        private string _accountNumber;
        private string _routingNumber;
        #endregion
        #endregion

        #region Public members
        #region General
        public PaymentMethodType PaymentMethodType
        {
            get { return _paymentMethodType; }
            set
            {
                if (_paymentMethodType == value) return;
                _paymentMethodType = value;
                OnPropertyChanged("PaymentMethodType");
            }
        }
        public string BillingAddressLine1
        {
            get { return _billingAddressLine1; }
            set
            {
                // String != compares by value, so assigning an equal string raises no
                // notification. The same holds for the other string setters.
                if (_billingAddressLine1 != value)
                {
                    _billingAddressLine1 = value;
                    OnPropertyChanged("BillingAddressLine1");
                }
            }
        }
        public string BillingCity
        {
            get { return _billingCity; }
            set
            {
                if (_billingCity != value)
                {
                    _billingCity = value;
                    OnPropertyChanged("BillingCity");
                }
            }
        }
        public string BillingState
        {
            get { return _billingState; }
            set
            {
                if (_billingState != value)
                {
                    _billingState = value;
                    OnPropertyChanged("BillingState");
                }
            }
        }
        public string BillingCountry
        {
            get { return _billingCountry; }
            set
            {
                if (_billingCountry != value)
                {
                    _billingCountry = value;
                    OnPropertyChanged("BillingCountry");
                }
            }
        }
        public string BillingZip
        {
            get { return _billingZip; }
            set { if (_billingZip != value) { _billingZip = value; OnPropertyChanged("BillingZip"); } }
        }
        public string BillingAddressLine2
        {
            get { return _billingAddressLine2; }
            set { if (_billingAddressLine2 != value) { _billingAddressLine2 = value; OnPropertyChanged("BillingAddressLine2"); } }
        }
        #endregion

        #region Credit Card
        public string NameOnAccount
        {
            get { return _nameOnAccount; }
            set
            {
                if (string.Equals(_nameOnAccount, value)) return;
                _nameOnAccount = value;
                OnPropertyChanged("NameOnAccount");
            }
        }
        public List<ListItem<string>> Countries
        {
            get { return _countries; }
            set
            {
                // Lists are compared by reference, so only assigning a new list raises the
                // notification that rebinds the picker.
                if (this._countries == value) return;
                this._countries = value;
                OnPropertyChanged("Countries");
            }
        }
        public List<ListItem<string>> Regions
        {
            get { return _regions; }
            set
            {
                if (this._regions == value) return;
                this._regions = value;
                OnPropertyChanged("Regions");
            }
        }
        public int[] AutoOrderIDs
        {
            get { return _autoOrderIDs; }
            set
            {
                // object.Equals on arrays compares references, so a new array with the same IDs
                // still raises a notification.
                if (object.Equals(_autoOrderIDs, value)) return;
                _autoOrderIDs = value;
                OnPropertyChanged("AutoOrderIDs");
            }
        }
        public CreditCardType CreditCardType
        {
            get { return _creditCardType; }
            set
            {
                if (_creditCardType == value) return;
                _creditCardType = value;
                OnPropertyChanged("CreditCardType");
            }
        }
        public string CardNumber
        {
            get { return _cardNumber; }
            set
            {
                if (string.Equals(_cardNumber, value)) return;
                _cardNumber = value;
                OnPropertyChanged("CardNumber");
            }
        }
        public int ExpirationMonth
        {
            get { return _expirationMonth; }
            set
            {
                if (_expirationMonth == value) return;
                _expirationMonth = value;
                OnPropertyChanged("ExpirationMonth");
            }
        }
        public int ExpirationYear
        {
            get { return _expirationYear; }
            set
            {
                if (_expirationYear == value) return;
                _expirationYear = value;
                OnPropertyChanged("ExpirationYear");
            }
        }
        public string CVV
        {
            get { return _cvv; }
            set
            {
                if (string.Equals(_cvv, value)) return;
                _cvv = value;
                OnPropertyChanged("CVV");
            }
        }
        #endregion

        #region Bank Account
        public BankAccountType BankAccountType
        {
            get { return _bankAccountType; }
            set
            {
                if (_bankAccountType == value) return;
                _bankAccountType = value;
                OnPropertyChanged("BankAccountType");
            }
        }
        public string BankName
        {
            get { return _bankName; }
            set
            {
                if (string.Equals(_bankName, value)) return;
                _bankName = value;
                OnPropertyChanged("BankName");
            }
        }
        public string AccountNumber
        {
            get { return _accountNumber; }
            set
            {
                if (string.Equals(_accountNumber, value)) return;
                _accountNumber = value;
                OnPropertyChanged("AccountNumber");
            }
        }
        public string RoutingNumber
        {
            get { return _routingNumber; }
            set
            {
                if (string.Equals(_routingNumber, value)) return;
                _routingNumber = value;
                OnPropertyChanged("RoutingNumber");
            }
        }
        #endregion
        #endregion

        #region Commands
        #region Get Countries
        public async Task<bool> GetCountriesAsync()
        {
            try
            {
                Country[] countries = await App.DataService.GetCountriesAsync();
                // Countries are shown sorted by description, and each item carries the country
                // code as its value.
                Countries = countries.Select(c => new ListItem<string>
                {
                    Description = c.CountryDescription,
                    Value = c.CountryCode
                }).OrderBy(c => c.Description).ToList();

                // An empty country gets a default, and setting it starts the regions load through
                // OnPropertyChanged.
                if (string.IsNullOrEmpty(this.BillingCountry))
                {
                    // The last fallback, kept only when the loaded list is empty.
                    var value = "US";
                    try
                    {
                        // First throws when the member's country is not in the list, and the catch
                        // then falls back to the first country.
                        value = Countries.First(c => c.Value == App.Identity.Country).Value;
                    }
                    catch (Exception)
                    {
                        if (Countries != null && Countries.Any())
                        {
                            value = Countries.First().Value;
                        }
                    }
                    this.BillingCountry = value;
                }
                else
                {
                    // A country that is already set is announced again, so its regions load now
                    // that the list exists. The setter alone would raise nothing for an unchanged
                    // value.
                    OnPropertyChanged("BillingCountry");
                }
                this.IsDataError = false;
                return true;
            }
            catch (Exception ex)
            {
                await this.SetDataError(ex);
            }
            return false;
        }
        #endregion
        #region Get Regions
        public async Task<bool> GetRegionsAsync(string countryCode)
        {
            try
            {
                // A null or empty code queries the "US" regions, but the stale check below still
                // compares the original argument.
                CountryRegion[] regions = await App.DataService.GetRegionsAsync(!string.IsNullOrEmpty(countryCode) ? countryCode : "US");
                // A load for a country no longer chosen is dropped, so the latest choice's regions stay.
                if (countryCode != this.BillingCountry) return false;
                Regions = regions.Select(c => new ListItem<string>
                {
                    Description = c.RegionDescription,
                    Value = c.RegionCode
                }).OrderBy(c => c.Description).ToList();

                // A state already chosen is kept when it is among the loaded regions. Otherwise a
                // default is picked below.
                var existingRegion = this.BillingState;
                // This is true for an empty region list too, so in that case the state becomes an
                // empty string.
                if (Regions.All(c => c.Value != existingRegion))
                {
                    var defaultRegion = string.Empty;
                    // For the member's own country, the state on the customer's main address is
                    // preferred.
                    if (App.Identity.Country == countryCode)
                    {
                        try
                        {
                            var customer = await App.DataService.GetCustomerAsync(App.Identity.CustomerID);
                            // When the customer load fails or the state is not in the list, First
                            // or the null address throws, and the catch falls back to the first
                            // region.
                            defaultRegion = Regions.First(c => c.Value == customer.MainAddress.State).Value;
                        }
                        catch (Exception)
                        {
                            if (Regions != null && Regions.Any())
                            {
                                defaultRegion = Regions.First().Value;
                            }
                        }
                    }
                    else
                    {
                        // For any other country the first region alphabetically is used, or an
                        // empty string when there are none.
                        var firstRegion = Regions.FirstOrDefault();
                        defaultRegion = firstRegion != null ? firstRegion.Value : string.Empty;
                    }

                    // This is checked again because the customer lookup awaited. The country may
                    // have changed in the meantime.
                    if (countryCode != this.BillingCountry) return false;
                    this.BillingState = defaultRegion;
                }
                // Raised even when the state did not change, so a picker that was just given new
                // Regions selects the current value.
                OnPropertyChanged("BillingState");

                this.IsDataError = false;
                return true;
            }
            catch (Exception ex)
            {
                await this.SetDataError(ex);
            }
            return false;
        }
        #endregion
        #region Get Auto Order IDs
        // The auto orders the member's method of the chosen type pays for, which DoneCommand asks about.
        public async Task GetAutoOrderIDsAsync()
        {
            try
            {
                var methods = await App.DataService.GetCustomerPaymentMethodsAsync(App.Identity.CustomerID);
                // Only the first method of the current type that implements
                // IAutoOrderPaymentMethod counts. If there is none, AutoOrderIDs becomes null.
                AutoOrderIDs = methods.Where(m => m.PaymentMethodType == PaymentMethodType).OfType<IAutoOrderPaymentMethod>().FirstOrDefault()?.AutoOrderIDs;
            }
            catch (Exception ex)
            {
                await this.SetDataError(ex);
            }
        }
        #endregion
        /// <summary>
        /// The base notification goes out first. The follow-up loads are started without being
        /// awaited, so the setter returns at once and the loads finish later.
        /// </summary>
        protected override void OnPropertyChanged(string name)
        {
            base.OnPropertyChanged(name);
            if (name == "BillingCountry")
            {
                GetRegionsAsync(this.BillingCountry);
            }
            else if (name == "PaymentMethodType")
            {
                GetAutoOrderIDsAsync();
            }
        }
        #region Save
        async Task SaveAsync()
        {
            // IsBusy is set here and cleared in finally, even when the save throws.
            IsBusy = true;
            try
            {
                // Only the primary and secondary cards are saved on the account. The bank branch
                // below covers the primary bank account.
                if (PaymentMethodType == PaymentMethodType.PrimaryCreditCard || PaymentMethodType == PaymentMethodType.SecondaryCreditCard)
                {
                    // The card number is exchanged for a token, and only the token and expiry go
                    // into the account request.
                    var cardToken = await App.ExigoMobileApi.PaymentService.GenerateCreditCardTokenAsync(CardNumber, ExpirationMonth, ExpirationYear);

                    // The cast converts PaymentMethodType to AccountCreditCardType by its
                    // underlying number, so the two enums' values must line up.
                    var request = new SetAccountCreditCardTokenRequest
                    {
                        CustomerID = App.Identity.CustomerID,
                        CreditCardAccountType = (AccountCreditCardType)this.PaymentMethodType,
                        CreditCardToken = cardToken,
                        ExpirationMonth = this.ExpirationMonth,
                        ExpirationYear = this.ExpirationYear,
                        BillingName = this.NameOnAccount,
                        BillingAddress = this.BillingAddressLine1,
                        BillingAddress2 = this.BillingAddressLine2,
                        BillingCity = this.BillingCity,
                        BillingState = this.BillingState,
                        BillingCountry = this.BillingCountry,
                        BillingZip = this.BillingZip
                    };
                    await App.DataService.SetAccountCreditCardTokenAsync(request);
                }
                else if (PaymentMethodType == PaymentMethodType.PrimaryBankAccount)
                {

                    // The account type sent is fixed as CheckingPersonal, and the BankAccountType
                    // property is not read here.
                    var request = new SetAccountCheckingRequest
                    {
                        CustomerID = App.Identity.CustomerID,
                        BankAccountNumber = this.AccountNumber,
                        BankRoutingNumber = this.RoutingNumber,
                        BankName = this.BankName,
                        BankAccountType = TeltaLor.WebService.BankAccountType.CheckingPersonal,
                        NameOnAccount = this.NameOnAccount,
                        BillingAddress = this.BillingAddressLine1,
                        BillingAddress2 = this.BillingAddressLine2,
                        BillingCity = this.BillingCity,
                        BillingState = this.BillingState,
                        BillingCountry = this.BillingCountry,
                        BillingZip = this.BillingZip
                    };
                    await App.DataService.SetAccountCheckingAsync(request);
                }
                else
                {
                    // A new card or bank account has no place of its own on the account.
                    throw new NotSupportedException(PaymentMethodType + " is not saved on the account.");
                }

            }
            catch (Exception ex)
            {
                await this.SetDataError(ex);
                // Rethrown, so DoneCommand alerts and stays on the page.
                throw;
            }
            finally
            {
                // Runs after the rethrow as well, so the page never stays busy after a failure.
                IsBusy = false;
            }
        }
        #endregion
        #endregion
        #region Commands

        ICommand _doneCommand;
        public ICommand DoneCommand
        {
            get
            {
                // Built on first access and reused after that. The page passes itself as the
                // parameter so alerts can be shown on it.
                return _doneCommand ??
                       (_doneCommand = new Command<ManagePaymentMethodView>(async (view) =>
                       {
                           var errors = new List<string>();
                           // Every check adds to one list, so the user sees all problems in a
                           // single alert, joined by newlines.
                           if (string.IsNullOrWhiteSpace(NameOnAccount))
                               errors.Add(string.Format(Resources.Labels.Error_PleaseEnterValidXFormat, Resources.Labels.NameOnBankAccount));
                           var address = new Address
                           {
                               Address1 = this.BillingAddressLine1,
                               Address2 = this.BillingAddressLine2,
                               City = this.BillingCity,
                               Country = this.BillingCountry,
                               State = this.BillingState,
                               Zip = this.BillingZip
                           };
                           // How completeness is judged is left to Address.IsComplete.
                           if (!(address.IsComplete)) errors.Add(string.Format(Resources.Labels.Error_PleaseEnterValidXFormat, Resources.Labels.BillingAddress));
                           // New cards are Luhn-checked here too, even though SaveAsync then
                           // throws NotSupportedException for them. The catch below shows that
                           // failure as an alert.
                           if (PaymentMethodType == PaymentMethodType.PrimaryCreditCard || PaymentMethodType == PaymentMethodType.SecondaryCreditCard || PaymentMethodType == PaymentMethodType.NewCreditCard)
                           {
                               if (!TeltaLor.Extensions.Validation.LuhnCheck(CardNumber)) { errors.Add(Resources.Labels.Error_MethodMissingCardNumber); }
                           }
                           else if (PaymentMethodType == PaymentMethodType.PrimaryBankAccount || PaymentMethodType == PaymentMethodType.NewBankAccount)
                           {
                               // A value that is empty or contains "*" is rejected, for the
                               // account number and the routing number alike.
                               if (string.IsNullOrEmpty(AccountNumber) || AccountNumber.Contains("*")) { errors.Add(Resources.Labels.Error_MethodMissingAccountNumber); }
                               if (string.IsNullOrEmpty(RoutingNumber) || RoutingNumber.Contains("*")) { errors.Add(string.Format(Resources.Labels.Error_PleaseEnterValidXFormat, Resources.Labels.BankRoutingNumber)); }
                           }

                           if (errors.Any())
                           {
                               await view.DisplayAlert(Resources.Labels.Alert_GenericErrorTitle, string.Join("\n", errors), Resources.Labels.OK);
                               return;
                           }
                           else if (this.AutoOrderIDs != null && this.AutoOrderIDs.Count() > 0)
                           {
                               // The alert states how many auto orders are affected. Answering No
                               // leaves the page without saving.
                               if (!await view.DisplayAlert(Resources.Labels.Confirmation, string.Format(Resources.Labels.MethodAutoShipConfirm, this.AutoOrderIDs.Count()), Resources.Labels.Yes, Resources.Labels.No))
                               {
                                   return;
                               }
                           }

                           try
                           {
                               // Navigation, logging and the Refresh broadcast happen only when
                               // the save succeeds, in this order. A failed save skips all three
                               // and leaves the page open.
                               await this.SaveAsync();
                               await App.Navigation.PopAsync(false);
                               App.Logger.Log(string.Format("Customer {0} payment method Updated", this.PaymentMethodType.ToString()));
                               // Sent with this view model as the sender, so subscribers must
                               // register for this type and the "Refresh" message.
                               MessagingCenter.Send(this, "Refresh");
                           }
                           catch (Exception ex)
                           {
                               // The exception SaveAsync rethrew after recording the data error is
                               // logged and shown, and the page stays open.
                               view.LogWithAlert(ex, Resources.Labels.Error_SavePaymentMethod);
                           }
                       }));
            }
        }
        #endregion
    }
}
