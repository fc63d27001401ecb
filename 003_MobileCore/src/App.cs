using Mobile.Core;
using Mobile.Core.Caching;
using Mobile.Core.Controls;
using Mobile.Core.Helpers.Interfaces;
using Mobile.Core.Models;
using Mobile.Core.Repositories;
using Mobile.Core.Services;
using Mobile.Core.Services.PushNotification;
using Mobile.Core.Settings;
using Mobile.Core.Styles.Colors;
using Mobile.Core.Styles.Fonts;
using Mobile.Core.Styles.Layouts;
using Mobile.Core.Views;
using SyraRio;
using SyraRio.Interfaces;
using Xamarin.Forms;

namespace Mobile
{
    /// <summary>
    /// The application. Its static members hold what every page shares: the services, the
    /// signed-in identity, the look and the navigation.
    /// </summary>
    public class App : Application
    {
        public static IDataService DataService { get; set; }
        public static Identity Identity { get; set; }
        public static ControlFactory Controls { get; set; }
        public static IColorConfigurationCollection Colors { get; set; }
        public static IFontConfigurationCollection Fonts { get; set; }
        public static ILayoutConfiguration Layouts { get; set; }
        public static INavigation Navigation { get; set; }
        public static MasterDetailPage MasterPage { get; set; }
        public static SqliteService Sqlite { get; set; }
        public static IDataCache Cache { get; set; }
        public static IDevice Device { get; set; }
        public static Logger Logger { get; set; }
        public static BuildInfo Build { get; set; }
        public static IApiManager ExigoMobileApi { get; set; }
        public static IShoppingCartRepository ShoppingCartRepository { get; set; }
        public static PushNotificationMessage QueuedPushIntentMessage { get; set; }
        public static bool IsApiError { get; set; }

        /// <summary>
        /// Sets up the shared members; the platform's DependencyService registrations must be in
        /// place first. A saved sign-in comes back with its identity and API token, and the first
        /// page is chosen.
        /// </summary>
        public App()
        {
            Logger = new Logger();
            Build = new BuildInfo(DependencyService.Get<IAppVersion>());
            var deviceFactory = DependencyService.Get<IDeviceFactory>();
            Device = deviceFactory != null ? deviceFactory.Create() : null;

            Colors = new MaterialColors();
            Fonts = new MaterialFonts();
            Layouts = new MaterialLayouts();
            Controls = new ControlFactory();

            if (DependencyService.Get<ISqliteService>() == null)
            {
                DependencyService.Register<ISqliteService, SqliteConnectionService>();
            }
            Sqlite = new SqliteService();
            DataCacheConfig.Initialize(new SqliteCacheProvider());
            Cache = new DataCacheService();
            ShoppingCartRepository = new ShoppingCartRepository();

            DataService = new ApiDataService();

            // The phone's push service registers the device once a member signs in ("Authenticated").
            var push = DependencyService.Get<Core.Services.PushNotification.IPushNotificationService>();
            if (push != null && !PushNotificationServiceBase.IsInitialized)
            {
                push.Init();
            }

            Identity = Sqlite.GetIdentity();
            var jwt = Sqlite.GetJwt();
            if (jwt != null)
            {
                ExigoMobileApi = new SolneniaMobileApi(jwt.Token, ApiSettings.ApiUrlBase);
            }

            // A saved sign-in only has its API version checked again; otherwise the member signs in.
            MainPage = Identity != null && jwt != null ? (Page)new ReauthenticateView() : new LoginView();
        }
    }
}
