/*
 * Builds an address edit form bound to a given AddressViewModel. The constructor ties the model to
 * this page, binds the entries and pickers to the model's properties and puts its Done command on
 * the toolbar. The country list is fetched on the first appearance while a member is signed in.
 */
using Mobile.Core.Controls;
using Mobile.Core.Resources;
using Mobile.Core.ViewModels;
using Xamarin.Forms;

namespace Mobile.Core.Views.Account
{
    /// <summary>
    /// Edits one of the member's addresses; Done saves it through the address view model.
    /// </summary>
    public class ManageAddressView : AuthenticatedContentPage
    {
        readonly AddressViewModel _viewModel;

        public ManageAddressView(AddressViewModel viewModel)
        {
            _viewModel = viewModel;
            _viewModel.Page = this;
            BindingContext = _viewModel;
            Title = Labels.UpdateAddress;
            // The page itself is the command parameter, so the command knows which page issued it.
            ToolbarItems.Add(new ToolbarItem { Text = Labels.Done, Command = _viewModel.DoneCommand, CommandParameter = this });

            // Each picker binds its value before its list, so a list that arrives later keeps the
            // value already chosen.
            Content = new ScrollView
            {
                Content = new StackLayout
                {
                    Padding = new Thickness(App.Layouts.Margin),
                    Children =
                    {
                        App.Controls.SubheaderLabel().Bind(Label.TextProperty, nameof(AddressViewModel.Type)),
                        App.Controls.Entry(Labels.Address1).Bind(FloatLabelEntry.TextProperty, nameof(AddressViewModel.Address1)),
                        App.Controls.Entry(Labels.Address2).Bind(FloatLabelEntry.TextProperty, nameof(AddressViewModel.Address2)),
                        App.Controls.Picker(Labels.Country)
                            .Bind(FloatLabelPicker.SelectedValueProperty, nameof(AddressViewModel.Country))
                            .Bind(FloatLabelPicker.ItemsSourceProperty, nameof(AddressViewModel.Countries)),
                        App.Controls.Picker(Labels.State)
                            .Bind(FloatLabelPicker.SelectedValueProperty, nameof(AddressViewModel.State))
                            .Bind(FloatLabelPicker.ItemsSourceProperty, nameof(AddressViewModel.Regions)),
                        App.Controls.Entry(Labels.City).Bind(FloatLabelEntry.TextProperty, nameof(AddressViewModel.City)),
                        App.Controls.Entry(Labels.Zip).Bind(FloatLabelEntry.TextProperty, nameof(AddressViewModel.Zip))
                    }
                }
            };
        }

        protected override async void OnInitializing()
        {
            base.OnInitializing();
            // AuthenticatedContentPage calls this once, on the first appearance while signed in.
            // Being async void, OnAppearing does not wait for it, so the form shows before the
            // countries arrive and the country picker fills in afterwards.
            await _viewModel.GetCountriesAsync();
        }
    }
}
