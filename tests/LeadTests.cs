/*
 * UI tests that drive the app's lead screens on the main thread, signing in through AppFixture and
 * checking the screens against what the server's LeadsService returns. OpenLeadsAsync is the
 * shared entry point: it signs in, opens Leads from the menu and waits for the list to fill. Each
 * test then works the page's controls directly, by setting search text, tapping rows and
 * activating toolbar items. Phone prompts and phone actions go through PhoneStandIn: answers are
 * queued before the step that asks, and recorded actions are compared after it.
 */
using System.Linq;
using System.Threading.Tasks;
using Mobile.Core.Controls;
using Mobile.Core.Resources;
using Mobile.Core.ViewModels;
using Mobile.Core.Views;
using Mobile.Tests.Support;
using Phone;
using Xamarin.Forms;
using Xunit;

namespace Mobile.Tests
{
    /// <summary>
    /// xUnit does not run test classes in the same collection in parallel, so these tests never
    /// drive the shared app and server at the same time.
    /// </summary>
    [Collection(AppFixture.Collection)]
    public class LeadTests : IClassFixture<AppFixture>
    {
        readonly AppFixture _app;

        public LeadTests(AppFixture app)
        {
            _app = app;
        }

        // Signs in, opens Leads from the menu and waits until the member's leads on the server are listed.
        async Task<(MasterView Master, LeadListView Page)> OpenLeadsAsync()
        {
            var master = await _app.SignInToMasterAsync();
            // IsType fails the test at once if the Leads menu entry opens any other page type,
            // instead of failing later in the wait.
            var page = Assert.IsType<LeadListView>(master.OpenMenu(Labels.Leads));
            // The expected leads come from a second, separate API sign-in, so the app's list is
            // checked against the server and not against itself.
            var onServer = await (await _app.Server.SignInAsync()).LeadsService.GetLeads();
            // Both conditions are needed: the ListView shows the page has finished loading, and
            // the count match shows every server lead has arrived.
            await AppHarness.WaitUntilAsync(() => page.Descendants<ListView>().Any() && page.ViewModel.Leads.Count == onServer.Length);
            return (master, page);
        }

        [Fact]
        public void TheLeadListShowsTheMembersLeadsByFirstNameAndASearchNarrowsIt() => MainThread.Run(async () =>
        {
            var (_, page) = await OpenLeadsAsync();
            var onServer = await (await _app.Server.SignInAsync()).LeadsService.GetLeads();
            var list = page.Descendants<ListView>().Single();

            // The list must hold every server lead in first-name order, with FullName built as
            // first name, a space, then last name.
            Assert.Equal(onServer.OrderBy(l => l.FirstName).Select(l => l.FirstName + " " + l.LastName),
                list.ItemsSource.Cast<LeadViewModel>().Select(l => l.FullName));
            Assert.Contains("Owen Price", list.ItemsSource.Cast<LeadViewModel>().Select(l => l.FullName));

            var search = page.Descendants<SearchBar>().Single();
            // Upper-case text that matches only the last name must still narrow the list to one
            // lead, so the search ignores case and checks last names.
            search.Text = "PRICE";
            Assert.Equal(new[] { "Owen Price" }, list.ItemsSource.Cast<LeadViewModel>().Select(l => l.FullName));

            // Clearing the search must bring back the full list and not leave it at the last
            // narrowed result.
            search.Text = "";
            Assert.Equal(onServer.Length, list.ItemsSource.Cast<LeadViewModel>().Count());
        });

