/*
 * Drives the app's push notification flow: signing in registers the phone with the hub, delivered
 * messages are listed and open their detail or address, list entries can be deleted, the
 * notification switch stores its choice and unregisters or registers again, and a message that
 * arrives while signed out is held until after sign-in. Each test signs in through the shared
 * AppFixture, feeds messages through PhoneStandIn.Push and waits with AppHarness.WaitUntilAsync,
 * because the app builds and changes its pages asynchronously. The helpers at the end open the
 * message list and read its items and cell texts.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Mobile.Core.Resources;
using Mobile.Core.Services.PushNotification;
using Mobile.Core.Settings;
using Mobile.Core.Views;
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
    public class PushNotificationTests : IClassFixture<AppFixture>
    {
        readonly AppFixture _app;

        public PushNotificationTests(AppFixture app)
        {
            _app = app;
        }

        [Fact]
        public void SigningInRegistersTheDeviceForTheMember() => MainThread.Run(async () =>
        {
            // Clears any hub registration first, so the wait below passes only once this sign-in
            // has registered the device again.
            var push = FreshPhone();

            await _app.SignInToMasterAsync();
            await AppHarness.WaitUntilAsync(() => push.Hub != null);

            // Compares all three hub values as one tuple, so a failure shows them together: the
            // phone's device id, the configured company id parsed to an int, and the signed-in
            // identity's customer id.
            Assert.Equal((push.RegisteredDeviceId, int.Parse(PushNotificationSettings.CompanyId), App.Identity.CustomerID),
                (push.Hub.DeviceId, push.Hub.CompanyId, push.Hub.CustomerId));
            // The registered customer is compared with the login text MemberLogin, not with the
            // numeric CustomerID.
            Assert.Equal(ApiServerFixture.MemberLogin, push.RegisteredCustomerId);
        });

        [Fact]
        public void ADeliveredMessageIsListedWithItsTitleAndOpensItsDetail() => MainThread.Run(async () =>
        {
            var master = await _app.SignInToMasterAsync();
            // A fresh Guid makes the text unique, so the lookup below finds this test's message
            // even when earlier tests left messages in the list.
            var text = "Team call tonight " + Guid.NewGuid();

            PhoneStandIn.Push.Deliver(new PushNotificationMessage { Message = text });

            // No menu name is passed, so this waits for the list page that the delivery itself
            // brings up.
            var list = await ListShownAsync(master);
            var index = Messages(list).FindIndex(m => m.Message == text);
            // A message with no title of its own shows the default title label and then its text,
            // in that order.
            Assert.Equal(new[] { Labels.PushNotificationDefaultTitle, text }, Texts(list.TemplatedItems[index]));
            Assert.Contains(PhoneStandIn.Actions, a => a.Kind == "notification" && a.Detail.Contains(text));

            // Raises the tap the phone's list would report; the detail page appears
            // asynchronously, so the next line waits for its title and labels.
            list.NotifyRowTapped(index, list.TemplatedItems[index]);
            await AppHarness.WaitUntilAsync(() => master.CurrentPage().Title == Labels.PushNotificationDetailTitle && master.CurrentPage().Descendants<Label>().Any());
            var shown = master.CurrentPage().Descendants<Label>().Select(l => l.Text).ToList();
            Assert.Contains(Labels.PushNotificationDefaultTitle, shown);
            Assert.Contains(text, shown);
        });

        [Fact]
        public void AUrlMessageOpensItsAddressWhenDeliveredAndFromItsDetail() => MainThread.Run(async () =>
        {
            var master = await _app.SignInToMasterAsync();
            var url = "https://www.brand.example/news/" + Guid.NewGuid();
            // The count is taken before delivery, so the checks below measure only the opens this
            // test causes.
            var opened = PhoneStandIn.Services.OpenedUris.Count;

            PhoneStandIn.Push.Deliver(new PushNotificationMessage { Message = "News", MessageActionType = MessageActionType.urlAction, MessageActionParameters = url });
            // A URL message opens its address as soon as it is delivered, before any list is
            // shown.
            await AppHarness.WaitUntilAsync(() => PhoneStandIn.Services.OpenedUris.Count > opened);
            Assert.Equal(new Uri(url), PhoneStandIn.Services.LastOpenedUri);

            var list = await ListShownAsync(master, Labels.CorporateMessages);
            var index = Messages(list).FindIndex(m => m.MessageActionParameters == url);
            list.NotifyRowTapped(index, list.TemplatedItems[index]);
            await AppHarness.WaitUntilAsync(() => master.CurrentPage().Descendants<Button>().Any());
            // The detail page of a URL message holds exactly one button, and clicking it opens the
            // address a second time.
            master.CurrentPage().Descendants<Button>().Single().SendClicked();

            // One open on delivery plus one from the button: if 3 addresses were opened before, 5
            // must be opened now.
            Assert.Equal(opened + 2, PhoneStandIn.Services.OpenedUris.Count);
            Assert.Equal(new Uri(url), PhoneStandIn.Services.LastOpenedUri);
        });

        [Fact]
        public void DeletingAMessageFromTheListRemovesIt() => MainThread.Run(async () =>
        {
            var master = await _app.SignInToMasterAsync();
            var text = "Old news " + Guid.NewGuid();
            PhoneStandIn.Push.Deliver(new PushNotificationMessage { Message = text });
            // Waits for the list the delivery opens, so the message is stored before the menu
            // opens the list again.
            await ListShownAsync(master);

            var list = await ListShownAsync(master, Labels.CorporateMessages);
            // The row's Delete context action is activated through IMenuItemController, as the
            // phone does when the user picks it.
            var index = Messages(list).FindIndex(m => m.Message == text);
            ((IMenuItemController)list.TemplatedItems[index].ContextActions.Single(a => a.Text == Labels.Delete)).Activate();

            // The message leaves the shown list at once, and a list reopened from the menu no
            // longer has it either.
            Assert.DoesNotContain(Messages(list), m => m.Message == text);
            var reopened = await ListShownAsync(master, Labels.CorporateMessages);
            Assert.DoesNotContain(Messages(reopened), m => m.Message == text);
        });

        [Fact]
        public void SwitchingNotificationsOffIsStoredAndUnregistersAndOnRegistersAgain() => MainThread.Run(async () =>
        {
            var push = FreshPhone();
            await _app.SignInToMasterAsync();
            await AppHarness.WaitUntilAsync(() => push.Hub != null);
            var view = new ManageNotificationsView();
            await App.Navigation.PushAsync(view);
            // The switch exists only once the view is built; Single requires the view to hold
            // exactly one switch.
            await AppHarness.WaitUntilAsync(() => view.Descendants<Switch>().Any());
            var toggle = view.Descendants<Switch>().Single();
            // After sign-in notifications are allowed, so the switch starts on.
            Assert.True(toggle.IsToggled);

            // The checks that follow do not wait, so turning off must store the choice and drop
            // the hub registration before the setter returns.
            toggle.IsToggled = false;

            Assert.False(App.Sqlite.GetIdentity().Configuration.AllowPushNotifications);
            Assert.Null(push.Hub);

            toggle.IsToggled = true;
            // Turning back on registers again asynchronously, hence the wait before checking.
            await AppHarness.WaitUntilAsync(() => push.Hub != null);

            Assert.True(App.Sqlite.GetIdentity().Configuration.AllowPushNotifications);
            // The server's reply names the customer and company the device is registered under.
            Assert.Equal((int.Parse(ApiServerFixture.MemberLogin), 1), (push.Hub.CustomerId, push.Hub.CompanyId));
        });

        [Fact]
        public void AMessageThatArrivesBeforeSignInIsRoutedAfterIt() => MainThread.Run(async () =>
        {
            await _app.SignedOutAsync();
            var message = new PushNotificationMessage { Message = "Welcome back" };

            PhoneStandIn.Push.Deliver(message);
            // While signed out, the delivered message is held as App.QueuedPushIntentMessage, the
            // same instance.
            Assert.Same(message, App.QueuedPushIntentMessage);

            var master = await _app.SignInToMasterAsync();
            // After sign-in the held message is routed to the message list.
            await ListShownAsync(master);
            // Routed once: LoginView clears it.
            await AppHarness.WaitUntilAsync(() => App.QueuedPushIntentMessage == null);
        });

        /// <summary>The phone after a fresh install: no hub registration and no customer registered yet.</summary>
        static PushService FreshPhone()
        {
            PhoneStandIn.Push.Unregister();
            PhoneStandIn.Push.RegisteredCustomerId = null;
            return PhoneStandIn.Push;
        }

        /// <summary>Opens the menu entry, if named, and waits for the message list it shows to be built.</summary>
        static async Task<ListView> ListShownAsync(MasterView master, string menu = null)
        {
            // With a menu name, the page OpenMenu returns is kept so the wait accepts only that
            // page; without one, any current PushNotificationListView will do.
            var page = menu == null ? null : master.OpenMenu(menu);
            await AppHarness.WaitUntilAsync(() => master.CurrentPage() is PushNotificationListView p && (page == null || p == page) && p.Descendants<ListView>().Any());
            return master.CurrentPage().Descendants<ListView>().Single();
        }

        /// <summary>
        /// Indexes found in this list are used on TemplatedItems, which follow the ItemsSource
        /// order.
        /// </summary>
        static System.Collections.Generic.List<PushNotificationMessage> Messages(ListView list) =>
            list.ItemsSource.Cast<PushNotificationMessage>().ToList();

        /// <summary>
        /// Label texts of a row in visual order; the cast requires every row to be a ViewCell.
        /// </summary>
        static string[] Texts(Cell cell) => ((ViewCell)cell).View.Descendants<Label>().Select(l => l.Text).ToArray();
    }
}
