/*
 * xUnit tests for App.DataService and the app's sign-in state: signing in and out, rejected
 * sign-ins, reading and updating a customer, and calculating an order, all against the server held
 * by AppFixture. Results read through the app are checked two ways: against the local Sqlite
 * store, and against API clients the server fixture builds for a given token, so both the app's
 * and the server's side are seen. The tests change static state such as App.Identity and
 * ApiSettings.ApiUrlBase. For that reason, the test that moves the base URL puts it back in a
 * finally block.
 */
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Mobile.Core.Models;
using Mobile.Core.Settings;
using Mobile.Tests.Support;
using TeltaLor.WebService;
using Xamarin.Forms;
using Xunit;

namespace Mobile.Tests
{
    [Collection(AppFixture.Collection)]
    public class DataServiceTests : IClassFixture<AppFixture>
    {
        readonly AppFixture _app;

        public DataServiceTests(AppFixture app)
        {
            _app = app;
        }

        [Fact]
        public async Task SigningInKeepsTheTokenAndTheMemberAndAnnouncesThem()
        {
            // A fresh object serves as the subscriber key, so Unsubscribe removes only this
            // handler. The finally detaches it even when sign-in throws, so it cannot catch later
            // announcements.
            Identity announced = null;
            var subscriber = new object();
            MessagingCenter.Subscribe<Identity>(subscriber, "Authenticated", identity => announced = identity);
            LoginResponse login;
            try
            {
                login = await _app.SignInAsync();
            }
            finally
            {
                MessagingCenter.Unsubscribe<Identity>(subscriber, "Authenticated");
            }

            Assert.Equal(AuthenticationStatus.Authorized, login.Result.Status);
            // The fixture's member login is numeric and is itself the customer ID.
            Assert.Equal(int.Parse(ApiServerFixture.MemberLogin), App.Identity.CustomerID);
            Assert.NotNull(App.Identity.Configuration);
            // The announcement must carry the very Identity instance the app keeps, not an equal
            // copy.
            Assert.Same(App.Identity, announced);
            Assert.Equal(App.Identity.CustomerID, App.Sqlite.GetIdentity().CustomerID);
            var token = App.Sqlite.GetJwt().Token;
            // The stored token, used from a fresh client, must resolve on the server to the same
            // customer as the app's own client.
            Assert.Equal(App.Identity.CustomerID, await _app.Server.Api(token).LoginService.GetId());
            Assert.Equal(App.Identity.CustomerID, await App.ExigoMobileApi.LoginService.GetId());
            Assert.True(await App.DataService.IsAuthenticatedAsync());
        }

        [Fact]
        public async Task SigningOutRevokesTheTokenAndForgetsTheMember()
        {
            await _app.SignInAsync();
            // The token is kept before signing out so the server can be asked about it afterwards.
            var token = App.Sqlite.GetJwt().Token;

            await App.DataService.LogoutAsync(CancellationToken.None);

            Assert.Null(App.Sqlite.GetJwt());
            Assert.Null(App.Sqlite.GetIdentity());
            Assert.Null(App.Identity);
            // A GetId of 0 for the old token is the check that the server itself no longer accepts
            // it, not merely that the app forgot it.
            Assert.Equal(0, await _app.Server.Api(token).LoginService.GetId());
        }

        [Fact]
        public async Task RejectedSignInsKeepNothingAndSayWhy()
        {
            // The null-conditional gives null when no token is stored yet.
            var tokenBefore = App.Sqlite.GetJwt()?.Token;

            var wrong = await _app.SignInAsync(password: "not-the-password");
            // The retail login's status is RetailRedirect, yet its reply still carries the
            // identity with customer ID 100020.
            var retail = await _app.SignInAsync("100020", "demo-tom");

            Assert.Equal(AuthenticationStatus.InvalidCredentials, wrong.Result.Status);
            Assert.Equal(AuthenticationStatus.RetailRedirect, retail.Result.Status);
            Assert.Equal(100020, retail.Identity.CustomerID);
            // Neither rejected sign-in may replace the stored token.
            Assert.Equal(tokenBefore, App.Sqlite.GetJwt()?.Token);

            // Binding port 0 and stopping the listener leaves a loopback port where nothing is
            // listening, so sign-in cannot reach any server.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var closedPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            ApiSettings.ApiUrlBase = $"http://{IPAddress.Loopback}:{closedPort}/";
            try
            {
                var down = await _app.SignInAsync();
                // A connection failure must map to UnexpectedError and carry a non-empty message.
                Assert.Equal(AuthenticationStatus.UnexpectedError, down.Result.Status);
                Assert.False(string.IsNullOrEmpty(down.Result.Error));
            }
            finally
            {
                // The fixture server's URL is restored even when an assert fails, since later
                // tests use the same setting.
                ApiSettings.ApiUrlBase = _app.Server.BaseUrl;
            }
        }