        [Fact]
        public void ImportingTwoPhoneContactsAddsThemAsLeadsOnTheServerAndToTheList() => MainThread.Run(async () =>
        {
            var (master, page) = await OpenLeadsAsync();
            var api = await _app.Server.SignInAsync();
            // The lead IDs taken before the import let the test find exactly the leads it added,
            // whatever earlier tests left on the server.
            var before = (await api.LeadsService.GetLeads()).Select(l => l.LeadID).ToList();

            ((IMenuItemController)page.ToolbarItems.Single()).Activate();
            await AppHarness.WaitUntilAsync(() => master.CurrentPage() is ContactListView contacts && contacts.Descendants<ListView>().Any());
            var contactsPage = (ContactListView)master.CurrentPage();
            var list = contactsPage.Descendants<ListView>().Single();
            // Grace Liu has no phone number, so the book shows two of its three people.
            Assert.Equal(new[] { "Nora Quinn", "Omar Haddad" }, list.ItemsSource.Cast<ContactViewModel>().Select(c => c.FullName));

            // Each tap selects a row, and the next assertion checks that both shown contacts end
            // up selected.
            list.NotifyRowTapped(0, null);
            list.NotifyRowTapped(1, null);
            Assert.All(contactsPage.ViewModel.Contacts, c => Assert.True(c.IsSelected));

            // The answer is queued before the import is started, so the confirmation prompt that
            // the import raises finds it waiting.
            PhoneStandIn.Answers.Enqueue(Labels.Yes);
            ((IMenuItemController)contactsPage.ToolbarItems.Single()).Activate();
            // The wait ends only when the app has gone back to the leads page and the list has
            // grown by exactly two.
            await AppHarness.WaitUntilAsync(() => master.CurrentPage() == page && page.ViewModel.Leads.Count == before.Count + 2);

            // Sorting by first name gives the new leads a fixed order, so the field arrays below
            // can be compared by position.
            var added = (await api.LeadsService.GetLeads()).Where(l => !before.Contains(l.LeadID)).OrderBy(l => l.FirstName).ToList();
            Assert.Equal(new[] { "Nora Quinn", "Omar Haddad" }, added.Select(l => l.FirstName + " " + l.LastName));
            Assert.Equal(new[] { "555-0141", "555-0177" }, added.Select(l => l.MobilePhone));
            Assert.Equal(new[] { "Elm Street Yoga", "Haddad Imports" }, added.Select(l => l.Company));
            Assert.Equal("Springfield", added[0].City);
            // The reloaded list must carry the second imported lead with its company, so the leads
            // page shows the server's data again after the import.
            Assert.Contains(page.ViewModel.Leads, l => l.LeadID == added[1].LeadID && l.Company == "Haddad Imports");
        });

        [Fact]
        public void ALeadsDetailShowsItsDataAndItsNumbersCallAndTextThroughThePhone() => MainThread.Run(async () =>
        {
            var (master, page) = await OpenLeadsAsync();
            var list = page.Descendants<ListView>().Single();
            // The row index is looked up and not hard-coded, because the list order depends on
            // which leads exist on the server.
            var owen = list.ItemsSource.Cast<LeadViewModel>().ToList().FindIndex(l => l.FullName == "Owen Price");

            list.NotifyRowTapped(owen, null);
            // A ScrollView as the content shows the detail has finished loading, so its labels can
            // be read.
            await AppHarness.WaitUntilAsync(() => master.CurrentPage() is LeadDetailView detail && detail.Content is ScrollView);
            var detailPage = (LeadDetailView)master.CurrentPage();

            Assert.Equal("Owen Price", detailPage.Title);
            var texts = detailPage.Descendants<Label>().Select(l => l.Text).ToList();
            Assert.Contains("Price Fitness", texts);
            Assert.Contains("owen@pricefit.example.com", texts);
            Assert.Contains("40 W 100 N", texts);
            // City, state, postal code and country appear as one label, joined by single spaces.
            Assert.Contains("Ogden UT 84401 US", texts);
            Assert.Contains("Gym owner; wants a sample pack.", texts);

            // The messaging row is found through its bound LeadMessagingAction by phone number, so
            // it does not depend on where the row sits in the layout.
            var row = detailPage.Descendants<ListItemLayout>().Single(r => (r.BindingContext as LeadMessagingAction)?.Address == "385-555-0133");
            var action = (LeadMessagingAction)row.BindingContext;
            Assert.Equal(Labels.Work, action.Label);
            // Taking the action count before tapping makes each wait below detect only the action
            // that tap added.
            var actions = PhoneStandIn.Actions.Count;

            ((TapGestureRecognizer)row.PrimaryGestures.Single()).SendTapped(row);
            await AppHarness.WaitUntilAsync(() => PhoneStandIn.Actions.Count > actions);
            Assert.Equal(new PhoneAction("call", "385-555-0133"), PhoneStandIn.Actions.Last());
            Assert.True(action.Sent);

            ((TapGestureRecognizer)row.SecondaryGestures.Single()).SendTapped(row);
            await AppHarness.WaitUntilAsync(() => PhoneStandIn.Actions.Count > actions + 1);
            Assert.Equal(new PhoneAction("sms", "385-555-0133"), PhoneStandIn.Actions.Last());
        });

