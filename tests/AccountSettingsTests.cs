/*
 * The tests drive the Settings pages through the app's real views on the main thread, as a member
 * would: most first sign in and open Settings through OpenAsync, then tap rows, fill entries and
 * activate the Done toolbar item. Results are checked in three places: the replacement server's
 * Store record for the signed-in customer (Member), the app's own SQLite identity and cache, and
 * the dialogs and actions PhoneStandIn records. PhoneStandIn.Dialogs keeps growing across tests,
 * so each test counts it before acting and waits for the count to rise. The helpers at the end
 * find controls by their label, placeholder or row text, so a changed label text breaks every test
 * that uses it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Mobile.Core.Caching;
using Mobile.Core.Controls;
using Mobile.Core.Models;
using Mobile.Core.Resources;
using Mobile.Core.Views;
using Mobile.Core.Views.Account;
using Mobile.Tests.Support;
using MobileApi;
using Newtonsoft.Json;
using Phone;
using Xamarin.Forms;
using Xunit;
using App = Mobile.App;

namespace Mobile.Tests
{
    /// <summary>
    /// The Settings page and the pages it opens, driven as a member would, checked against what the
    /// replacement server and the app's database hold.
    /// </summary>
    [Collection(AppFixture.Collection)]
    public class AccountSettingsTests : IClassFixture<AppFixture>
    {
        /// <summary>
        /// The card tests expect this number to be accepted. The Luhn test uses a copy that differs
        /// only in the last digit.
        /// </summary>
        const string CardNumber = "4242424242424242";

        readonly AppFixture _app;
        /// <summary>
        /// OpenAsync sets this field. ShownAsync, DoneRefusedAsync and the waits on CurrentPage
        /// read it, so they only work after OpenAsync has run in the same test.
        /// </summary>
        MasterView _master;

        public AccountSettingsTests(AppFixture app)
        {
            _app = app;
        }

        /// <summary>
        /// Looks up the server's record for the app's signed-in customer again on every access, so
        /// waits on it can see later saves. App.Identity must already be set.
        /// </summary>
        CustomerRec Member => _app.Server.App.Services.GetRequiredService<Store>().Customer(App.Identity.CustomerID);

        [Fact]
        public void ChangingTheWebAliasSavesItAndShowsTheNewReplicatedSite() => MainThread.Run(async () =>
        {
            var page = await OpenAsync<ManageWebAliasView>(Labels.ManageWebAlias);
            var alias = page.Descendants<FloatLabelEntry>().Single();
            // The entry fills in only after the page loads the site, so comparing before the text
            // arrives would see null.
            await AppHarness.WaitUntilAsync(() => alias.Text != null);
            Assert.Equal(Member.WebAlias, alias.Text);

            alias.Text = "elena-renewed";
            Done(page);

            // The label must equal the replicated site address as the app builds it and also end
            // with the new alias, which shows that the page read the site again after the save.
            await AppHarness.WaitUntilAsync(() => page.Descendants<Label>().Any(l => l.Text == App.DataService.GetReplicatedSite() && l.Text.EndsWith("elena-renewed")));
            Assert.Equal("elena-renewed", Member.WebAlias);
        });

        [Fact]
        public void ARefusedWebAliasShowsTheAlertAndKeepsTheStoredAlias() => MainThread.Run(async () =>
        {
            var page = await OpenAsync<ManageWebAliasView>(Labels.ManageWebAlias);
            var alias = page.Descendants<FloatLabelEntry>().Single();
            await AppHarness.WaitUntilAsync(() => alias.Text != null);
            // This is a separate sign-in with the test's own client, so the alias it reads comes
            // from the server and not from the app's copy.
            var api = await _app.Server.SignInAsync();
            var before = (await api.CustomerService.GetCustomerSite()).WebAlias;
            var dialogs = PhoneStandIn.Dialogs.Count;

            // This alias contains a space and a punctuation mark, and the test expects the server
            // to refuse it.
            alias.Text = "elena glow!";
            Done(page);

            await AppHarness.WaitUntilAsync(() => PhoneStandIn.Dialogs.Count > dialogs);
            // The refusal alert reuses the address error label's text.
            Assert.Equal(Labels.Error_SaveAddress, PhoneStandIn.Dialogs.Last().Message);
            // Both the server and the app's stored identity must still hold the alias read before
            // the change.
            Assert.Equal(new[] { before, before }, new[] { (await api.CustomerService.GetCustomerSite()).WebAlias, App.Sqlite.GetIdentity().WebAlias });
        });

        [Fact]
        public void EditingTheMainAddressSavesItOnTheCustomer() => MainThread.Run(async () =>
        {
            var (list, editor) = await OpenAddressEditorAsync(AddressType.Main);
            // Captured before the edit so that the fields left untouched can be compared
            // afterwards.
            var before = Member.MainAddress;

            Entry(editor, Labels.Address1).Text = "77 Harbour Road";
            Done(editor);

            // Saving is asynchronous, so the test polls the server record instead of checking
            // right after Done.
            await AppHarness.WaitUntilAsync(() => Member.MainAddress.Address1 == "77 Harbour Road");
            // Only Address1 was typed. City, state, zip and country must come through the save
            // unchanged.
            Assert.Equal(new[] { before.City, before.State, before.Zip, before.Country },
                new[] { Member.MainAddress.City, Member.MainAddress.State, Member.MainAddress.Zip, Member.MainAddress.Country });
            // After a successful save, the editor returns to the address list, and the list shows
            // the new first line.
            await AppHarness.WaitUntilAsync(() => _master.CurrentPage() == list && list.Descendants<Label>().Any(l => l.Text == "77 Harbour Road"));
        });

        [Fact]
        public void SwitchingTheCountryBackBeforeTheOtherRegionsArriveKeepsTheState() => MainThread.Run(async () =>
        {
            var (_, editor) = await OpenAddressEditorAsync(AddressType.Main);
            // The country picker is the first FloatLabelPicker on the editor and the state picker
            // is the last, by their order on the page.
            var (country, state) = (editor.Descendants<FloatLabelPicker>().First(), editor.Descendants<FloatLabelPicker>().Last());
            // Dropping Mexico's regions from the cache makes the app ask the server for them.
            await App.Cache.InvalidateAsync("Regions_MX");

            // The United States' regions come back at once from the cache; the server, held, answers
            // Mexico's only after the member has switched back.
            lock (_app.Server.App.Services.GetRequiredService<Store>())
            {
                country.SelectedValue = "MX";
                country.SelectedValue = "US";
            }

            // The test waits until the Mexico regions are written back to the cache, which shows
            // that the late reply has arrived and been handled before the pickers are checked.
            await AppHarness.WaitUntilAsync(() => App.Sqlite.Query<DataCacheBlob>(db => db.Table<DataCacheBlob>().Where(b => b.BlobID == "Regions_MX")).Any());
            // The late reply must not change the pickers: the country stays US, and the state
            // still equals the state the server stores for the member.
            Assert.Equal(new object[] { "US", Member.MainAddress.State }, new[] { country.SelectedValue, state.SelectedValue });
        });

        [Fact]
        public void SwitchingActivityLoggingOffIsStored() => MainThread.Run(async () =>
        {
            var page = await OpenAsync<ManagePrivacyView>(Labels.PrivacyInformation);
            var toggle = page.Descendants<Switch>().Single();

            // Switching on first makes the later switch-off a real change, whatever the starting
            // value was. The switch saves straight away, without Done.
            toggle.IsToggled = true;
            Assert.True(App.Sqlite.GetIdentity().Configuration.AllowActivityLogging);
            toggle.IsToggled = false;

            Assert.False(App.Sqlite.GetIdentity().Configuration.AllowActivityLogging);
            // Both the stored identity and the identity held in memory must show logging as off.
            Assert.False(App.Identity.Configuration.AllowActivityLogging);
        });

        [Fact]
        public void ChangingTheProfilePhoneSavesItAndKeepsTheCart() => MainThread.Run(async () =>
        {
            var page = await OpenAsync<ManageProfileView>(Labels.Profile);
            // The profile loads asynchronously, and the first name matching the server shows that
            // loading is finished.
            await AppHarness.WaitUntilAsync(() => Entry(page, Labels.FirstName).Text == Member.FirstName);
            var id = App.Identity.CustomerID;
            // This saves a cart line in the app's database before the save, so the last assert can
            // tell whether saving the profile cleared it.
            App.ShoppingCartRepository.SaveItems(id, new List<ShoppingCartItem> { new ShoppingCartItem { CustomerID = id, ItemID = 1, ItemCode = "CART-1", Quantity = 2 } });

            Entry(page, Labels.PhoneNumber).Text = "801-555-0777";
            Done(page);

            // On success the page returns to the account portal. The phone number is checked only
            // after that.
            await AppHarness.WaitUntilAsync(() => _master.CurrentPage() is AccountPortalView);
            Assert.Equal("801-555-0777", Member.Phone);
            Assert.Equal(Member.FirstName, App.Sqlite.GetIdentity().FirstName);
            // Saving the profile writes through the app's own database and leaves the cart alone.
            Assert.Equal("CART-1", App.ShoppingCartRepository.GetItems(id, ShoppingCartItemType.Order).Single().ItemCode);
        });

        [Fact]
        public void AddingAPrimaryCardStoresTheTokenMadeFromItNeverTheNumber() => MainThread.Run(async () =>
        {
            var page = await OpenPaymentMethodAsync();
            // Two years ahead keeps the expiry in the future whenever the test runs.
            var year = DateTime.Today.Year + 2;
            FillCard(page, CardNumber, year);
            PhoneStandIn.Answers.Enqueue(Labels.Yes); // autoship 7001 pays with the primary card
            // Done first asks the autoship question, which is answered by the Yes queued above.
            Done(page);

            await AppHarness.WaitUntilAsync(() => _master.CurrentPage() is AccountPortalView);
            // The test takes the single primary card from the customer record that the server
            // holds.
            var card = Member.CreditCards.Single(c => c.Type == ObbeTo.Shared.AccountCreditCardType.Primary);
            var api = await _app.Server.SignInAsync();
            // The server builds a token from the same number, month and year, so the stored token
            // can be compared without knowing its form.
            Assert.Equal(await api.PaymentService.GenerateCreditCardTokenAsync(CardNumber, 11, year), card.Token);
            // Month 11, the cardholder and the address line are the values FillCard typed. The
            // display text carries only the last four digits.
            Assert.Equal(new object[] { "Card ending 4242", 11, year, "Elena Marsh", "5 Billing Lane" },
                new object[] { card.Display, card.ExpirationMonth, card.ExpirationYear, card.BillingName, card.BillingAddress });
            // Serialising the whole customer record and searching the text checks that the full
            // number is stored nowhere on it.
            Assert.DoesNotContain(CardNumber, JsonConvert.SerializeObject(Member));
        });

        [Fact]
        public void AnsweringNoToTheAutoshipQuestionKeepsTheStoredCard() => MainThread.Run(async () =>
        {
            var page = await OpenPaymentMethodAsync();
            var api = await _app.Server.SignInAsync();
            // The primary card is kept as JSON so that it can be compared by value after the save
            // is declined.
            var card = JsonConvert.SerializeObject((await api.CustomerService.GetCustomerBilling()).PrimaryCreditCard);
            var dialogs = PhoneStandIn.Dialogs.Count;
            FillCard(page, CardNumber, DateTime.Today.Year + 2);
            PhoneStandIn.Answers.Enqueue(Labels.No);
            Done(page);

            await AppHarness.WaitUntilAsync(() => PhoneStandIn.Dialogs.Count > dialogs);
            // The autoship confirmation message, formatted with a count of 1, must be the question
            // that was shown.
            Assert.Equal(string.Format(Labels.MethodAutoShipConfirm, 1), PhoneStandIn.Dialogs.Last().Message);
            // Answering No leaves the payment page open.
            Assert.Same(page, _master.CurrentPage());
            Assert.Equal(card, JsonConvert.SerializeObject((await api.CustomerService.GetCustomerBilling()).PrimaryCreditCard));
        });

        [Fact]
        public void ACardNumberFailingTheLuhnCheckShowsTheAlertAndSavesNothing() => MainThread.Run(async () =>
        {
            var page = await OpenPaymentMethodAsync();
            var cards = JsonConvert.SerializeObject(Member.CreditCards);
            var dialogs = PhoneStandIn.Dialogs.Count;
            // This number differs from CardNumber only in its last digit.
            FillCard(page, "4242424242424241", DateTime.Today.Year + 2);
            Done(page);

            await AppHarness.WaitUntilAsync(() => PhoneStandIn.Dialogs.Count > dialogs);
            // A number that fails the check gets the missing-card-number alert, not a separate
            // message.
            Assert.Equal(Labels.Error_MethodMissingCardNumber, PhoneStandIn.Dialogs.Last().Message);
            Assert.Same(page, _master.CurrentPage());
            // The stored cards are compared as JSON before and after and must match.
            Assert.Equal(cards, JsonConvert.SerializeObject(Member.CreditCards));
        });

        [Fact]
        public void AnAddressSaveTheServerRefusesShowsTheAlertAndStays() => MainThread.Run(async () =>
        {
            var (_, editor) = await OpenAddressEditorAsync(AddressType.Mail);
            Entry(editor, Labels.Address1).Text = "PO Box 2290";
            // The Mail address editor goes through the same refused-save path as the others.
            await DoneRefusedAsync(editor, Labels.Error_SaveAddress);
        });

        [Fact]
        public void AProfileSaveTheServerRefusesShowsTheAlertAndStays() => MainThread.Run(async () =>
        {
            var page = await OpenAsync<ManageProfileView>(Labels.Profile);
            await AppHarness.WaitUntilAsync(() => Entry(page, Labels.FirstName).Text == Member.FirstName);
            Entry(page, Labels.PhoneNumber).Text = "801-555-0778";
            // The profile page's refusal text is a literal string rather than a label, so it is
            // compared word for word.
            await DoneRefusedAsync(page, "Unable to save customer profile, please try again");
        });

        [Fact]
        public void ACardSaveTheServerRefusesShowsTheAlertAndStays() => MainThread.Run(async () =>
        {
            var page = await OpenPaymentMethodAsync();
            FillCard(page, CardNumber, DateTime.Today.Year + 2);
            // Yes is queued so that the autoship question does not stop the save before it reaches
            // the server that refuses it.
            PhoneStandIn.Answers.Enqueue(Labels.Yes);
            await DoneRefusedAsync(page, Labels.Error_SavePaymentMethod);
        });

        [Fact]
        public void APhotoTakenOnThePhoneBecomesTheAvatarAndRemovingItSetsTheDefault() => MainThread.Run(async () =>
        {
            // A null row makes OpenAsync return the portal itself.
            var portal = await OpenAsync<AccountPortalView>(null);
            byte[] photo;
            // The photo is embedded in the Phone assembly and compared byte for byte with the
            // avatar. ResizeImageHelper hands pictures back unchanged.
            using (var stream = typeof(PhoneStandIn).Assembly.GetManifestResourceStream("Phone.photo.jpg"))
            using (var bytes = new MemoryStream())
            {
                stream.CopyTo(bytes);
                photo = bytes.ToArray();
            }

            // The queued answer picks the take-photo choice from the sheet that the tap opens.
            PhoneStandIn.Answers.Enqueue(Labels.TakePhoto);
            Tap(Row(portal, Labels.UpdateProfilePhoto));
            // The test also waits for IsUpdatingAvatar to clear, so the next tap does not overlap
            // the upload still in progress.
            await AppHarness.WaitUntilAsync(() => Member.Avatar != null && Member.Avatar.SequenceEqual(photo) && !portal.IsUpdatingAvatar);
            Assert.Contains(PhoneStandIn.Actions, a => a.Kind == "take photo");

            PhoneStandIn.Answers.Enqueue(Labels.RemoveCurrentPhoto);
            Tap(Row(portal, Labels.UpdateProfilePhoto));
            await AppHarness.WaitUntilAsync(() => !Member.Avatar.SequenceEqual(photo) && !portal.IsUpdatingAvatar);
            // The default avatar is checked only by its first four bytes, the PNG file signature.
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, Member.Avatar.Take(4));
        });

        [Fact]
        public void PickersSelectByValueWhenAnEntryHasNoValue()
        {
            // SelectedValue is set before any items exist. Once ItemsSource is assigned, the
            // picker selects the item with that value.
            var picker = new ListPicker { SelectedValue = "MX" };
            // The first item has no value. With MX at index 2, the picker must skip the empty
            // entry and match by value, not by position.
            picker.ItemsSource = new List<ListPickerItem> { new ListPickerItem(), new ListPickerItem("CA", "Canada"), new ListPickerItem("MX", "Mexico") };
            Assert.Equal(2, picker.SelectedIndex);
            // Changing the value afterwards moves the index to the matching item, here CA at index
            // 1.
            picker.SelectedValue = "CA";
            Assert.Equal(1, picker.SelectedIndex);

            // The typed picker must follow the same rules with ListItem<string> entries.
            var typed = new ListPicker<string> { SelectedValue = "MX" };
            typed.ItemsSource = new List<ListItem<string>> { new ListItem<string> { Description = "" }, new ListItem<string> { Value = "CA", Description = "Canada" }, new ListItem<string> { Value = "MX", Description = "Mexico" } };
            Assert.Equal(2, typed.SelectedIndex);
            typed.SelectedValue = "CA";
            Assert.Equal(1, typed.SelectedIndex);
        }

        /// <summary>
        /// Signs in, opens Settings from the menu and, given a row's text, taps it and gives the page it opens.
        /// </summary>
        async Task<T> OpenAsync<T>(string row) where T : Page
        {
            // Every call signs in again and keeps the master view for the other helpers.
            _master = await _app.SignInToMasterAsync();
            var portal = Assert.IsType<AccountPortalView>(_master.OpenMenu(Labels.Settings));
            await AppHarness.WaitUntilAsync(() => portal.Content != null);
            // The portal is returned through "as", so a T the portal can't be converted to gives
            // null rather than throwing.
            if (row == null)
                return portal as T;
            Tap(Row(portal, row));
            // The tapped row opens its page asynchronously, so the test waits until the master
            // view's current page is no longer the portal.
            await AppHarness.WaitUntilAsync(() => _master.CurrentPage() != portal);
            // IsAssignableFrom lets callers ask for a base type such as Page.
            return Assert.IsAssignableFrom<T>(_master.CurrentPage());
        }

        async Task<Page> OpenPaymentMethodAsync()
        {
            var page = await OpenAsync<Page>(Labels.PaymentMethod);
            // The payment page is checked by its type name.
            Assert.Equal("ManagePaymentMethodView", page.GetType().Name);
            // The test waits until every typed picker has a value, which means the page's lists
            // have been filled.
            await AppHarness.WaitUntilAsync(() => page.Descendants<ListPicker<string>>().All(p => p.SelectedValue != null));
            return page;
        }

        static void FillCard(Page page, string number, int year)
        {
            Entry(page, Labels.NameOnBankAccount).Text = "Elena Marsh";
            Entry(page, Labels.CardNumber).Text = number;
            // The expiry pickers are told apart only by order: the first is the month, the second
            // the year.
            var expiry = page.Descendants<FloatLabelPicker>().ToList();
            // Month 11 is the value that the card assertions expect.
            expiry[0].SelectedValue = 11;
            expiry[1].SelectedValue = year;
            Entry(page, Labels.Address1).Text = "5 Billing Lane";
            Entry(page, Labels.City).Text = "Sandy";
            Entry(page, Labels.Zip).Text = "84070";
        }

        /// <summary>
        /// Ends the app's session on the server, so the server refuses the save, taps Done and
        /// checks that the page alerts with that message and stays.
        /// </summary>
        async Task DoneRefusedAsync(Page page, string message)
        {
            // Ending the app's own session with its stored token makes the server refuse the app's
            // next request.
            await App.ExigoMobileApi.LoginService.DeAuth(App.Sqlite.GetJwt().Token);
            var dialogs = PhoneStandIn.Dialogs.Count;
            Done(page);

            // The wait also ends if the page navigates away, so a save that wrongly succeeds fails
            // the asserts below at once instead of waiting for the message.
            await AppHarness.WaitUntilAsync(() => PhoneStandIn.Dialogs.Skip(dialogs).Any(d => d.Message == message) || _master.CurrentPage() != page);
            Assert.Same(page, _master.CurrentPage());
            // The refusal must be the last dialog shown.
            Assert.Equal(message, PhoneStandIn.Dialogs.Last().Message);
        }

        /// <summary>
        /// Opens the address list, taps the address of that type and waits for its editor's pickers to fill.
        /// </summary>
        async Task<(ManageAddressesView List, ManageAddressView Editor)> OpenAddressEditorAsync(AddressType type)
        {
            var list = await OpenAsync<ManageAddressesView>(Labels.UpdateAddress);
            await AppHarness.WaitUntilAsync(() => list.Descendants<ListItemLayout>().Any());
            // Address rows are matched by their first label equalling the address type's enum
            // name.
            Tap(list.Descendants<ListItemLayout>().Single(i => Text(i) == type.ToString()));
            var editor = await ShownAsync<ManageAddressView>();
            // The test waits until every picker has items, which means the countries and regions
            // have loaded.
            await AppHarness.WaitUntilAsync(() => editor.Descendants<FloatLabelPicker>().All(p => p.ItemsSource?.Count > 0));
            return (list, editor);
        }

        async Task<T> ShownAsync<T>() where T : Page
        {
            // The cast below is safe only because this wait has seen a page of type T on top.
            await AppHarness.WaitUntilAsync(() => _master.CurrentPage() is T);
            return (T)_master.CurrentPage();
        }

        static string Text(ListItemLayout row) => row.PrimaryContent.OfType<Label>().First().Text;

        /// <summary>
        /// Single throws if no row, or more than one row, has that text.
        /// </summary>
        static ListItemLayout Row(Page page, string text) => page.Descendants<ListItemLayout>().Single(i => Text(i) == text);

        /// <summary>
        /// SendTapped runs the row's tap gesture as a real tap would, including its command.
        /// </summary>
        static void Tap(ListItemLayout row) => row.PrimaryGestures.OfType<TapGestureRecognizer>().Single().SendTapped(row);

        static FloatLabelEntry Entry(Page page, string placeholder) => page.Descendants<FloatLabelEntry>().Single(e => e.Placeholder == placeholder);

        /// <summary>
        /// Activate through IMenuItemController fires the Done item as tapping it on the toolbar
        /// would.
        /// </summary>
        static void Done(Page page) => ((IMenuItemController)page.ToolbarItems.Single(t => t.Text == Labels.Done)).Activate();
    }
}
