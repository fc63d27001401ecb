/*
 * Checks the reports menu, the enrolment and prospecting web pages, and the local record of report
 * visits. The tests sign in through the shared fixture, compare what the app shows with data read
 * from the test server, and act as the phone's web view by raising Navigating and Navigated events
 * through IWebViewController. Navigate at the end is how a test asks a page whether to follow a
 * link: a cancelled navigation means the page handled the link itself, and the PhoneStandIn
 * action, opened-address and dialog lists show what reached the phone. One test works on the
 * SQLite store directly to check how visits are purged.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Mobile.Core;
using Mobile.Core.Models;
using Mobile.Core.Resources;
using Mobile.Core.Settings;
using Mobile.Core.Views;
using Mobile.Core.Views.Reports;
using Mobile.Tests.Support;
using Phone;
using Xamarin.Forms;
using Xunit;

namespace Mobile.Tests
{
    /// <summary>
    /// Classes in the same xUnit collection do not run in parallel, so these tests never overlap
    /// with others using the same app and phone state.
    /// </summary>
    [Collection(AppFixture.Collection)]
    public class ReportsTests : IClassFixture<AppFixture>
    {
        readonly AppFixture _app;

        public ReportsTests(AppFixture app)
        {
            _app = app;
        }

        [Fact]
        public void ReportsListsTheSeededReportsAndOpeningOneShowsItsAddressForTheMemberAndKeepsOneVisitOnceLoaded() => MainThread.Run(async () =>
        {
            var master = await _app.SignInToMasterAsync();
            // A second sign-in straight to the API gives the test its own client for reading the
            // reports the app should list.
            var api = await _app.Server.SignInAsync();
            // Reports from GetReports(1) followed by GetReports(2) make the expected list, and the
            // list view must show their titles in that same order.
            var seeded = (await api.ReportingService.GetReports(1)).Concat(await api.ReportingService.GetReports(2)).ToList();

            var page = Assert.IsType<ReportListView>(master.OpenMenu(Labels.Reports));
            // The page's content becomes a ListView only once the reports are loaded.
            await AppHarness.WaitUntilAsync(() => page.Content is ListView);
            var list = (ListView)page.Content;
            // Each row must hold exactly one label, the report title.
            Assert.Equal(seeded.Select(r => r.Title), list.TemplatedItems.Select(c => c.Descendants<Label>().Single().Text));

            var report = seeded.Last();
            // The last seeded report is tapped at index Count - 1, so the tapped row and the
            // expected report match.
            list.NotifyRowTapped(seeded.Count - 1, list.TemplatedItems[seeded.Count - 1]);
            await AppHarness.WaitUntilAsync(() => master.CurrentPage() is ReportView);
            var view = (ReportView)master.CurrentPage();

            var id = App.Identity.CustomerID;
            // The expected hash is the lowercase hex SHA-256 of the customer id's decimal text in
            // UTF-8; for id 42 the bytes of "42" are hashed.
            var hash = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(id.ToString()))).ToLowerInvariant();
            var address = ((UrlWebViewSource)view.WebView.Source).Url;
            // The report address must carry the customer id and then that hash as query values.
            Assert.Equal($"{report.Url}?customerID={id}&hash={hash}", address);
            Assert.Equal(report.Title, view.Title);

            // Counts this member's visit rows for this report, matched by customer id and report
            // name.
            int Visits() => App.Sqlite.Query<RecentActivityReportRecord>(db => db.Table<RecentActivityReportRecord>()
                .Where(r => r.CustomerID == id && r.Name == report.Title)).Count;
            var before = Visits();
            // The view is not loaded until the web view reports a navigation, so no visit may be
            // recorded yet.
            Assert.False(view.IsLoaded);

            // The phone's web view reports the report page, then a link followed inside it.
            var web = (IWebViewController)view.WebView;
            web.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, view.WebView.Source, address, WebNavigationResult.Success));
            web.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, view.WebView.Source, report.Url + "/detail", WebNavigationResult.Success));

            // Two Navigated events must add just one row, so a link followed after the first load
            // is not counted as another visit.
            Assert.Equal(before + 1, Visits());
            // The recorded activity names the report and stores ReportView's assembly-qualified
            // type name as its page.
            Assert.Contains(App.Sqlite.GetRecentReportActivity(id), r => r.Name == report.Title && r.Page == typeof(ReportView).AssemblyQualifiedName);
        });

        [Fact]
        public void HomesPreferredCustomerEnrolmentOpensItsAddressAndTheEmailShareOfThePageReachesThePhone() => MainThread.Run(async () =>
        {
            var view = await OpenEnrolmentAsync(Labels.CustomerTypePC);

            // The expected address fills EnrollmentURL's format slot with the enrolment type.
            var address = string.Format(ApiSettings.EnrollmentURL, EnrollmentType.PreferredCustomer);
            Assert.Equal(address, ((UrlWebViewSource)view.WebView.Source).Url);
            Assert.Equal(Labels.CustomerTypePC, view.Title);

            var args = Navigate(view, $"app://share/email/?contentUrl={address}&contentTitle=Join us&contentDescription=Your discount");

            // A cancelled navigation shows the page kept the link from loading and handled it
            // itself.
            Assert.True(args.Cancel);
            // The email text is title and description joined by " | ", a blank line, then the
            // address: "Join us | Your discount", two newlines and the enrolment address.
            Assert.Equal(new PhoneAction("email share", $"Join us | Your discount{Environment.NewLine}{Environment.NewLine}{address}"), PhoneStandIn.Actions.Last());
        });

        [Fact]
        public void ThePagesOtherShareLinksReachTheirShareOnThePhoneAndAShareWithoutItsTitleOrLinkIsRefused() => MainThread.Run(async () =>
        {
            var view = await OpenEnrolmentAsync(Labels.CustomerTypeIE);
            var address = string.Format(ApiSettings.EnrollmentURL, EnrollmentType.IndependentExecutive);
            // One query holds every value any share kind reads; each share below takes its own
            // subset in its own order.
            var query = $"?contentUrl={address}&contentTitle=Join&contentDescription=Grow&via=brand&thumbnail=https://cdn.example.com/t.png";

            // Facebook takes address, title, description and thumbnail; the lines after check
            // twitter as title, address and via, whatsapp as title and address, and sms as
            // address, a newline and title.
            Assert.True(Navigate(view, "app://share/facebook/" + query).Cancel);
            Assert.Equal(new PhoneAction("facebook share", $"{address} | Join | Grow | https://cdn.example.com/t.png"), PhoneStandIn.Actions.Last());
            Navigate(view, "app://share/twitter/" + query);
            Assert.Equal(new PhoneAction("twitter share", $"Join | {address} | brand"), PhoneStandIn.Actions.Last());
            Navigate(view, "app://share/whatsapp/" + query);
            Assert.Equal(new PhoneAction("whatsapp share", $"Join | {address}"), PhoneStandIn.Actions.Last());
            Navigate(view, "app://share/sms/" + query);
            Assert.Equal(new PhoneAction("sms share", $"{address}{Environment.NewLine}Join"), PhoneStandIn.Actions.Last());

            // A site's own sharer page goes to the phone instead of loading here.
            var sharer = "https://www.facebook.com/sharer/sharer.php?u=" + Uri.EscapeDataString(address);
            Assert.True(Navigate(view, sharer).Cancel);
            // The whole sharer address, query included, is launched unchanged.
            Assert.Equal(new PhoneAction("launch", sharer), PhoneStandIn.Actions.Last());

            // Counted before the incomplete share, so the last check proves it added no action.
            var actions = PhoneStandIn.Actions.Count;
            // An email share with only contentUrl is still cancelled, but it brings up the
            // unsupported URL format dialog instead of a share.
            Assert.True(Navigate(view, $"app://share/email/?contentUrl={address}").Cancel);
            await AppHarness.WaitUntilAsync(() => PhoneStandIn.Dialogs.LastOrDefault()?.Message == Labels.Error_UnsupportedURLFormat);
            Assert.Equal(actions, PhoneStandIn.Actions.Count);
        });

        [Fact]
        public void ProspectingFromTheMenuOpensADetailLinkWithTheShareBarWhoseEmailShareReachesThePhone() => MainThread.Run(async () =>
        {
            var master = await _app.SignInToMasterAsync();
            // The prospecting entry must be an ExternalWebView showing ProspectingURL.
            var page = Assert.IsType<ExternalWebView>(master.OpenMenu(Labels.Prospecting));
            Assert.Equal(ApiSettings.ProspectingURL, ((UrlWebViewSource)page.WebView.Source).Url);

            var content = "https://videos.example.com/start";
            var link = $"https://www.prospecting-portal.example/mobile_app/prospecting_detail/7?contentUrl={content}&contentTitle=Welcome";
            // A prospecting_detail link is cancelled on the menu page and opened as a new
            // ExternalWebView over it, with the full link and the Prospecting title.
            Assert.True(Navigate(page, link).Cancel);
            await AppHarness.WaitUntilAsync(() => master.CurrentPage() != page);
            var detail = (ExternalWebView)master.CurrentPage();
            Assert.Equal((link, Labels.Prospecting), (((UrlWebViewSource)detail.WebView.Source).Url, detail.Title));

            // Once the detail page has loaded, the email button of its share bar shares the content it names.
            ((IWebViewController)detail.WebView).SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, detail.WebView.Source, link, WebNavigationResult.Success));
            var actions = PhoneStandIn.Actions.Count;
            // The email button is the image whose file is icon_mail_white.png, and its single tap
            // recognizer is fired as a tap.
            var email = detail.Descendants<Image>().Single(i => ((FileImageSource)i.Source).File == "icon_mail_white.png");
            ((TapGestureRecognizer)email.GestureRecognizers.Single()).SendTapped(email);
            await AppHarness.WaitUntilAsync(() => PhoneStandIn.Actions.Count > actions);
            // The share bar reads contentTitle and contentUrl from the detail link, giving
            // "Welcome | " and the content address, with no description part.
            Assert.Equal(new PhoneAction("email share", $"Welcome | {content}"), PhoneStandIn.Actions.Last());
        });

        [Fact]
        public void PurgingReportVisitsKeepsTheMembersNewest100AndLeavesOtherMembersRows()
        {
            // The checks below read only rows with these two ids.
            const int member = 900001, other = 900002;
            var start = new DateTime(2026, 1, 1);
            App.Sqlite.Execute<RecentActivityReportRecord>(db =>
            {
                // 130 rows one minute apart, so r0 is the oldest and r129 the newest.
                for (var i = 0; i < 130; i++)
                    db.Insert(new RecentActivityReportRecord { CustomerID = member, Name = "r" + i, Date = start.AddMinutes(i) });
                // Five rows for the other member, all with the same time.
                for (var i = 0; i < 5; i++)
                    db.Insert(new RecentActivityReportRecord { CustomerID = other, Name = "o" + i, Date = start });
            });

            App.Sqlite.PurgeRecentReportActivity(member);

            var rows = App.Sqlite.Query<RecentActivityReportRecord>(db => db.Table<RecentActivityReportRecord>().Where(r => r.CustomerID == member || r.CustomerID == other));
            // Keeping the newest 100 of 130 leaves r30 to r129; both sides are sorted, so the
            // order rows come back in does not matter.
            Assert.Equal(Enumerable.Range(30, 100).Select(i => "r" + i).OrderBy(n => n), rows.Where(r => r.CustomerID == member).Select(r => r.Name).OrderBy(n => n));
            // The purge for one member leaves all five rows of the other.
            Assert.Equal(5, rows.Count(r => r.CustomerID == other));
        }

        [Fact]
        public void AProspectingDetailsShareExternalAndPdfLinksGoToThePhoneAloneAndOnlyItsOtherLinksOpenAPreview() => MainThread.Run(async () =>
        {
            var master = await _app.SignInToMasterAsync();
            var page = Assert.IsType<ExternalWebView>(master.OpenMenu(Labels.Prospecting));
            // A detail link with no query is enough to get a detail page to navigate from.
            Navigate(page, "https://www.prospecting-portal.example/mobile_app/prospecting_detail/7");
            await AppHarness.WaitUntilAsync(() => master.CurrentPage() != page);
            var detail = (ExternalWebView)master.CurrentPage();
            int actions = PhoneStandIn.Actions.Count, opened = PhoneStandIn.Services.OpenedUris.Count;

            var content = "https://videos.example.com/start";
            Assert.True(Navigate(detail, $"app://share/sms/?contentUrl={content}&contentTitle=Welcome").Cancel);
            Assert.True(Navigate(detail, "https://www.facebook.com/sharer/sharer.php?u=" + Uri.EscapeDataString(content)).Cancel);
            Assert.True(Navigate(detail, "external://" + content).Cancel);
            Assert.True(Navigate(detail, "https://videos.example.com/brochure.pdf").Cancel);
            // The four links add exactly two actions, sms share then launch, and two opened
            // addresses, the content then the pdf.
            Assert.Equal(new[] { "sms share", "launch" }, PhoneStandIn.Actions.Skip(actions).Select(a => a.Kind));
            Assert.Equal(new[] { content, "https://videos.example.com/brochure.pdf" }, PhoneStandIn.Services.OpenedUris.Skip(opened).Select(u => u.ToString()));

            // A plain link opens in a preview, the one page over the detail.
            Navigate(detail, content);
            await AppHarness.WaitUntilAsync(() => master.CurrentPage() != detail);
            // Takes every page stacked above the detail; the cast requires each to be an
            // ExternalWebView.
            var over = App.Navigation.NavigationStack.SkipWhile(p => p != detail).Skip(1).Cast<ExternalWebView>();
            // Exactly one page, for the content, stands over the detail, so none of the four
            // earlier links pushed a preview.
            Assert.Equal(new[] { content }, over.Select(p => ((UrlWebViewSource)p.WebView.Source).Url));
        });

        /// <summary>
        /// Signs in, clicks the Home button whose CommandParameter is the given customer type
        /// label, and waits for the enrolment web page it opens.
        /// </summary>
        async Task<ExternalWebView> OpenEnrolmentAsync(string customerType)
        {
            var master = await _app.SignInToMasterAsync();
            var home = (HomeView)master.CurrentPage();
            home.Descendants<Button>().Single(b => Equals(b.CommandParameter, customerType)).SendClicked();
            await AppHarness.WaitUntilAsync(() => master.CurrentPage() is ExternalWebView);
            return (ExternalWebView)master.CurrentPage();
        }

        /// <summary>
        /// The phone's web view asks the page whether to follow a link from the content.
        /// </summary>
        static WebNavigatingEventArgs Navigate(ExternalWebView view, string url)
        {
            // The args are returned so callers can read Cancel after the page's handler has run.
            var args = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, view.WebView.Source, url);
            ((IWebViewController)view.WebView).SendNavigating(args);
            return args;
        }
    }
}
