/*
 * Edits one Address as a vertical form with text entries for the two address lines, city and zip
 * and pickers for country and state. The entries and the picker selections bind to the Address,
 * while the picker item lists bind to this control's Countries and Regions. A non-null
 * BindingContext, which the constructor sets, triggers OnBindingContextChanged: it loads
 * countries, writes a default country into the address, then loads that country's regions and
 * settles a valid state. Choosing another country reloads the regions the same way. Load failures
 * on these event paths are logged and leave the lists unchanged.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Mobile.Core.Resources;
using Mobile.Core.Styles;
using Mobile.Core.Helpers;
using Mobile.Core.Models;

namespace Mobile.Core.Controls
{
    public class AddressEditor : StackLayout
    {
        #region Variables

        public FloatLabelEntry Address1;
        public FloatLabelEntry Address2;
        public FloatLabelEntry City;
        public FloatLabelPicker<string> StatePicker;
        public FloatLabelEntry Zip;
        public FloatLabelPicker<string> CountryPicker;

        //Collections

        private List<ListItem<string>> _countries = new List<ListItem<string>>();
        public List<ListItem<string>> Countries
        {
            get { return _countries; }
            set
            {
                // Comparison is by reference, so reassigning the same list instance after changing
                // its contents raises no change and the picker does not refresh.
                if (_countries == value) return;
                _countries = value;
                OnPropertyChanged("Countries");
            }
        }

        private List<ListItem<string>> _regions = new List<ListItem<string>>();
        public List<ListItem<string>> Regions
        {
            get { return _regions; }
            set
            {
                if (_regions == value) return;
                _regions = value;
                OnPropertyChanged("Regions");
            }
        }


        private Address _addressBindingContext;
        public Address AddressBindingContext
        {
            get { return _addressBindingContext; }
            set
            {
                //check for duplicate assignment
                if (Equals(_addressBindingContext, value)) return;

                _addressBindingContext = value;
                OnPropertyChanged("AddressBindingContext");
            }


        }
        #endregion

        public AddressEditor(Address bindingContext, OrderSession shoppingContext)
        {
            // Set before BindingContext so that, when the next line starts the country load,
            // GetCountriesAsync already sees a non-null address.
            AddressBindingContext = bindingContext;
            BindingContext = AddressBindingContext;

            Padding = 0;
            BackgroundColor = Color.Transparent;

            Children.Add(() =>
            {
                Address1 = App.Controls.Entry(Labels.Address1).Bind(FloatLabelEntry.TextProperty, "Address1");
                return Address1;
            });

            Children.Add(() =>
            {
                Address2 = App.Controls.Entry(Labels.Address2).Bind(FloatLabelEntry.TextProperty, "Address2");
                return Address2;
            });

            Children.Add(() =>
            {
                CountryPicker = new FloatLabelPicker<string>
                {
                    BindingContext = AddressBindingContext,
                    Placeholder = Labels.Country
                };
                // Items come from this control (Source = this), so setting Countries updates the
                // list, while the two-way selected value reads and writes Country on the picker's
                // BindingContext, the address.
                CountryPicker.SetBinding(FloatLabelPicker<string>.ItemsSourceProperty, new Binding { Path = "Countries", Source = this });
                CountryPicker.SetBinding(FloatLabelPicker<string>.SelectedValueProperty, new Binding { Path = "Country", Mode = BindingMode.TwoWay });


                // The handler is async void, so any load failure is caught here rather than
                // escaping the UI event; it reads the country from the address, not from the event
                // arguments.
                CountryPicker.SelectedIndexChanged += async (s, e) =>
                {
                    if (AddressBindingContext != null)
                    {
                        try
                        {
                            await GetRegionsAsync(AddressBindingContext.Country);
                        }
                        catch (Exception ex)
                        {
                            // Offline, the regions stay as they were.
                            App.Logger.Error(ex);
                        }
                    }

                };
                return CountryPicker;

            });




            Children.Add(() =>
            {
                StatePicker = new FloatLabelPicker<string>
                {
                    BindingContext = AddressBindingContext,
                    Placeholder = Labels.State
                };
                StatePicker.SetBinding(FloatLabelPicker<string>.ItemsSourceProperty, new Binding { Path = "Regions", Source = this });
                StatePicker.SetBinding(FloatLabelPicker<string>.SelectedValueProperty, new Binding { Path = "State", Mode = BindingMode.TwoWay });

                return StatePicker;

            });

            Children.Add(() =>
            {
                City = App.Controls.Entry(Labels.City).Bind(FloatLabelEntry.TextProperty, "City");
                return City;
            });

            Children.Add(() =>
            {
                // The keyboard follows the address's Country through a converter; a non-string
                // value reaches GetZipCodeKeyboard as null through the "as" cast.
                Zip = App.Controls.Entry(Labels.Zip).Bind(FloatLabelEntry.TextProperty, "Zip").Bind(FloatLabelEntry.KeyboardProperty, "Country", value =>
                {
                    return InputHelper.GetZipCodeKeyboard(value as string);
                });
                return Zip;
            });



        }

        /// <summary>
        /// Exceptions from the data service pass to the caller; on success it always returns true.
        /// </summary>
        public async Task<bool> GetCountriesAsync()
        {
            var countries = await App.DataService.GetCountriesAsync();

            // Items are sorted by description, not by code.
            Countries = countries.Select(c => new ListItem<string>
            {
                Description = c.CountryDescription,
                Value = c.CountryCode

            }).OrderBy(c => c.Description).ToList();

            //set default
            if (AddressBindingContext != null)
            {
                // Fallback chain: the signed-in identity's country if it is in the list; otherwise
                // the first sorted country, since First throws when nothing matches; "US" only
                // when the list is empty.
                string defaultValue = "US";
                try
                {
                    defaultValue = Countries.First(c => c.Value == App.Identity.Country).Value;
                }
                catch
                {
                    if (Countries != null && Countries.Any())
                    { defaultValue = Countries.First().Value; }
                }

                AddressBindingContext.Country = defaultValue;

                await GetRegionsAsync(AddressBindingContext.Country);
            }

            return true;
        }


        public async Task<bool> GetRegionsAsync(string countryCode)
        {

            // A null or empty code is treated as "US".
            var regions = await App.DataService.GetRegionsAsync(!string.IsNullOrEmpty(countryCode) ? countryCode : "US");

            Regions = regions.Select(c => new ListItem<string>
                {
                    Description = c.RegionDescription,
                    Value = c.RegionCode
                }).OrderBy(c => c.Description).ToList();



            // All returns true on an empty list, so an empty Regions also enters this branch.
            if (Regions.All(c => c.Value != AddressBindingContext.State))
            {
                string defaultRegion = string.Empty;
                // Only for the identity's own country is the customer's main-address state tried.
                // If the fetch fails or that state is not listed, the first region is used. If the
                // list is empty, State becomes the empty string.
                if (App.Identity.Country == countryCode)
                {
                    try
                    {
                        var customer = await App.DataService.GetCustomerAsync(App.Identity.CustomerID, false, false);

                        defaultRegion = Regions.First(c => c.Value == customer.MainAddress.State).Value;
                    }
                    catch
                    {
                        if (Regions != null && Regions.Any())
                        { defaultRegion = Regions.First().Value; }
                    }
                }
                else
                {
                    // For any other country the first sorted region is taken. An empty list gives
                    // an empty string.
                    var firstRegion = Regions.FirstOrDefault();
                    defaultRegion = firstRegion != null ? firstRegion.Value : string.Empty;
                }

                AddressBindingContext.State = defaultRegion;
                // StatePicker is created only after the constructor has set BindingContext and
                // started this load, so it can still be null here.
                if (StatePicker != null)
                    StatePicker.SelectedValue = defaultRegion;
            }

            return true;
        }

        /// <summary>
        /// async void: no caller observes it, so a failure to load the countries or regions is
        /// logged here and the lists stay as they were.
        /// </summary>
        protected override async void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // A null context loads nothing, and the existing lists stay as they were.
            if (BindingContext != null)
            {
                //get countries
                try
                {
                    await GetCountriesAsync();
                }
                catch (Exception ex)
                {
                    App.Logger.Error(ex);
                }
            }

        }




    }
}
