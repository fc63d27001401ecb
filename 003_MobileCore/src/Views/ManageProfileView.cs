/*
 * Builds five floating-label entries bound to the profile view model and fetches the profile in
 * OnInitializing, so the entries fill in once it arrives. The Done item runs the view model's
 * DoneCommand with this page as its parameter.
 */
using Mobile.Core.Controls;
using Mobile.Core.Resources;
using Mobile.Core.ViewModels;
using Xamarin.Forms;

namespace Mobile.Core.Views
{
    /// <summary>
    /// Edits the member's name, company, email and phone; Done saves them.
    /// </summary>
    public class ManageProfileView : AuthenticatedContentPage<ManageProfileViewModel>
    {
        public ManageProfileView()
        {
            Title = Labels.Profile;
            // The page itself is passed as the command parameter, giving DoneCommand the page it
            // was run from.
            ToolbarItems.Add(new ToolbarItem { Text = Labels.Done, Command = ViewModel.DoneCommand, CommandParameter = this });

            Content = new ScrollView
            {
                Content = new StackLayout
                {
                    Padding = new Thickness(App.Layouts.Margin),
                    Children =
                    {
                        App.Controls.Entry(Labels.FirstName).Bind(FloatLabelEntry.TextProperty, nameof(ViewModel.FirstName)),
                        App.Controls.Entry(Labels.LastName).Bind(FloatLabelEntry.TextProperty, nameof(ViewModel.LastName)),
                        App.Controls.Entry(Labels.Company).Bind(FloatLabelEntry.TextProperty, nameof(ViewModel.Company)),
                        App.Controls.EmailEntry().Bind(FloatLabelEntry.TextProperty, nameof(ViewModel.Email)),
                        App.Controls.PhoneEntry().Bind(FloatLabelEntry.TextProperty, nameof(ViewModel.Phone))
                    }
                }
            };
        }

        protected override async void OnInitializing()
        {
            base.OnInitializing();
            // The entries exist before the data does and update as GetProfile sets the bound
            // properties.
            await ViewModel.GetProfile();
        }
    }
}
