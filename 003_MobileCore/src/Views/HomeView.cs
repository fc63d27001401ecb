/*
 * Builds the home page once in the constructor: a welcome line, a list of banners and a column of
 * link buttons, all bound to HomeViewModel. Each button's Command is bound by property name, so a
 * tap runs the view model's command directly. Only the banners are fetched, in OnInitializing, and
 * the banner list fills as Banners changes.
 */
using Mobile.Core.Resources;
using Mobile.Core.ViewModels;
using Xamarin.Forms;

namespace Mobile.Core.Views
{
    /// <summary>
    /// The member's home page, the first detail page of MasterView: a greeting, the company's
    /// banners and the quick links of HomeViewModel.
    /// </summary>
    public class HomeView : AuthenticatedContentPage<HomeViewModel>
    {
        public HomeView()
        {
            Title = Labels.Home;

            var banners = new StackLayout { Spacing = App.Layouts.Margin };
            // Each banner item becomes an ImageBannerView with a fixed height of 160.
            BindableLayout.SetItemTemplate(banners, new DataTemplate(() => new ImageBannerView { HeightRequest = 160 }));
            // Using nameof ties the binding path to the property name, so renaming the property
            // updates the path too.
            banners.SetBinding(BindableLayout.ItemsSourceProperty, nameof(HomeViewModel.Banners));

            var layout = new StackLayout
            {
                Padding = App.Layouts.Margin,
                Spacing = App.Layouts.Margin,
                Children =
                {
                    App.Controls.SubheaderLabel().Bind(Label.TextProperty, nameof(HomeViewModel.UserFirstName), Labels.WelcomeFormat),
                    banners,
                    Link(Labels.Dashboard, nameof(HomeViewModel.DashboardClicked)),
                    Link(Labels.Enroll + " " + Labels.CustomerTypeIE, nameof(HomeViewModel.EnrollClicked), Labels.CustomerTypeIE),
                    Link(Labels.Enroll + " " + Labels.CustomerTypePC, nameof(HomeViewModel.EnrollClicked), Labels.CustomerTypePC),
                    Link(Labels.Events, nameof(HomeViewModel.EventsClicked)),
                    Link(Labels.CorporateMessages, nameof(HomeViewModel.MessagesClicked)),
                    Link(Labels.Library, nameof(HomeViewModel.LibraryClicked)),
                    Link(Labels.Reports, nameof(HomeViewModel.ReportsClicked)),
                }
            };

            Content = new ScrollView { Content = layout };
        }

        protected override async void OnInitializing()
        {
            base.OnInitializing();
            // The banners load after the layout exists, so the page is usable while they arrive.
            await ViewModel.GetBanners();
        }

        /// <summary>
        /// The command is bound by path and resolved against the page's binding context. The
        /// parameter is a fixed value, which is how the two Enroll buttons share EnrollClicked and
        /// differ only by their customer type label.
        /// </summary>
        private static Button Link(string text, string command, string parameter = null)
        {
            var button = App.Controls.SecondaryButton(text).Bind(Button.CommandProperty, command);
            button.CommandParameter = parameter;
            return button;
        }
    }
}
