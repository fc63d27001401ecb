/*
 * Covers sign-in and start-up: reaching Home in MasterView through LoginView, wrong or empty
 * passwords, a retail customer sent to the web shop with an encrypted token, restarting with a
 * stored sign-in, a server that needs a newer app, the dashboard, menu navigation and the login
 * model's CanLogin notifications. Tests read what the phone saw through PhoneStandIn's dialogs,
 * main pages and opened addresses. AgainstAServerThatNeedsANewerAppAsync starts a second API
 * server with a raised minimum version, points ApiSettings.ApiUrlBase at it while the given step
 * runs, then restores the shared server's address and stops the extra server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Mobile.Core.Resources;
using Mobile.Core.Settings;
using Mobile.Core.Views;
using Mobile.Core.Views.Reports;
using Mobile.Tests.Support;
using Phone;
using SyraRio.Helpers;
using Xamarin.Forms;
using Xunit;

namespace Mobile.Tests
{
    /// <summary>
    /// Classes in the same xUnit collection do not run in parallel, so these tests never overlap
    /// with others using the same app and phone state.
    /// </summary>
    [Collection(AppFixture.Collection)]
    public class SignInTests : IClassFixture<AppFixture>
    {
        readonly AppFixture _app;

        public SignInTests(AppFixture app)
        {
            _app = app;
        }

        [Fact]
        public void SigningInThroughLoginViewShowsHomeWithTheMembersFirstNameInMasterView() => MainThread.Run(async () =>
        {
            var master = await _app.SignInToMasterAsync();

            // App.MasterPage and App.Navigation must point at this master and its detail's
            // navigation, since tests push pages through App.Navigation.
            Assert.Same(master, App.MasterPage);
            Assert.Same(master.Detail.Navigation, App.Navigation);
            var home = Assert.IsType<HomeView>(master.CurrentPage());
            // Reads the member from the server for the first name the welcome label must show.
            var member = (await (await _app.Server.SignInAsync()).CustomerService.GetCustomers()).Customers.Single();
            Assert.Contains(home.Descendants<Label>(), l => l.Text == string.Format(Labels.WelcomeFormat, member.FirstName));
            // The banners come from the server after Home appears, each shown as an ImageBannerView.
            await AppHarness.WaitUntilAsync(() => home.ViewModel.Banners?.Count > 0 && home.Descendants<ImageBannerView>().Count() == home.ViewModel.Banners.Count);
        });

        [Fact]
        public void AWrongPasswordShowsTheInvalidCredentialsAlertAndStaysOnLoginView() => MainThread.Run(async () =>
        {
            var page = await _app.SignInOnLoginViewAsync(password: "not-her-password");

            Assert.IsType<LoginView>(page);
            var alert = PhoneStandIn.Dialogs.Last();
            Assert.Equal(Labels.Error_GenericLoginFailure, alert.Title);
            Assert.Equal(Labels.Error_InvalidLoginCredentials, alert.Message);
            Assert.Null(App.Identity);
        });

        [Fact]
        public void AnEmptyPasswordShowsTheValidationAlertWithoutSigningIn() => MainThread.Run(async () =>
        {
            var page = await _app.SignInOnLoginViewAsync(password: "");

            Assert.IsType<LoginView>(page);
            var alert = PhoneStandIn.Dialogs.Last();
            Assert.Equal(Labels.Alert_GenericErrorTitle, alert.Title);
            Assert.Equal("Please enter a password", alert.Message);
            // An empty password is refused before any token is stored.
            Assert.Null(App.Sqlite.GetJwt());
        });

        [Fact]
        public void ARetailCustomerIsSentToTheWebShopWithASilentLoginToken() => MainThread.Run(async () =>
        {
            var page = await _app.SignInOnLoginViewAsync("100020", "demo-tom");

            Assert.IsType<LoginView>(page);
            var opened = PhoneStandIn.Services.LastOpenedUri.AbsoluteUri;
            // Formatting the silent login URL with an empty token gives the part that comes before
            // the token.
            var prefix = string.Format(ApiSettings.RetailWebViewSilentLoginURL, "");
            Assert.StartsWith(prefix, opened);
            // The token is unescaped from the URL, then Base64-decoded.
            var token = Convert.FromBase64String(Uri.UnescapeDataString(opened.Substring(prefix.Length)));
            using (var aes = System.Security.Cryptography.Aes.Create())
            {
                aes.Key = System.Text.Encoding.UTF8.GetBytes(GlobalSettings.Sha256Key);
                // The first 16 bytes are the AES-CBC IV and the rest is ciphertext; the decrypted
                // text must start with the customer login and a pipe.
                var content = aes.DecryptCbc(token.AsSpan(16), token.AsSpan(0, 16));
                Assert.StartsWith("100020|", System.Text.Encoding.UTF8.GetString(content));
            }
        });

        [Fact]
        public void RestartingWithAStoredSignInGoesThroughReauthenticateViewToMasterView() => MainThread.Run(async () =>
        {
            await _app.SignInToMasterAsync();

            // Counted before the restart, so only the pages shown after it are compared.
            var shown = PhoneStandIn.MainPages.Count;
            _app.Restart();

            var master = await AppHarness.WaitForMainPageAsync<MasterView>();

            // A restart with a stored sign-in shows ReauthenticateView and then MasterView, and no
            // other page.
            Assert.Equal(new[] { typeof(ReauthenticateView), typeof(MasterView) }, PhoneStandIn.MainPages.Skip(shown).Select(p => p.GetType()));
            Assert.IsType<HomeView>(master.CurrentPage());
        });

        [Fact]
        public void RestartingAgainstAServerThatNeedsANewerAppShowsUpdateView() => MainThread.Run(async () =>
        {
            await _app.SignInToMasterAsync();
            var page = await AgainstAServerThatNeedsANewerAppAsync(() =>
            {
                _app.Restart();
                // ReauthenticateView comes first on a restart, so this waits for the page after
                // it.
                return AppHarness.WaitForMainPageAsync<Page>(p => !(p is ReauthenticateView));
            });

            // UpdateView is matched by its type name.
            Assert.Equal("UpdateView", page.GetType().Name);
            Assert.True(App.IsApiError);
        });

        [Fact]
        public void SigningInThroughLoginViewAgainstAServerThatNeedsANewerAppShowsUpdateView() => MainThread.Run(async () =>
        {
            var page = await AgainstAServerThatNeedsANewerAppAsync(() => _app.SignInOnLoginViewAsync());

            Assert.Equal("UpdateView", page.GetType().Name);
        });

        async Task<Page> AgainstAServerThatNeedsANewerAppAsync(Func<Task<Page>> run)
        {
            // Starts a separate API server on a free port, as port 0 asks, with MinimumVersion
            // 99.0 and the same Sha256Key setting as the app.
            var newer = MobileApi.Program.Start("http://127.0.0.1:0", new Dictionary<string, string> { ["Sha256Key"] = GlobalSettings.Sha256Key, ["MinimumVersion"] = "99.0" });
            try
            {
                // Ensures exactly one trailing slash on the bound address so relative paths join
                // onto it.
                ApiSettings.ApiUrlBase = newer.Urls.First().TrimEnd('/') + "/";
                return await run();
            }
            finally
            {
                // Restores the shared server's address and stops the extra server even when the
                // step throws, so later tests reach the usual server.
                ApiSettings.ApiUrlBase = _app.Server.BaseUrl;
                await newer.StopAsync();
            }
        }

        [Fact]
        public void DashboardShowsTheCurrentMonthsPeriodVolumesAndPaidRank() => MainThread.Run(async () =>
        {
            var master = await _app.SignInToMasterAsync();
            var home = (HomeView)master.CurrentPage();

            // The dashboard button is found by its command.
            home.Descendants<Button>().Single(b => b.Command == home.ViewModel.DashboardClicked).SendClicked();
            var api = await _app.Server.SignInAsync();
            // Reads the current period and its volumes from the server with the same argument 2,
            // as the expected values.
            var period = await api.PeriodService.GetCurrentPeriod(2);
            var volumes = await api.CommissionsService.GetVolumes(2, period.PeriodID, App.Identity.CustomerID);
            // The period description appears once the dashboard's data has loaded.
            await AppHarness.WaitUntilAsync(() => master.CurrentPage().Descendants<Label>().Any(l => l.Text == period.PeriodDescription));

            Assert.IsType<DashboardView>(master.CurrentPage());
            var texts = master.CurrentPage().Descendants<Label>().Select(l => l.Text).ToList();
            Assert.All(volumes.Volumes, v => Assert.Contains(v.Description, texts));
            // The paid rank is read through the app's own data service for the same period.
            var rank = await App.DataService.GetCustomerPaidRankAsync(App.Identity.CustomerID, 2, period.PeriodID);
            Assert.Contains(rank.RankDescription, texts);
        });

        [Fact]
        public void AMenuEntryReplacesTheDetailPageAndRepointsAppNavigation() => MainThread.Run(async () =>
        {
            var master = await _app.SignInToMasterAsync();
            var first = master.Detail;

            var page = master.OpenMenu(Labels.Home);

            Assert.IsType<HomeView>(page);
            // OpenMenu sets a new detail page instead of reusing the first, points App.Navigation
            // at it and closes the menu.
            Assert.NotSame(first, master.Detail);
            Assert.Same(master.Detail.Navigation, App.Navigation);
            Assert.False(master.IsPresented);
        });

        [Fact]
        public void ABindingToCanLoginSettlesWhenTheLoginIsEmptied() => MainThread.Run(async () =>
        {
            var view = await _app.SignedOutAsync();
            var model = (Mobile.Core.ViewModels.LoginViewModel)view.BindingContext;
            var reads = 0;
            // Rereads CanLogin on each change of it, as a binding does; stops at 100 so a loop ends.
            model.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(model.CanLogin) && ++reads < 100) _ = model.CanLogin; };

            var login = view.Descendants<Entry>().Single(e => !e.IsPassword);
            login.Text = ApiServerFixture.MemberLogin;
            // Filling and then emptying the login changes CanLogin, and each change triggers a
            // reread.
            login.Text = "";

            // At least one reread shows CanLogin was announced, and fewer than 100 shows rereading
            // it does not keep raising changes.
            Assert.InRange(reads, 1, 99);
            Assert.Equal("Please enter a username", model.ValidationErrors);
        });
    }
}
