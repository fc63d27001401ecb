/*
 * Backs the home screen. The constructor reads the signed-in user's first name, maps the device
 * culture to a language ID and wires each menu command to its handler. GetBanners uses that
 * language ID to load banners, so it must run after construction, and on failure it publishes an
 * empty list instead of throwing. Every menu handler opens its page through NavigateToModalAsync,
 * which pushes onto whatever stack App.Navigation holds, the stack that NavigateToPage sets when
 * it swaps the master page's detail. Each property setter raises a change notification only when
 * the stored value actually changes.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using System.Globalization;
using Mobile.Core.Models;
using Mobile.Core.Resources;
using Mobile.Core.Views;
using Mobile.Core.Views.Reports;

namespace Mobile.Core.ViewModels
{
    public class HomeViewModel : ViewModel
    {
        public HomeViewModel()
        {
            // Read once here, so a later change to App.Identity shows only if UserFirstName is set
            // again.
            this.UserFirstName = App.Identity.FirstName;

            CultureInfo ci = DependencyService.Get<ILocalize>().GetCurrentCultureInfo();
            // Only the two-letter language is matched, so any other language, such as "fr", falls
            // through to English.
            switch (ci.TwoLetterISOLanguageName.ToLower())
            {
                case "en": this.DeviceLanguageID = Languages.English; break;
                case "es": this.DeviceLanguageID = Languages.Spanish; break;
                // Every Chinese culture maps to ChineseMalaysia except the exact name "zh-TW". For
                // example, "zh-CN" and "zh-HK" both get ChineseMalaysia.
                case "zh":
                    this.DeviceLanguageID = Languages.ChineseMalaysia;

                    // The string == comparison is ordinal and case-sensitive, so only "zh-TW"
                    // written exactly this way selects Traditional Chinese.
                    if (ci.Name == "zh-TW")
                        this.DeviceLanguageID = Languages.ChineseTraditional;
                    break;
                default: this.DeviceLanguageID = Languages.English; break;
            }

            //Menu Items
            this.DashboardClicked = new Command(OnDashboardClickedAsync);
            // This is the only generic command: the bound command parameter carries the
            // customer-type label that OnEnrollClickedAsync compares.
            this.EnrollClicked = new Command<string>(OnEnrollClickedAsync);
            this.ReportsClicked = new Command(OnReportsClickedAsync);
            this.EventsClicked = new Command(OnEventsClickedAsync);
            this.MessagesClicked = new Command(OnMessagesClickedAsync);
            this.LibraryClicked = new Command(OnLibraryClickedAsync);           
        }


        #region Properties

        private string _userFirstName;
        public string UserFirstName
        {
            get { return _userFirstName; }
            set
            {
                // The ordinal comparison means a change in letter case alone still counts as a
                // change and raises a notification.
                if (string.Equals(_userFirstName, value, StringComparison.Ordinal))
                    return;
                _userFirstName = value;
                OnPropertyChanged(nameof(UserFirstName));
            }
        }

        
        private ObservableCollection<HomePageBanner> _banners;
        public ObservableCollection<HomePageBanner> Banners
        {
            get { return _banners; }
            set
            {
                // The comparison is by reference: assigning the same instance again is ignored,
                // while a new instance always notifies, even when it holds identical items.
                if (!ReferenceEquals(_banners, value))
                {
                    _banners = value;
                    OnPropertyChanged(nameof(Banners));
                }
            }
        }

        private int _deviceLanguageID;
        public int DeviceLanguageID
        {
            get { return _deviceLanguageID; }
            set
            {
                if (_deviceLanguageID == value)
                    return;
                _deviceLanguageID = value;
                OnPropertyChanged(nameof(DeviceLanguageID));
            }
        }
        public async Task GetBanners()
        {
            HomePageBanner[] banners = null;
            try
            {
                // Banners are requested in the language chosen in the constructor, so a later
                // change to DeviceLanguageID takes effect only on the next call.
                banners = await App.DataService.GetHomePageBanners(this.DeviceLanguageID);
            }
            catch (Exception ex)
            {
                // The error is logged and swallowed, so callers always end up with a non-null,
                // possibly empty Banners collection.
                banners = new HomePageBanner[0];
                App.Logger.Error(ex);
            }

            // A fresh collection is built so that the Banners setter sees a new reference and
            // always raises its notification.
            var bannerCollection = new ObservableCollection<HomePageBanner>();
            foreach (var banner in banners)
                bannerCollection.Add(banner);

            // The old collection is emptied before it is replaced, so any binding still holding
            // the old instance also sees no items.
            if (this.Banners != null && this.Banners.Any())
                this.Banners.Clear();

            this.Banners = bannerCollection;
        }

        private ICommand _dashboardClicked;
        public ICommand DashboardClicked
        {
            get { return _dashboardClicked; }
            set
            {
                if (Equals(_dashboardClicked, value))
                    return;
                _dashboardClicked = value;
                OnPropertyChanged(nameof(DashboardClicked));
            }
        }

        private async void OnDashboardClickedAsync(object sender)
        {
            await NavigateToModalAsync(new DashboardView());

        }

        private ICommand _enrollClicked;
        public ICommand EnrollClicked
        {
            get { return _enrollClicked; }
            set
            {
                if (Equals(_enrollClicked, value))
                    return;
                _enrollClicked = value;
                OnPropertyChanged(nameof(EnrollClicked));
            }
        }

        /// <summary>
        /// The parameter is compared with localized label strings. Any other value, including null,
        /// does nothing.
        /// </summary>
        private async void OnEnrollClickedAsync(string action)
        {
            if (action == Labels.CustomerTypeIE)
            {
                // The content is fetched synchronously before the page is pushed.
                var content = App.DataService.GetEnrollmentContentByType(EnrollmentType.IndependentExecutive);
                await NavigateToModalAsync(new ExternalWebView(content));
            }
            else if (action == Labels.CustomerTypePC)
            {
                var content = App.DataService.GetEnrollmentContentByType(EnrollmentType.PreferredCustomer);
                await NavigateToModalAsync(new ExternalWebView(content));
            }

        }

        private ICommand _reportsClicked;
        public ICommand ReportsClicked
        {
            get { return _reportsClicked; }
            set
            {
                if (Equals(_reportsClicked, value))
                    return;
                _reportsClicked = value;
                OnPropertyChanged(nameof(ReportsClicked));
            }
        }

        private async void OnReportsClickedAsync(object sender)
        {
            await NavigateToModalAsync(new ReportListView());
        }

        private ICommand _eventsClicked;
        public ICommand EventsClicked
        {
            get { return _eventsClicked; }
            set
            {
                if (Equals(_eventsClicked, value))
                    return;
                _eventsClicked = value;
                OnPropertyChanged(nameof(EventsClicked));
            }
        }

        private async void OnEventsClickedAsync(object sender)
        {
            await NavigateToModalAsync(new ExternalWebView(App.DataService.GetEventsContent()));
        }

        private ICommand _messagesClicked;
        public ICommand MessagesClicked
        {
            get { return _messagesClicked; }
            set
            {
                if (Equals(_messagesClicked, value))
                    return;
                _messagesClicked = value;
                OnPropertyChanged(nameof(MessagesClicked));
            }
        }

        private async void OnMessagesClickedAsync(object sender)
        {
            await NavigateToModalAsync(new PushNotificationListView());
        }

        private ICommand _libraryClicked;
        public ICommand LibraryClicked
        {
            get { return _libraryClicked; }
            set
            {
                if (Equals(_libraryClicked, value))
                    return;
                _libraryClicked = value;
                OnPropertyChanged(nameof(LibraryClicked));
            }
        }

        private async void OnLibraryClickedAsync(object sender)
        {
            await NavigateToModalAsync(new ExternalWebView(App.DataService.GetLibraryContent()));
        }

        #endregion

        #region Navigation

        private void NavigateToPage(Page page)
        {
            // A new NavigationPage wraps the page, which starts a fresh navigation stack in the
            // detail area.
            App.MasterPage.Detail = new NavigationPage(page);
            // App.Navigation is updated so that later NavigateToModalAsync calls push onto this
            // new stack.
            App.Navigation = App.MasterPage.Detail.Navigation;
        }

        private async Task NavigateToModalAsync(Page page)
        {
            // PushAsync pushes the page onto the current navigation stack held in App.Navigation.
            await App.Navigation.PushAsync(page);
        }

        #endregion
    }
}
