/*
 * Integration tests that call the mobile API client against the server in ApiServerFixture. They
 * cover sign-in, token revocation, pricing, orders, paging, leads, calendar events, card tokens
 * and transactions. Most tests sign in through the fixture's SignInAsync. Some build a client from
 * a raw token with Api, where "none" or an unknown string gives a client without a valid session.
 * Cart fills in one fixed request that several tests share, so the prices they assert come from
 * the same cart.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Mobile.Tests.Support;
using ObbeTo.RequestModels;
using ObbeTo.ResponseModels;
using ObbeTo.Shared;
using Xunit;
using ResultStatus = ObbeTo.ResponseModels.ResultStatus;

namespace Mobile.Tests
{
    /// <summary>Drives 001's SolneniaMobileApi against the replacement API server (stubs/MobileApi).</summary>
    public class MobileApiServerTests : IClassFixture<ApiServerFixture>
    {
        readonly ApiServerFixture _server;

        public MobileApiServerTests(ApiServerFixture server) => _server = server;

        /// <summary>
        /// Fills the given request in place and returns that same object. CreateOrderMobileRequest
        /// is passed in as a CalculateOrderMobileRequest, so callers cast the result back to
        /// CreateOrderMobileRequest. The state argument is the only thing that changes from call to
        /// call, and it selects the tax rate. The cart holds two of SK100 and one of NU200, which
        /// makes three units.
        /// </summary>
        static CalculateOrderMobileRequest Cart(CalculateOrderMobileRequest r, string state)
        {
            r.WarehouseId = 2; r.PriceTypeId = 3; r.CurrencyCode = "usd"; r.ShipMethodId = 1; r.ReturnShipMethods = true;
            r.Address1 = "215 S State St"; r.City = "Salt Lake City"; r.State = state; r.Zip = "84111"; r.Country = "US";
            r.Details = new[] { new OrderDetailMobileRequest { ItemCode = "SK100", Quantity = 2 }, new OrderDetailMobileRequest { ItemCode = "NU200", Quantity = 1 } };
            return r;
        }

        [Fact]
        public async Task SignIn_ThenGetIdAndCustomers()
        {
            // Login is called on a client with no valid session, and the token it returns is then
            // used to build the client for the rest of the test.
            var login = await _server.Api("none").LoginService.Login(ApiServerFixture.MemberLogin, ApiServerFixture.MemberPassword);
            Assert.False(string.IsNullOrEmpty(login.Token));
            Assert.True(login.UltimateExpiration > DateTime.UtcNow);
            var api = _server.Api(login.Token);

            Assert.Equal(100010, await api.LoginService.GetId());
            var me = (await api.CustomerService.GetCustomers()).Customers.Single();
            // The member record must name its own enroller and sponsor. The enroller ID is then
            // used to look up that customer by ID.
            Assert.Equal(("Elena", 100001, 100002), (me.FirstName, me.EnrollerID, me.SponsorID));
            var enroller = (await api.CustomerService.GetCustomers(me.EnrollerID)).Customers.Single();
            Assert.Equal(100001, enroller.CustomerID);
            // For a token that is still valid, JwtExpiration must return that same token.
            Assert.Equal(login.Token, (await api.LoginService.JwtExpiration(login.Token)).Token);
        }

        [Fact]
        public async Task WrongPasswordOrUnknownLogin_GivesTheEmptyLoginReply()
        {
            // A bad password and an unknown login both return a reply whose token is null, and
            // neither one throws.
            Assert.Null((await _server.Api("none").LoginService.Login(ApiServerFixture.MemberLogin, "wrong")).Token);
            Assert.Null((await _server.Api("none").LoginService.Login("999999", ApiServerFixture.MemberPassword)).Token);
        }

        [Fact]
        public async Task RevokedOrUnknownToken_GivesEachCallsFallback()
        {
            // A separate session is opened first so the test can show, at the end, that revoking
            // one token leaves other sessions working.
            var api = await _server.SignInAsync();
            var login = await _server.Api("none").LoginService.Login(ApiServerFixture.MemberLogin, ApiServerFixture.MemberPassword);
            var revoked = _server.Api(login.Token);
            Assert.True(await revoked.LoginService.DeAuth(login.Token));

            // A revoked token and a token the server never issued must give the same answers from
            // every service.
            foreach (var dead in new[] { revoked, _server.Api("unknown-token") })
            {
                // Each call gives its own empty answer instead of throwing: zero for the ID, null
                // customers, empty arrays, a Failure status, or null for the card token and the
                // transaction.
                Assert.Equal(0, await dead.LoginService.GetId());
                Assert.Null((await dead.CustomerService.GetCustomers()).Customers);
                Assert.Empty(await dead.LeadsService.GetLeads());
                Assert.Empty(await dead.OrdersService.GetCustomerOrderSummaries());
                Assert.Equal(ResultStatus.Failure, (await dead.OrdersService.CalculateOrder(Cart(new CalculateOrderMobileRequest(), "UT"))).Result.Status);
                Assert.Equal(ResultStatus.Failure, (await dead.OrdersService.ChangeOrderStatus(new ChangeOrderStatusMobileRequest { OrderId = 5001 })).Status);
                Assert.Null(await dead.PaymentService.GenerateCreditCardTokenAsync("4111111111111111", 12, DateTime.Today.Year + 2));
                Assert.Null(await dead.TransactionService.ProcessTransaction(new TransactionalMobileRequest()));
            }
            Assert.Equal(100010, await api.LoginService.GetId());
        }

        [Fact]
        public async Task IsCompatible_ComparesTheVersionWithTheMinimum()
        {
            var login = _server.Api("none").LoginService;
            // Version strings with two or three parts are both accepted, and a version below the
            // server's minimum must return false.
            Assert.True(await login.IsCompatible("1.0.0", "Android"));
            Assert.True(await login.IsCompatible("2.3", "iOS"));
            Assert.False(await login.IsCompatible("0.9.5", "Android"));
        }

        [Fact]
        public async Task CalculateThenCreateOrder_ReadsBackTheSamePricing()
        {
            var orders = (await _server.SignInAsync()).OrdersService;
            var calc = await orders.CalculateOrder(Cart(new CalculateOrderMobileRequest(), "UT"));

            // Wholesale USD prices of SK100 and NU200 in warehouse 2, three units, Utah tax, Standard Ground.
            Assert.Equal(ResultStatus.Success, calc.Result.Status);
            // The subtotal is 2 × 39.95 + 51.95 = 131.85.
            Assert.Equal(2 * 39.95m + 51.95m, calc.SubTotal);
            // Business volume is 2 × 35 + 50 = 120, and commissionable volume is 2 × 32 + 48 =
            // 112.
            Assert.Equal((2 * 35m + 50m, 2 * 32m + 48m), (calc.BusinessVolumeTotal, calc.CommissionableVolumeTotal));
            // Shipping is a base of 6.95 plus 0.50 for each unit, which gives 6.95 + 1.50 = 8.45
            // for three units.
            Assert.Equal(6.95m + 0.5m * 3, calc.ShippingTotal);
            // Tax is rounded to cents. At 6.85% of 131.85 the raw tax is 9.031725, which rounds to
            // 9.03. The total is then 131.85 + 8.45 + 9.03 = 149.33.
            Assert.Equal(Math.Round(calc.SubTotal * 0.0685m, 2), calc.TaxTotal);
            Assert.Equal(calc.SubTotal + calc.ShippingTotal + calc.TaxTotal, calc.Total);
            Assert.Equal(new[] { 1, 2, 3 }, calc.ShipMethods.Select(m => m.ShipMethodID));
            // Because ReturnShipMethods is set, all three methods come back with prices. Method 2
            // costs 14.95 + 1.25 × 3 = 18.70.
            Assert.Equal(14.95m + 1.25m * 3, calc.ShipMethods.Single(m => m.ShipMethodID == 2).Price);
            // The same cart shipped to another state uses that state's rate: 131.85 × 0.0725 =
            // 9.559125, which rounds to 9.56.
            Assert.Equal(Math.Round(calc.SubTotal * 0.0725m, 2), (await orders.CalculateOrder(Cart(new CalculateOrderMobileRequest(), "CA"))).TaxTotal);

            var created = await orders.CreateOrder((CreateOrderMobileRequest)Cart(new CreateOrderMobileRequest { FirstName = "Elena", LastName = "Marsh" }, "UT"));
            Assert.Equal(ResultStatus.Success, created.Result.Status);
            var order = await orders.GetCustomerOrder(created.OrderId);
            // The stored order must keep the total that CalculateOrder gave for the same cart, and
            // a new order starts as Pending.
            Assert.Equal((created.OrderId, calc.Total, OrderStatusType.Pending), (order.OrderID, order.Total, order.OrderStatus));
            Assert.Equal(new[] { "SK100", "NU200" }, order.Details.Select(d => d.ItemCode));
            // The new order must head the summaries, because summaries are listed newest first.
            Assert.Equal(created.OrderId, (await orders.GetCustomerOrderSummaries()).First().OrderID);

            var unknown = Cart(new CreateOrderMobileRequest(), "UT");
            unknown.Details = new[] { new OrderDetailMobileRequest { ItemCode = "NOPE", Quantity = 1 } };
            var refused = await orders.CreateOrder((CreateOrderMobileRequest)unknown);
            // An unknown item code fails the whole order. It returns order ID 0 and a single error
            // message that names the code.
            Assert.Equal((ResultStatus.Failure, 0), (refused.Result.Status, refused.OrderId));
            Assert.Contains("NOPE", refused.Result.Errors.Single());
        }

        [Fact]
        public async Task OrderSummaries_ArePagedNewestFirst()
        {
            var orders = (await _server.SignInAsync()).OrdersService;
            var first = await orders.GetCustomerOrderSummaries(0);
            var second = await orders.GetCustomerOrderSummaries(1);
            // A full first page holds 10 summaries, and a second page exists only if there are
            // more orders than that.
            Assert.Equal(10, first.Length);
            Assert.NotEmpty(second);
            var all = first.Concat(second).ToList();
            // The two pages joined together must already be in descending date order, so paging
            // keeps newest-first order across the page break.
            Assert.Equal(all.OrderByDescending(o => o.OrderDate).Select(o => o.OrderID), all.Select(o => o.OrderID));
            // The date argument filters to orders on or after that day.
            Assert.All(await orders.GetCustomerOrderSummaries(0, DateTime.Today.AddDays(-20)), o => Assert.True(o.OrderDate >= DateTime.Today.AddDays(-20)));
        }

        [Fact]
        public async Task DatesInQueries_ReadTheSameInADayFirstCulture()
        {
            var api = await _server.SignInAsync();
            // A past day that reads as another day month-first.
            var day = Enumerable.Range(1, 31).Select(d => DateTime.Today.AddDays(-d)).First(d => d.Day <= 12 && d.Day != d.Month);
            // The expected order IDs are worked out before the culture is switched, so they cannot
            // be affected by the switch.
            var since = (await api.OrdersService.GetCustomerOrderSummaries(0)).Where(o => o.OrderDate >= day).Select(o => o.OrderID).ToList();
            var added = await api.EventsService.InsertCalendarEvent(new CalendarEventMobileRequest { Title = "Walk with Iris", StartDate = day.AddHours(9), EndDate = day.AddHours(10) });
            var culture = CultureInfo.CurrentCulture;
            // Setting a day-first culture checks that dates sent in queries are still read as the
            // same day.
            CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
            try
            {
                Assert.Equal(since, (await api.OrdersService.GetCustomerOrderSummaries(0, day)).Select(o => o.OrderID));
                Assert.Contains(await api.EventsService.GetCalendarItems(day, day.AddHours(23), 0, 0), e => e.CalendarItemId == added.CalendarItemId);
            }
            finally
            {
                // The culture is restored before the event is deleted, so cleanup runs in the
                // original culture, and it runs even when an assertion above fails.
                CultureInfo.CurrentCulture = culture;
                await api.EventsService.DeleteEvent(new CalendarEventMobileRequest { CalendarItemId = added.CalendarItemId });
            }
        }

        [Fact]
        public async Task Ranks_ReadTwiceAreTheSameRanks()
        {
            var ranks = (await _server.SignInAsync()).RanksService;
            var all = await ranks.GetRanks();
            // Distinct only leaves all.Length items if every rank from the second read equals one
            // from the first and the first read has no repeats under the rank type's equality.
            Assert.Equal(all.Length, all.Concat(await ranks.GetRanks()).Distinct().Count());
        }

        [Fact]
        public async Task Lead_RoundTrip()
        {
            var leads = (await _server.SignInAsync()).LeadsService;
            var inserted = await leads.InsertLead(new Lead { FirstName = "Iris", LastName = "Vale", Email = "iris@example.com" });
            Assert.NotEqual(Guid.Empty, inserted.LeadID);
            // The server gives the lead a new ID and assigns it to the signed-in member without
            // being asked.
            Assert.Equal(100010, inserted.CustomerID);

            inserted.Notes = "Call back in May";
            await leads.UpdateLead(inserted);
            Assert.Equal("Call back in May", (await leads.GetLead(inserted.LeadID)).Notes);
            Assert.Contains(await leads.GetLeads(), l => l.LeadID == inserted.LeadID && l.Notes == "Call back in May");

            Assert.True(await leads.DeleteLead(inserted));
            // Reading a deleted lead returns an object whose LeadID is Guid.Empty, not null.
            Assert.Equal(Guid.Empty, (await leads.GetLead(inserted.LeadID)).LeadID);
            // A second delete of the same lead returns false.
            Assert.False(await leads.DeleteLead(inserted));
        }

        [Fact]
        public async Task CalendarEvent_RoundTrip()
        {
            var events = (await _server.SignInAsync()).EventsService;
            var start = DateTime.Today.AddDays(3).AddHours(15);
            var added = await events.InsertCalendarEvent(new CalendarEventMobileRequest { Title = "Coffee with Iris", StartDate = start, EndDate = start.AddHours(1) });
            Assert.Equal(ResultStatus.Success, added.Result.Status);

            var range = await events.GetCalendarItems(DateTime.Today, DateTime.Today.AddDays(40), 0, 0);
            Assert.Contains(range, e => e.CalendarItemId == added.CalendarItemId);
            // The weekly team call started earlier in the month; the app repeats it inside the range.
            Assert.Contains(range, e => e.CalendarItemRepeatTypeId == 3);

            // The update sends only the ID and a new title, and the read-back must keep the
            // original start time.
            var change = new CalendarEventMobileRequest { CalendarItemId = added.CalendarItemId, Title = "Coffee with Iris and Owen" };
            await events.UpdateCalendarItem(change);
            var read = await events.GetCalendarItem(added.CalendarItemId);
            Assert.Equal(("Coffee with Iris and Owen", start), (read.Title, read.StartDate.Value));

            // DeleteEvent only needs the item ID, so the update request is reused to delete.
            Assert.True(await events.DeleteEvent(change));
            // Reading a deleted event reports Failure instead of returning nothing.
            Assert.Equal(ResultStatus.Failure, (await events.GetCalendarItem(added.CalendarItemId)).Result.Status);
        }

        [Fact]
        public async Task GeneratedCardToken_IsStoredBySetAccountCreditCardToken()
        {
            var api = await _server.SignInAsync();
            int year = DateTime.Today.Year + 2;
            var token = await api.PaymentService.GenerateCreditCardTokenAsync("4111111111111111", 12, year);
            Assert.False(string.IsNullOrEmpty(token));
            // Generating a token twice for the same card and expiry gives the same token, while a
            // different card number gives a different one.
            Assert.Equal(token, await api.PaymentService.GenerateCreditCardTokenAsync("4111111111111111", 12, year));
            Assert.NotEqual(token, await api.PaymentService.GenerateCreditCardTokenAsync("5555555555554444", 12, year));
            // This number differs from the first only in its last digit, which breaks its Luhn
            // check digit, and the call returns null.
            Assert.Null(await api.PaymentService.GenerateCreditCardTokenAsync("4111111111111112", 12, year));

            var request = new SetAccountCreditCardTokenMobileRequest { CreditCardAccountType = AccountCreditCardType.Secondary, CreditCardToken = token, ExpirationMonth = 12, ExpirationYear = year, BillingName = "Elena Marsh" };
            Assert.True(await api.AccountService.SetAccountCreditCardToken(request));
            var card = (await api.CustomerService.GetCustomerBilling()).SecondaryCreditCard;
            // The stored card is shown masked, and only its last four digits are checked.
            Assert.EndsWith("1111", card.CreditCardNumberDisplay);
            Assert.Equal((12, year), (card.ExpirationMonth, card.ExpirationYear));

            request.CreditCardToken = "made-up-token";
            // A token the server never generated is refused.
            Assert.False(await api.AccountService.SetAccountCreditCardToken(request));
        }

        [Fact]
        public async Task ProcessTransaction_AppliesEachChargeToItsOrder()
        {
            var api = await _server.SignInAsync();
            var created = await api.OrdersService.CreateOrder((CreateOrderMobileRequest)Cart(new CreateOrderMobileRequest(), "UT"));
            var total = (await api.OrdersService.GetCustomerOrder(created.OrderId)).Total;

            // The card pays it all, so the debit after it can't be paid: the whole transaction is refused.
            var both = new TransactionalMobileRequest();
            // With no MaxAmount the card charge takes the whole order total. The debit that
            // follows then has nothing left to pay, so the whole request fails and the order stays
            // Pending.
            both.TransactionRequests.Add(new ChargeCreditCardTokenOnFileMobileRequest { CreditCardAccountType = AccountCreditCardType.Primary, OrderId = created.OrderId });
            both.TransactionRequests.Add(new DebitBankAccountOnFileMobileRequest { OrderId = created.OrderId });
            Assert.Equal(ResultStatus.Failure, (await api.TransactionService.ProcessTransaction(both)).Result.Status);
            Assert.Equal(OrderStatusType.Pending, (await api.OrdersService.GetCustomerOrder(created.OrderId)).OrderStatus);

            var tx = new TransactionalMobileRequest();
            // Capping the card at 50 leaves the rest for the debit. For the 149.33 total that this
            // cart was priced at above, the debit pays 99.33.
            tx.TransactionRequests.Add(new ChargeCreditCardTokenOnFileMobileRequest { CreditCardAccountType = AccountCreditCardType.Primary, OrderId = created.OrderId, MaxAmount = 50 });
            tx.TransactionRequests.Add(new DebitBankAccountOnFileMobileRequest { OrderId = created.OrderId });
            var reply = await api.TransactionService.ProcessTransaction(tx);

            Assert.Equal(ResultStatus.Success, reply.Result.Status);
            // Replies come back in request order. Each one is either a card reply or a debit
            // reply, and its amount is read from whichever type it is.
            Assert.Equal(new[] { 50m, total - 50 }, reply.TransactionResponses.Select(r => r is ChargeCreditCardReply c ? c.Amount : ((DebitBankAccountReply)r).Amount));
            // Once the order is paid in full it moves from Pending to Accepted.
            Assert.Equal(OrderStatusType.Accepted, (await api.OrdersService.GetCustomerOrder(created.OrderId)).OrderStatus);

            // Nothing is left to pay, so a second charge fails and applies nothing.
            var again = await api.TransactionService.ProcessTransaction(tx);
            Assert.Equal(ResultStatus.Failure, again.Result.Status);
            // A failed transaction returns no reply list at all.
            Assert.Null(again.TransactionResponses);
        }
    }
}
