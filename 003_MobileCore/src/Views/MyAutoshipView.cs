/*
 * Shows the member's autoship, which the view model loads while a loading placeholder stands in
 * for the content. The finished layout binds to the view model. AutoOrder fields supply the
 * description, next run date, total and item lines, HasAutoOrder chooses between the autoship
 * block and an empty message, and EditCommand drives the Edit button. When the page appears again
 * with ReturningFromEdit set, the flag is cleared and the autoship is fetched once more. The bound
 * values then refresh without the layout being rebuilt.
 */
using System;
using Mobile.Core.Converters;
using Mobile.Core.Resources;
using Mobile.Core.ViewModels;
using Xamarin.Forms;

namespace Mobile.Core.Views
{
    /// <summary>
    /// The member's autoship: its items, next run date and total, with Edit (the web page of the
    /// autoship) and its shipping address. Coming back from the edit reads the autoship again.
    /// </summary>
    public class MyAutoshipView : AuthenticatedContentPage<MyAutoshipViewModel>
    {
        public MyAutoshipView()
        {
            Title = Labels.MyAutoship;
            Content = new LoadingLayout();
        }

        protected override async void OnInitializing()
        {
            base.OnInitializing();

            try
            {
                await ViewModel.GetAutoOrderAsync();
            }
            catch (Exception exception)
            {
                OnInitializingError(exception);
                // The return skips building the layout when the first fetch fails.
                return;
            }

            var lines = new StackLayout();
            BindableLayout.SetItemTemplate(lines, new DataTemplate(() =>
            {
                var row = new DefinitionListLayout();
                row.Label.SetBinding(Label.TextProperty, "ItemDescription");
                // The value is unboxed as decimal, so the bound Quantity must be a decimal. N0
                // drops the fraction and groups digits, e.g. 1500 becomes 1,500 in en-US before it
                // goes into ItemQuantityFormat.
                row.Value.Bind(Label.TextProperty, "Quantity", value => string.Format(Labels.ItemQuantityFormat, ((decimal)value).ToString("N0")));
                return row;
            }));
            // Each entry in AutoOrder.Details becomes one row from the template above.
            lines.SetBinding(BindableLayout.ItemsSourceProperty, "AutoOrder.Details");

            var shippingAddress = App.Controls.SecondaryButton(Labels.ShippingAddress);
            shippingAddress.Clicked += async (sender, e) => await App.Navigation.PushAsync(new ChooseAutoOrderShippingAddressView());

            var autoship = new StackLayout
            {
                Padding = App.Layouts.ModalPadding,
                Children =
                {
                    App.Controls.PrimaryContentLabel().Bind(Label.TextProperty, "AutoOrder.AutoOrderDescription"),
                    DefinitionListLayout.Row(Labels.NextRunDate, new Binding("AutoOrder.NextRunDate", stringFormat: "{0:d}")),
                    DefinitionListLayout.Row(Labels.Total, new Binding("AutoOrder.Total", converter: new CurrencySignConverter())),
                    App.Controls.Subheader(Labels.Items),
                    lines,
                    App.Controls.PrimaryButton(Labels.Edit).Bind(Button.CommandProperty, nameof(MyAutoshipViewModel.EditCommand)),
                    shippingAddress
                }
            };
            autoship.SetBinding(IsVisibleProperty, nameof(MyAutoshipViewModel.HasAutoOrder));

            var empty = new EmptyListLayout(Labels.NoAutoshipFound);
            // With the inverted converter the empty message is visible exactly when the autoship
            // block is not.
            empty.SetBinding(IsVisibleProperty, nameof(MyAutoshipViewModel.HasAutoOrder), converter: new InvertedBooleanConverter());

            Content = new ScrollView { Content = new StackLayout { Children = { autoship, empty } } };
        }

        protected override async void OnAuthenticatedAppearing()
        {
            base.OnAuthenticatedAppearing();

            // Only a return from the edit triggers a reload; other appearances keep the data
            // already loaded.
            if (!ViewModel.ReturningFromEdit) return;
            // The flag is cleared before the await, so a second appearance during the fetch does
            // not start another one.
            ViewModel.ReturningFromEdit = false;
            try
            {
                await ViewModel.GetAutoOrderAsync();
            }
            catch (Exception exception)
            {
                OnInitializingError(exception);
            }
        }
    }
}
