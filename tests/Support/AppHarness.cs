using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Mobile.Core.Views;
using Phone;
using Xamarin.Forms;

namespace Mobile.Tests.Support
{
    /// <summary>
    /// Drives the app on the phone stand-in as a person would, over an AppFixture: starts it again,
    /// signs in through LoginView's entries and button, opens MasterView's menu entries, finds views
    /// in pages and waits for what the app does in the background. What the app shows or asks the
    /// phone for is in PhoneStandIn.Dialogs, PhoneStandIn.Actions and PhoneStandIn.Services.OpenedUris.
    /// </summary>
    public static class AppHarness
    {
        public static Page MainPage => Application.Current.MainPage;

        /// <summary>
        /// Starts the app again as the phone does after it was closed: a new Mobile.App on the same
        /// database and server, showing LoginView or, with a stored sign-in, ReauthenticateView.
        /// </summary>
        public static Mobile.App Restart(this AppFixture fixture)
        {
            Mobile.App.IsApiError = false; // a new process starts without it
            return new Mobile.App();
        }

        /// <summary>
        /// Signs out whoever a former test left signed in and starts the app again on LoginView.
        /// </summary>
        public static async Task<LoginView> SignedOutAsync(this AppFixture fixture)
        {
            if (Mobile.App.Identity != null)
                await Mobile.App.DataService.LogoutAsync(default);
            fixture.Restart();
            return await WaitForMainPageAsync<LoginView>();
        }

        /// <summary>
        /// Types the login and password into LoginView, taps its button and waits until the app
        /// shows another page or an alert, or opens an address; gives the page then shown.
        /// </summary>
        public static async Task<Page> SignInOnLoginViewAsync(this AppFixture fixture, string login = ApiServerFixture.MemberLogin, string password = ApiServerFixture.MemberPassword)
        {
            var view = await fixture.SignedOutAsync();
            int dialogs = PhoneStandIn.Dialogs.Count, opened = PhoneStandIn.Services.OpenedUris.Count;
            var entries = view.Descendants<Entry>().ToList();
            entries.Single(e => !e.IsPassword).Text = login;
            entries.Single(e => e.IsPassword).Text = password;
            view.Descendants<Button>().Single().SendClicked();
            return await WaitForMainPageAsync<Page>(page => page != view || PhoneStandIn.Dialogs.Count > dialogs || PhoneStandIn.Services.OpenedUris.Count > opened);
        }

        /// <summary>
        /// Signs a seeded member in through LoginView and gives MasterView, which shows Home.
        /// </summary>
        public static async Task<MasterView> SignInToMasterAsync(this AppFixture fixture, string login = ApiServerFixture.MemberLogin, string password = ApiServerFixture.MemberPassword)
        {
            var page = await fixture.SignInOnLoginViewAsync(login, password);
            return page as MasterView ?? throw new InvalidOperationException($"Signing in as {login} shows {page.GetType().Name}");
        }

        /// <summary>
        /// Taps the menu entry of that name, as MasterView's menu list selects it, and gives the
        /// page then shown: the new detail page, or the modal page pushed over it.
        /// </summary>
        public static Page OpenMenu(this MasterView master, string name)
        {
            var menu = (ListView)((ContentPage)master.Master).Content;
            menu.SelectedItem = menu.ItemsSource.Cast<INavigationListItem>().Single(i => i.Name == name);
            return App.Navigation.ModalStack.LastOrDefault() ?? CurrentPage(master);
        }

        /// <summary>
        /// The page on top of MasterView's detail navigation.
        /// </summary>
        public static Page CurrentPage(this MasterView master) => ((NavigationPage)master.Detail).CurrentPage;

        /// <summary>
        /// Waits until the phone has put a page of that type (and condition) on screen as the main page.
        /// </summary>
        public static async Task<T> WaitForMainPageAsync<T>(Func<T, bool> condition = null) where T : Page
        {
            T page = null;
            await WaitUntilAsync(() =>
            {
                lock (PhoneStandIn.MainPages)
                    page = PhoneStandIn.MainPages.LastOrDefault() as T;
                return page != null && page == MainPage && (condition == null || condition(page));
            });
            return page;
        }

        /// <summary>
        /// Every view of that type in the element's tree, depth first.
        /// </summary>
        public static IEnumerable<T> Descendants<T>(this Element root) where T : Element
        {
            foreach (var child in ((IElementController)root).LogicalChildren.ToList())
            {
                if (child is T found)
                    yield return found;
                foreach (var descendant in child.Descendants<T>())
                    yield return descendant;
            }
        }

        /// <summary>
        /// Waits until the app, working in the background, makes the condition true.
        /// </summary>
        public static async Task WaitUntilAsync(Func<bool> condition, int timeoutMilliseconds = 15000)
        {
            for (var waited = 0; !condition(); waited += 20)
            {
                if (waited > timeoutMilliseconds)
                    throw new TimeoutException("The app did not get there in time.");
                await Task.Delay(20);
            }
        }
    }
}
