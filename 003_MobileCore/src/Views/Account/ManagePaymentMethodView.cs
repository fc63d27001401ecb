/*
 * Builds the form for a new payment method, with its own ManagePaymentMethodViewModel. A type
 * picker offers three kinds, and its value switches which of two field groups shows: the card
 * fields for either credit card, the bank fields for the bank account. The billing address fields
 * always show. Done runs the model's command with this page as parameter. On the first appearance
 * while signed in, the model loads auto order IDs and then the countries, in that order.
 */
using System;
using System.Collections.Generic;
using Mobile.Core.Controls;
using Mobile.Core.Models;
using Mobile.Core.Resources;
using Mobile.Core.ViewModels.Account;
using Xamarin.Forms;

namespace Mobile.Core.Views.Account
{
    /// <summary>
    /// Enters a card or a bank account with its billing address; Done checks and saves it. Internal
    /// like its view model.
    /// </summary>
    internal class ManagePaymentMethodView : AuthenticatedContentPage
    {
        readonly ManagePaymentMethodViewModel _viewModel = new ManagePaymentMethodViewModel();

        public ManagePaymentMethodView()
        {
            _viewModel.Page = this;
            BindingContext = _viewModel;
            Title = Labels.PaymentMethod;
            // Passing the page lets the command reach the page that issued it.
            ToolbarItems.Add(new ToolbarItem { Text = Labels.Done, Command = _viewModel.DoneCommand, CommandParameter = this });

            // The kinds that saving handles.
            var types = new List<ListItem<PaymentMethodType>>();
            // Only these three types are offered. Each entry's text is the enum name itself; for
            // example, it reads PrimaryCreditCard.
            foreach (var type in new[] { PaymentMethodType.PrimaryCreditCard, PaymentMethodType.SecondaryCreditCard, PaymentMethodType.PrimaryBankAccount })
                types.Add(new ListItem<PaymentMethodType> { Value = type, Description = type.ToString() });
            // This is the converter for the two visibility bindings. Any value other than
            // PrimaryBankAccount counts as a card, so both credit card types show the card fields.
            // It casts the bound value to PaymentMethodType.
            Func<object, bool> isCard = value => (PaymentMethodType)value != PaymentMethodType.PrimaryBankAccount;

            // The bank group binds to the negation of isCard, so exactly one of the two groups is
            // visible for any picked type. The fields of the hidden group stay bound to the model.
            Content = new ScrollView
            {
                Content = new StackLayout
                {
                    Padding = new Thickness(App.Layouts.Margin),
                    Children =
                    {
                        new ListPicker<PaymentMethodType> { Title = Labels.PaymentMethod, ItemsSource = types }
                            .Bind(ListPicker<PaymentMethodType>.SelectedValueProperty, nameof(_viewModel.PaymentMethodType)),
                        App.Controls.Entry(Labels.NameOnBankAccount).Bind(FloatLabelEntry.TextProperty, nameof(_viewModel.NameOnAccount)),
                        new StackLayout
                        {
                            Children =
                            {
                                App.Controls.Entry(Labels.CardNumber, Keyboard.Numeric).Bind(FloatLabelEntry.TextProperty, nameof(_viewModel.CardNumber)),
                                App.Controls.MonthsPicker().Bind(FloatLabelPicker.SelectedValueProperty, nameof(_viewModel.ExpirationMonth)),
                                App.Controls.YearsPicker(null, 0, 10).Bind(FloatLabelPicker.SelectedValueProperty, nameof(_viewModel.ExpirationYear)),
                                App.Controls.Entry(Labels.CVV, Keyboard.Numeric).Bind(FloatLabelEntry.TextProperty, nameof(_viewModel.CVV))
                            }
                        }.Bind(IsVisibleProperty, nameof(_viewModel.PaymentMethodType), isCard),
                        new StackLayout
                        {
                            Children =
                            {
                                App.Controls.Entry(Labels.BankName).Bind(FloatLabelEntry.TextProperty, nameof(_viewModel.BankName)),
                                App.Controls.Entry(Labels.AccountNumber, Keyboard.Numeric).Bind(FloatLabelEntry.TextProperty, nameof(_viewModel.AccountNumber)),
                                App.Controls.Entry(Labels.BankRoutingNumber, Keyboard.Numeric).Bind(FloatLabelEntry.TextProperty, nameof(_viewModel.RoutingNumber))
                            }
                        }.Bind(IsVisibleProperty, nameof(_viewModel.PaymentMethodType), value => !isCard(value)),
                        App.Controls.SubheaderLabel(Labels.BillingAddress),
                        App.Controls.Entry(Labels.Address1).Bind(FloatLabelEntry.TextProperty, nameof(_viewModel.BillingAddressLine1)),
                        App.Controls.Entry(Labels.Address2).Bind(FloatLabelEntry.TextProperty, nameof(_viewModel.BillingAddressLine2)),
                        new ListPicker<string> { Title = Labels.Country }
                            .Bind(ListPicker<string>.SelectedValueProperty, nameof(_viewModel.BillingCountry))
                            .Bind(ListPicker<string>.ItemsSourceProperty, nameof(_viewModel.Countries)),
                        new ListPicker<string> { Title = Labels.State }
                            .Bind(ListPicker<string>.SelectedValueProperty, nameof(_viewModel.BillingState))
                            .Bind(ListPicker<string>.ItemsSourceProperty, nameof(_viewModel.Regions)),
                        App.Controls.Entry(Labels.City).Bind(FloatLabelEntry.TextProperty, nameof(_viewModel.BillingCity)),
                        App.Controls.Entry(Labels.Zip).Bind(FloatLabelEntry.TextProperty, nameof(_viewModel.BillingZip))
                    }
                }
            };
        }

        protected override async void OnInitializing()
        {
            base.OnInitializing();
            // The auto order IDs are awaited before the countries are fetched, so the two loads
            // run one after the other. OnAppearing waits for neither, since this method is async
            // void.
            await _viewModel.GetAutoOrderIDsAsync();
            await _viewModel.GetCountriesAsync();
        }
    }
}
