/*
 * Lists the member's addresses as tappable rows with separators. Loading happens in OnInitializing
 * and again on each "Refresh" message sent by an AddressViewModel. Every load fetches the
 * addresses and rebuilds the whole content from them. A tap pushes the editor that EditorFactory
 * builds for the address's view model.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Mobile.Core.Controls;
using Mobile.Core.Gestures;
using Mobile.Core.Resources;
using Mobile.Core.ViewModels;
using Xamarin.Forms;

namespace Mobile.Core.Views
{
    /// <summary>
    /// The member's addresses; tapping one opens its editor, and a saved address reloads the list.
    /// </summary>
    public class ManageAddressesView : AuthenticatedContentPage<ManageAddressesViewModel>
    {
        public ManageAddressesView()
        {
            Title = Labels.UpdateAddress;
            Content = new LoadingLayout();
            // The subscription is made in the constructor, so a refresh can rebuild the list while
            // this page sits under the editor.
            MessagingCenter.Subscribe<AddressViewModel>(this, "Refresh", async sender => await LoadAsync());
        }

        protected override async void OnInitializing()
        {
            base.OnInitializing();
            await LoadAsync();
        }

        async Task LoadAsync()
        {
            await ViewModel.GetCustomerAddresses();

            // Addresses is refilled in place, so the rows are built again from it after each load.
            var rows = new StackLayout { Spacing = 0 };
            foreach (var address in ViewModel.Addresses)
            {
                // The third line joins City, State, Zip and Country with single spaces; an empty
                // part still leaves its space.
                var item = new ListItemLayout
                {
                    PrimaryContent = new List<View>
                    {
                        App.Controls.PrimaryContentLabel(address.Type.ToString()),
                        App.Controls.SecondaryContentLabel(address.Address1),
                        App.Controls.SecondaryContentLabel(string.Format("{0} {1} {2} {3}", address.City, address.State, address.Zip, address.Country))
                    }
                };
                // Each row's tap captures its own address from the loop, so it opens the editor
                // for that address.
                item.PrimaryGestures.Add(GestureRecognizerFactory.AnimatedTapAsync(view =>
                    App.Navigation.PushAsync(EditorFactory.Create(ViewModel.ToViewModel(address)))));
                rows.Children.Add(item);
                rows.Children.Add(App.Controls.Separator());
            }
            Content = new ScrollView { Content = rows };
        }
    }
}
