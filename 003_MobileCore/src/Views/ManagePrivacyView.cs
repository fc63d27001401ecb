/*
 * Shows one row with a label and a switch bound to AllowActivityLogging on the view model.
 * Flipping the switch updates the bound property through the binding.
 */
using Mobile.Core.Resources;
using Mobile.Core.ViewModels;
using Xamarin.Forms;

namespace Mobile.Core.Views
{
    /// <summary>
    /// One switch: whether the app logs the member's activity.
    /// </summary>
    public class ManagePrivacyView : AuthenticatedContentPage<ManagePrivacyViewModel>
    {
        public ManagePrivacyView()
        {
            Title = Labels.PrivacyInformation;

            // The label fills and expands, which pushes the switch to the far edge of the row.
            Content = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(App.Layouts.Margin),
                Children =
                {
                    App.Controls.PrimaryContentLabel(Labels.ActivityLogging).With(l => l.HorizontalOptions = LayoutOptions.FillAndExpand),
                    new Switch().Bind(Switch.IsToggledProperty, nameof(ViewModel.AllowActivityLogging))
                }
            };
        }
    }
}