        [Fact]
        public async Task CustomerComesWithEnrollerAndSponsorAndIsReadAgainAfterAnUpdate()
        {
            await _app.SignInAsync();
            var id = App.Identity.CustomerID;
            var api = App.ExigoMobileApi.CustomerService;
            // The seeded customer, read straight from the API, is the reference for the
            // DataService result.
            var seeded = (await api.GetCustomers(id)).Customers.Single();

            // With both flags set, the customer must come back with Enroller and Sponsor filled
            // in; each is checked below against its own API read by ID.
            var customer = await App.DataService.GetCustomerAsync(id, true, true);

            Assert.Equal(seeded.LastName, customer.LastName);
            Assert.Equal(seeded.MainCity, customer.MainAddress.City);
            Assert.Equal(seeded.EnrollerID, customer.Enroller.CustomerID);
            Assert.Equal((await api.GetCustomers(seeded.EnrollerID)).Customers.Single().LastName, customer.Enroller.LastName);
            Assert.Equal(seeded.SponsorID, customer.Sponsor.CustomerID);
            Assert.Equal((await api.GetCustomers(seeded.SponsorID)).Customers.Single().LastName, customer.Sponsor.LastName);
            // A freshly read customer must report no changed properties.
            Assert.Empty(customer.GetChangedProperties());

            await App.DataService.UpdateCustomerAsync(new UpdateCustomerRequest { CustomerID = id, LastName = seeded.LastName + "-Reed" });

            // The read after the update must show the new last name, not the value read before it.
            Assert.Equal(seeded.LastName + "-Reed", (await App.DataService.GetCustomerAsync(id)).LastName);
        }

        [Fact]
        public async Task CalculatedOrderShowsTheTotalsTheServerWorkedOut()
        {
            await _app.SignInAsync();
            var configuration = App.Identity.Market.Configurations.Orders;
            var items = await App.DataService.GetItemsAsync(new[] { 1, 2 }, configuration);
            // Quantity follows position, so item 0 is ordered once and item 1 twice, which the
            // totals below rely on.
            var cart = items.Select((item, i) => new ShoppingCartItem { ItemID = item.ItemID, ItemCode = item.ItemCode, Quantity = i + 1 }).ToArray();
            var address = (await App.DataService.GetCustomerAsync(App.Identity.CustomerID)).MainAddress;

            var order = await App.DataService.CalculateOrderAsync(configuration, cart, address);

            Assert.Equal(ObbeTo.ResponseModels.ResultStatus.Success, order.Result.Status);
            // Both requested items must come back, or the index-based sums below would not hold.
            Assert.Equal(2, items.Length);
            // For example, prices 10 and 25 give a subtotal of 10 + 2 × 25 = 60.
            Assert.Equal(items[0].Price + 2 * items[1].Price, order.SubTotal);
            Assert.Equal(items[0].BusinessVolume + 2 * items[1].BusinessVolume, order.BusinessVolumeTotal);
            // The total must be exactly subtotal plus shipping plus tax.
            Assert.Equal(order.SubTotal + order.ShippingTotal + order.TaxTotal, order.Total);
            // The market's default ship method must be among the methods offered.
            Assert.Contains(order.ShipMethods, m => m.ShipMethodID == configuration.DefaultShipMethodID);
        }
    }
}
