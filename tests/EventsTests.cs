/*
 * xUnit tests that drive the events calendar through the app's pages and compare month lists,
 * created events and edits with what a second API client reads from the server. OpenCalendarAsync
 * opens the list and hooks two counters into its view model: _months counts Refresh events and
 * _loaded counts changes of Events. LoadedAsync waits until the two match, so a test can click
 * through several months and then wait once for all loads. Page flows go through ShownAfterAsync,
 * which runs an action and waits for a different page on top that is past its loading layout.
 * TitlesOn, DaysOf and Weeks turn the list into titles and day numbers that compare with server
 * data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Mobile.Core.Models;
using Mobile.Core.Resources;
using Mobile.Core.ViewModels.Events;
using Mobile.Core.Views;
using Mobile.Core.Views.Events;
using Mobile.Tests.Support;
using Phone;
using Xamarin.Forms;
using Xunit;
using static Mobile.Tests.Support.AppHarness;

namespace Mobile.Tests
{
    /// <summary>
    /// The events calendar opened from the menu: the month list, and an event created, edited and
    /// deleted through EventDetailView and EventEditView, checked on the replacement server.
    /// </summary>
    [Collection(AppFixture.Collection)]
    public class EventsTests : IClassFixture<AppFixture>
    {
        readonly AppFixture _app;
        /// <summary>
        /// xUnit builds a new class instance for each test, so both counters start at zero in every
        /// test.
        /// </summary>
        int _months, _loaded;

        public EventsTests(AppFixture app)
        {
            _app = app;
        }

        [Fact]
        public void TheMonthListsTheSeededEventsAndTheWeeklyOneOnEachOfItsWeeks() => MainThread.Run(async () =>
        {
            var (master, list) = await OpenCalendarAsync();
            var api = await _app.Server.SignInAsync();
            // This is the first day of the month the list opened on, built from its selected year
            // and month.
            var month = new DateTime(list.ViewModel.SelectedYear, list.ViewModel.SelectedMonth, 1);
            var weekly = await api.EventsService.GetCalendarItem(9001);
            // The event read by ID must have the SemiWeekly repeat type; its days are compared
            // with Weeks below.
            Assert.Equal((int)CalendarItemRepeatType.SemiWeekly, weekly.CalendarItemRepeatTypeId);

            // The range runs from the first tick of the month to its last, because AddTicks(-1)
            // stops one tick short of the next month. Only events of repeat type 1 that start
            // inside the month are checked on their start day.
            var once = (await api.EventsService.GetCalendarItems(month, month.AddMonths(1).AddTicks(-1), 0, 1))
                .Where(e => e.CalendarItemRepeatTypeId == 1 && e.StartDate >= month).ToList();
            foreach (var e in once)
                Assert.Contains(e.Title, TitlesOn(list, e.StartDate.Value.Date));
            // The weekly event must appear exactly on the days a whole number of weeks after its
            // start, and on no others.
            Assert.Equal(Weeks(weekly.StartDate.Value, month), DaysOf(list, weekly.Title));

            // The next month shows the weekly event on each of its weeks there, and nothing of this one.
            list.Descendants<Button>().Single(b => b.Text == ">").SendClicked();
            var next = month.AddMonths(1);
            // This waits until every Refresh so far has a matching Events change.
            await LoadedAsync();
            Assert.Equal(Weeks(weekly.StartDate.Value, next), DaysOf(list, weekly.Title));

            // Two quick clicks: each load shows the weekly event on the weeks of its own month.
            var shown = new List<List<int>>();
            // The handler records the weekly event's days on each Events change, so two loads add
            // two entries in the order they arrive.
            list.ViewModel.PropertyChanged += (s, e) => { if (e.PropertyName == "Events") shown.Add(DaysOf(list, weekly.Title)); };
            list.Descendants<Button>().Single(b => b.Text == ">").SendClicked();
            list.Descendants<Button>().Single(b => b.Text == ">").SendClicked();
            await LoadedAsync();
            // The two entries must be the two months' own weeks, in click order. The check fails
            // if a load shows the wrong month's days or the loads land out of order.
            Assert.Equal(new[] { Weeks(weekly.StartDate.Value, next.AddMonths(1)), Weeks(weekly.StartDate.Value, next.AddMonths(2)) }, shown);
        });

        [Fact]
        public void RepeatsReachTheMonthsLastDayAndEventsCrossingTheYearEndShowOnEachOfTheirDays() => MainThread.Run(async () =>
        {
            var api = await _app.Server.SignInAsync();
            // December of the current year; the events are placed around its end so that some
            // reach into January.
            var december = new DateTime(DateTime.Now.Year, 12, 1);
            // A six-character random tag keeps titles unique, so finds by title cannot hit events
            // from other runs.
            var tag = Guid.NewGuid().ToString("N").Substring(0, 6);
            async Task<string> AddAsync(string title, DateTime start, DateTime end, CalendarItemRepeatType repeat)
            {
                await api.EventsService.InsertCalendarEvent(new ObbeTo.RequestModels.CalendarEventMobileRequest
                    { Title = title + " " + tag, StartDate = start, EndDate = end, CalendarItemRepeatTypeId = (int)repeat });
                return title + " " + tag;
            }
            // Twenty-one days before 1 December is 10 November, so the walk starts there from
            // 07:00 to 07:30; the list must show it on every day of December and of January.
            var walk = await AddAsync("Morning walk", december.AddDays(-21).AddHours(7), december.AddDays(-21).AddHours(7.5), CalendarItemRepeatType.Weekly);
            // The retreat runs from 30 December 10:00 to 2 January 16:00, so it shows on the 30th
            // and 31st here and on the 1st and 2nd of January.
            var retreat = await AddAsync("Retreat", december.AddDays(29).AddHours(10), december.AddDays(32).AddHours(16), CalendarItemRepeatType.Never);
            // The stand-up first runs from 31 December 08:00 to 1 January 09:00; December shows it
            // only on the 31st.
            var standUp = await AddAsync("Stand-up", december.AddDays(30).AddHours(8), december.AddDays(31).AddHours(9), CalendarItemRepeatType.SemiWeekly);
            var (_, list) = await OpenCalendarAsync();
            var next = list.Descendants<Button>().Single(b => b.Text == ">");
            // The loop clicks forward until the selected month is 12, and LoadedAsync then waits
            // for every load those clicks started.
            while (list.ViewModel.SelectedMonth != 12)
                next.SendClicked();
            await LoadedAsync();
            Assert.Equal(Enumerable.Range(1, 31), DaysOf(list, walk));
            Assert.Equal(new[] { 30, 31 }, DaysOf(list, retreat));
            Assert.Equal(new[] { 31 }, DaysOf(list, standUp));

            next.SendClicked();
            await LoadedAsync();
            // Moving on from December must roll over to January of the next year.
            Assert.Equal((1, december.Year + 1), (list.ViewModel.SelectedMonth, list.ViewModel.SelectedYear));
            Assert.Equal(Enumerable.Range(1, 31), DaysOf(list, walk));
            Assert.Equal(new[] { 1, 2 }, DaysOf(list, retreat));
            Assert.Equal(new[] { 1, 7, 8, 14, 15, 21, 22, 28, 29 }, DaysOf(list, standUp));
        });

        [Fact]
        public void MonthsGoBackToJanuaryOfLastYearAndOnToDecemberOfNextYear() => MainThread.Run(async () =>
        {
            var (_, list) = await OpenCalendarAsync();
            var buttons = list.Descendants<Button>().ToList();
            Button previous = buttons.Single(b => b.Text == "<"), next = buttons.Single(b => b.Text == ">");
            var loaded = new List<DateTime>();
            // Each Refresh records the month then selected, so the check below can see every month
            // that was loaded.
            list.ViewModel.Refresh += (s, e) => loaded.Add(new DateTime(list.ViewModel.SelectedYear, list.ViewModel.SelectedMonth, 1));

            // Walking each way while the button is enabled must end at January of last year and at
            // December of next year.
            while (previous.IsEnabled)
                previous.SendClicked();
            Assert.Equal((1, DateTime.Now.Year - 1), (list.ViewModel.SelectedMonth, list.ViewModel.SelectedYear));
            while (next.IsEnabled)
                next.SendClicked();
            Assert.Equal((12, DateTime.Now.Year + 1), (list.ViewModel.SelectedMonth, list.ViewModel.SelectedYear));
            // Each click loads only the month it moves to, also across a year's end.
            Assert.All(loaded.Zip(loaded.Skip(1)), m => Assert.Equal(1, Math.Abs(m.Second.Year * 12 + m.Second.Month - m.First.Year * 12 - m.First.Month)));
            // This lets every started load finish before the test ends.
            await LoadedAsync();
        });

        [Theory]
        [InlineData(Device.Android)]
        [InlineData(Device.iOS)]
        public void AnEventIsCreatedEditedAndDeletedFromTheCalendar(string platform) => MainThread.Run(async () =>
        {
            var (master, list) = await OpenCalendarAsync();
            var api = await _app.Server.SignInAsync();
            var title = "Launch party " + Guid.NewGuid().ToString("N").Substring(0, 6);

            // Create through "+".
            var editor = await ShownAfterAsync(master, () => Tap(list, Labels.Add));
            Type(editor, Labels.EventTitle, title);
            Type(editor, Labels.EventLocation, "Ogden");
            // The first and last TimePicker are taken as the start and end times.
            editor.Descendants<TimePicker>().First().Time = new TimeSpan(18, 0, 0);
            editor.Descendants<TimePicker>().Last().Time = new TimeSpan(20, 30, 0);
            await ShownAfterAsync(master, () => Tap(editor, Labels.Save));
            Assert.Same(list, master.CurrentPage());
            await WaitUntilAsync(() => TitlesOn(list, DateTime.Today).Contains(title));
            // The event is read back through the API by title prefix among the items of today's
            // month.
            var stored = await StoredAsync(api, title);
            Assert.Equal(DateTime.Today.AddHours(18), stored.StartDate);
            Assert.Equal(DateTime.Today.AddHours(20.5), stored.EndDate);
            Assert.Equal(("Ogden", 1, 100010), (stored.Location, stored.CalendarItemRepeatTypeId, stored.CustomerId));

            // Tap it in the list, then edit its title from the detail page.
            var row = list.ViewModel.Events.FindIndex(d => d.Events.Any(e => e.Title == title));
            PhoneStandIn.Answers.Enqueue(title); // picks it when the day holds other events too
            var detail = Assert.IsType<EventDetailView>(await ShownAfterAsync(master, () => list.Descendants<ListView>().Single().NotifyRowTapped(row)));
            // Clearing any unused queued answer keeps it from answering a later prompt.
            PhoneStandIn.Answers.Clear();
            // The location label appears once the detail page has loaded the event.
            await WaitUntilAsync(() => detail.Descendants<Label>().Any(l => l.Text == "Ogden"));
            editor = await ShownAfterAsync(master, () => Tap(detail, Labels.EditEvent));
            Assert.Equal(title, editor.Descendants<Entry>().Single(e => e.Placeholder == Labels.EventTitle).Text);
            Type(editor, Labels.EventTitle, title + " (moved)");
            // Saving an edit opened from the detail page must return to that same detail page,
            // which then shows the new title.
            Assert.Same(detail, await ShownAfterAsync(master, () => Tap(editor, Labels.Save)));
            await WaitUntilAsync(() => detail.Title == title + " (moved)");
            Assert.Equal(title + " (moved)", (await api.EventsService.GetCalendarItem(stored.CalendarItemId)).Title);
            // A title-only edit must leave the stored start date unchanged.
            Assert.Equal(stored.StartDate, (await api.EventsService.GetCalendarItem(stored.CalendarItemId)).StartDate);

            // Delete it from the editor: a toolbar item on Android, a button at the foot on the iPhone.
            PhoneStandIn.Services.RuntimePlatform = platform;
            try
            {
                editor = await ShownAfterAsync(master, () => Tap(detail, Labels.EditEvent));
            }
            finally
            {
                PhoneStandIn.Services.RuntimePlatform = Device.Android;
            }
            // The delete path is chosen by platform; both ways must return to the list with the
            // detail page gone from the stack.
            Assert.Same(list, await ShownAfterAsync(master, platform == Device.iOS
                ? () => editor.Descendants<Button>().Single(b => b.Text == Labels.DeleteEvent).SendClicked()
                : () => Tap(editor, Labels.DeleteEvent)));
            Assert.DoesNotContain(App.Navigation.NavigationStack, p => p is EventDetailView);
            await WaitUntilAsync(() => !TitlesOn(list, DateTime.Today).Any(t => t.StartsWith(title)));
            // StoredAsync gives null once no item in the month starts with the title.
            Assert.Null(await StoredAsync(api, title));
        });

        [Fact]
        public void AnEndBeforeTheStartIsMovedUpToTheStart() => MainThread.Run(async () =>
        {
            var (master, list) = await OpenCalendarAsync();
            var title = "Early end " + Guid.NewGuid().ToString("N").Substring(0, 6);
            var editor = await ShownAfterAsync(master, () => Tap(list, Labels.Add));
            Type(editor, Labels.EventTitle, title);
            // Shown again after a page over it, the editor still has one Save item and one Delete item.
            await App.Navigation.PushModalAsync(new ContentPage());
            await App.Navigation.PopModalAsync();
            Assert.Single(editor.ToolbarItems, t => t.Text == Labels.DeleteEvent);

            // A start day after the end day takes the end day with it; an end time before the start
            // time on that day ends the event where it starts.
            editor.Descendants<DatePicker>().First().Date = DateTime.Today.AddDays(2);
            // Moving the start date two days ahead must carry the end date along to the same day.
            Assert.Equal(DateTime.Today.AddDays(2), editor.Descendants<DatePicker>().Last().Date);
            editor.Descendants<TimePicker>().First().Time = new TimeSpan(15, 0, 0);
            editor.Descendants<TimePicker>().Last().Time = new TimeSpan(14, 0, 0);
            await ShownAfterAsync(master, () => Tap(editor, Labels.Save));

            // The search uses the month of the day two days ahead, which can be the next month
            // near a month's end.
            var stored = await StoredAsync(await _app.Server.SignInAsync(), title, DateTime.Today.AddDays(2));
            Assert.Equal(DateTime.Today.AddDays(2).AddHours(15), stored.StartDate);
            // An end time of 14:00 before the 15:00 start is raised so the event ends where it
            // starts.
            Assert.Equal(stored.StartDate, stored.EndDate);
        });

        async Task<(MasterView, EventListView)> OpenCalendarAsync()
        {
            var master = await _app.SignInToMasterAsync();
            var list = Assert.IsType<EventListView>(master.OpenMenu(Labels.Events));
            // The wait comes before the counters are hooked, so the initial load is not counted in
            // _months or _loaded.
            await WaitUntilAsync(() => list.ViewModel.Events.Any());
            // Both handlers stay attached for the page's life, so every later Refresh and Events
            // change is counted.
            list.ViewModel.Refresh += (s, e) => _months++;
            list.ViewModel.PropertyChanged += (s, e) => _loaded += e.PropertyName == "Events" ? 1 : 0;
            return (master, list);
        }

        // Waits until the list has loaded every month it was moved to.
        Task LoadedAsync() => WaitUntilAsync(() => _loaded == _months);

        // Does the action and gives the page then on top, once it has changed and shows more than
        // its loading layout.
        static async Task<Page> ShownAfterAsync(MasterView master, Action action)
        {
            var before = master.CurrentPage();
            action();
            // The cast assumes the page on top is a ContentPage; the wait also skips a page that
            // is still showing its LoadingLayout.
            await WaitUntilAsync(() => master.CurrentPage() != before && !(((ContentPage)master.CurrentPage()).Content is LoadingLayout));
            return master.CurrentPage();
        }

        /// <summary>
        /// The toolbar item is activated through IMenuItemController; Single requires exactly one
        /// item with that text.
        /// </summary>
        static void Tap(Page page, string text) => ((IMenuItemController)page.ToolbarItems.Single(t => t.Text == text)).Activate();

        /// <summary>
        /// Entries are found by placeholder, and Single throws if no entry or several share that
        /// placeholder.
        /// </summary>
        static void Type(Page page, string placeholder, string text) => page.Descendants<Entry>().Single(e => e.Placeholder == placeholder).Text = text;

        /// <summary>
        /// Day groups are matched on exact equality, so the day passed in must be at midnight.
        /// </summary>
        static List<string> TitlesOn(EventListView list, DateTime day) =>
            list.ViewModel.Events.Where(d => d.Day == day).SelectMany(d => d.Events).Select(e => e.Title).ToList();

        /// <summary>
        /// This returns one day number per day group holding the exact title, in the list's order.
        /// </summary>
        static List<int> DaysOf(EventListView list, string title) =>
            list.ViewModel.Events.Where(d => d.Events.Any(e => e.Title == title)).Select(d => d.Day.Day).ToList();

        // The days of the month that fall a whole number of weeks after the start.
        static List<int> Weeks(DateTime start, DateTime month) =>
            Enumerable.Range(1, DateTime.DaysInMonth(month.Year, month.Month))
                .Where(d => new DateTime(month.Year, month.Month, d) >= start.Date && (new DateTime(month.Year, month.Month, d) - start.Date).Days % 7 == 0).ToList();

        static async Task<ObbeTo.ResponseModels.CalendarItemReply> StoredAsync(SyraRio.SolneniaMobileApi api, string title, DateTime? day = null)
        {
            // The date is moved back to the first of its month; for example, day 17 adds 1 − 17 =
            // −16 days.
            var month = (day ?? DateTime.Today).AddDays(1 - (day ?? DateTime.Today).Day);
            // SingleOrDefault gives null when no item starts with the title and throws when
            // several do.
            return (await api.EventsService.GetCalendarItems(month, month.AddMonths(1).AddTicks(-1), 0, 1)).SingleOrDefault(e => e.Title.StartsWith(title));
        }
    }
}