        [Fact]
        public void AContactSearchWidensAgainAndAContactImportedAfterALeadSearchIsFoundByTheNext() => MainThread.Run(async () =>
        {
            var (master, page) = await OpenLeadsAsync();
            var search = page.Descendants<SearchBar>().Single();
            // Typing and then clearing a lead search first sets up the state in which the later
            // lead search must still find a lead imported in between.
            search.Text = "price";
            search.Text = "";

            ((IMenuItemController)page.ToolbarItems.Single()).Activate();
            await AppHarness.WaitUntilAsync(() => master.CurrentPage() is ContactListView contacts && contacts.Descendants<ListView>().Any());
            var contactsPage = (ContactListView)master.CurrentPage();
            var contactSearch = contactsPage.Descendants<SearchBar>().Single();
            // Narrowing the contact search and then widening it again must bring back contacts
            // that the narrower text had filtered out.
            contactSearch.Text = "o";
            contactSearch.Text = "om";
            contactSearch.Text = "o";
            Assert.Equal(new[] { "Nora Quinn", "Omar Haddad" }, contactsPage.ViewModel.Contacts.Select(c => c.FullName));
            contactSearch.Text = "";

            var count = page.ViewModel.Leads.Count;
            var list = contactsPage.Descendants<ListView>().Single();
            list.NotifyRowTapped(0, null);
            PhoneStandIn.Answers.Enqueue(Labels.Yes);
            ((IMenuItemController)contactsPage.ToolbarItems.Single()).Activate();
            // Importing the single tapped contact must add exactly one lead.
            await AppHarness.WaitUntilAsync(() => master.CurrentPage() == page && page.ViewModel.Leads.Count == count + 1);

            search.Text = "nora";
            // Every lead named Nora on the server must match the search, including the one just
            // imported. IDs are sorted on both sides, so the order of the list does not matter.
            var noras = (await (await _app.Server.SignInAsync()).LeadsService.GetLeads()).Where(l => l.FirstName == "Nora").Select(l => l.LeadID);
            Assert.Equal(noras.OrderBy(id => id), page.ViewModel.Leads.Select(l => l.LeadID).OrderBy(id => id));
        });

        [Fact]
        public void RefreshingTheLeadsListsEachOnceAndARemovedLeadStaysOutOfLaterSearches() => MainThread.Run(async () =>
        {
            var (_, page) = await OpenLeadsAsync();
            var count = page.ViewModel.Leads.Count;
            // Loading again on a list that is already full must replace its items, not append to
            // them, so the count stays the same.
            await page.ViewModel.GetLeads();
            Assert.Equal(count, page.ViewModel.Leads.Count);

            var search = page.Descendants<SearchBar>().Single();
            // The search is primed before the removal so that the later search runs over leads the
            // search had already seen.
            search.Text = "price";
            search.Text = "";
            page.ViewModel.RemoveLead(page.ViewModel.Leads.Single(l => l.FullName == "Owen Price"));
            // Searching again must not bring back the removed lead.
            search.Text = "price";
            Assert.DoesNotContain(page.ViewModel.Leads, l => l.FullName == "Owen Price");
        });
    }
}
