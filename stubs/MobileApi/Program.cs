// Replacement API server (stubs/MobileApi): the app's REST API can't be had here, so this small
// ASP.NET Core server on 127.0.0.1 serves every call that 001 (SyraRio) makes, with the verbs,
// paths, query keys, bodies and reply shapes 001 uses, on in-memory data seeded from seed.json.
// Like a server across a network, it answers after the client has awaited its call: each request
// waits ReplyDelay in the server before it is handled (on the same machine a reply could otherwise
// arrive before the app's await, and the app's code after it would run inside the caller).
// Start: dotnet run --project stubs/MobileApi -- --Port 5080
using System.Globalization;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ObbeTo.RequestModels;
using ObbeTo.ResponseModels;
using ObbeTo.Shared;
using ResultStatus = ObbeTo.ResponseModels.ResultStatus;

namespace MobileApi
{
    public static class Program
    {
        /// <summary>The defaults of the settings; each one can be set on the command line or in the environment.</summary>
        public static readonly Dictionary<string, string> Defaults = new()
        {
            ["Port"] = "5080",
            // Equal to SyraRio.Helpers.GlobalSettings.Sha256Key, the AES key of the encrypted calls.
            ["Sha256Key"] = "MobileApiSharedAesKey-0123456789",
            // IsCompatible answers true for this app version and later ones.
            ["MinimumVersion"] = "1.0.0",
            ["SeedPath"] = Path.Combine(AppContext.BaseDirectory, "seed.json"),
        };

        /// <summary>How long each request waits before it is handled, as a reply across a network would.</summary>
        public static readonly TimeSpan ReplyDelay = TimeSpan.FromMilliseconds(10);

        public static void Main(string[] args)
        {
            var config = new ConfigurationBuilder().AddInMemoryCollection(Defaults).AddEnvironmentVariables().AddCommandLine(args).Build();
            var app = Start($"http://127.0.0.1:{config["Port"]}", config.AsEnumerable().ToDictionary(p => p.Key, p => p.Value));
            Console.WriteLine("Replacement API server listening on " + string.Join(", ", app.Urls));
            app.WaitForShutdown();
        }

        /// <summary>
        /// Builds and starts the server on the given address (port 0 picks a free one; read
        /// app.Urls for it), on a fresh store seeded from the SeedPath setting.
        /// </summary>
        public static WebApplication Start(string url, IDictionary<string, string> settings = null)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            builder.Configuration.AddInMemoryCollection(Defaults).AddInMemoryCollection(settings ?? new Dictionary<string, string>());
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.WebHost.UseUrls(url);
            var store = new Store(builder.Configuration["SeedPath"]);
            builder.Services.AddSingleton(store); // lets an in-process test look at what the server holds
            var app = builder.Build();
            app.Use(async (context, next) =>
            {
                await Task.Delay(ReplyDelay);
                await next(context);
            });
            new Api(store, app.Configuration["Sha256Key"], Version.Parse(app.Configuration["MinimumVersion"])).Map(app);
            app.StartAsync().GetAwaiter().GetResult();
            return app;
        }
    }

    /// <summary>The endpoints. Each handler runs under the store's lock with the signed-in customer.</summary>
    class Api
    {
        readonly Store _s;
        readonly string _key;
        readonly Version _minimumVersion;
        static readonly JsonSerializerSettings TypedReplies = new() { TypeNameHandling = TypeNameHandling.Auto };

        public Api(Store store, string key, Version minimumVersion)
        {
            _s = store; _key = key; _minimumVersion = minimumVersion;
        }

        delegate object Handler(Call call);

        /// <summary>One request: its customer (null on the anonymous calls), query and body.</summary>
        class Call
        {
            public HttpContext Http; public CustomerRec C; public string Body;
            public string Q(string key) => Http.Request.Query[key].ToString();
            public int QInt(string key) => int.TryParse(Q(key), out var v) ? v : 0;
            public int? QIntOrNull(string key) => int.TryParse(Q(key), out var v) ? v : null;
            public int[] QInts(string key) => Http.Request.Query[key].Select(v => int.Parse(v)).ToArray();
            public bool Has(string key) => Http.Request.Query.ContainsKey(key);
            public T Read<T>() => JsonConvert.DeserializeObject<T>(Body);
        }

        void Map(WebApplication app, string verb, string path, Handler handler, bool anonymous = false) =>
            app.MapMethods(path, new[] { verb }, async (HttpContext http) =>
            {
                var call = new Call { Http = http, Body = await new StreamReader(http.Request.Body, Encoding.UTF8).ReadToEndAsync() };
                lock (_s)
                {
                    if (!anonymous && (call.C = SignedIn(http)) == null)
                        return Results.Unauthorized();
                    object result;
                    try { result = handler(call); }
                    catch (Exception e) when (e is JsonException or FormatException or System.Security.Cryptography.CryptographicException) { return Results.BadRequest(e.Message); }
                    return result as IResult ?? Results.Text(JsonConvert.SerializeObject(result), "application/json");
                }
            });

        CustomerRec SignedIn(HttpContext http)
        {
            var header = http.Request.Headers.Authorization.ToString();
            if (!header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) || !_s.Sessions.TryGetValue(header[7..].Trim(), out var session))
                return null;
            var now = DateTime.UtcNow;
            if (session.Revoked || now >= session.Ultimate || now >= session.Sliding)
                return null;
            session.Sliding = Min(now + Store.SlidingLifetime, session.Ultimate);
            return _s.Customer(session.CustomerID);
        }

        static DateTime Min(DateTime a, DateTime b) => a < b ? a : b;
        static IResult NotFound => Results.NotFound();
        static ApiResult Success => new() { Status = ResultStatus.Success };
        static ApiResult Failure(IEnumerable<string> errors) => new() { Status = ResultStatus.Failure, Errors = errors.ToArray() };
        IEnumerable<T> Page<T>(IEnumerable<T> items, int page) => items.Skip(Math.Max(page, 0) * _s.Data.PageSize).Take(_s.Data.PageSize);
        static string Mask(string number) => string.IsNullOrEmpty(number) ? null : "****" + number[^Math.Min(4, number.Length)..];

        /// <summary>Dates in queries (the client sends the invariant sortable form): try this machine's culture, then the invariant and a few others.</summary>
        static DateTime? QDate(Call call, string key)
        {
            var text = call.Q(key);
            foreach (var culture in new[] { CultureInfo.CurrentCulture, CultureInfo.InvariantCulture, new CultureInfo("en-US"), new CultureInfo("en-GB"), new CultureInfo("de-DE") })
                if (DateTime.TryParse(text, culture, DateTimeStyles.None, out var d))
                    return d;
            return null;
        }

        public void Map(WebApplication app)
        {
            // Login
            Map(app, "POST", "login", Login, anonymous: true);
            Map(app, "GET", "login/IsCompatible", c => Version.TryParse(c.Q("version"), out var v) && v >= _minimumVersion, anonymous: true);
            Map(app, "GET", "login/customerId", c => c.C.CustomerID);
            Map(app, "GET", "login/revoke", c =>
            {
                var found = _s.Sessions.TryGetValue(c.Q("token"), out var session) && session.CustomerID == c.C.CustomerID && !session.Revoked;
                if (found)
                    session.Revoked = true;
                return found;
            });
            Map(app, "GET", "login/JwtExpiration", c =>
                _s.Sessions.TryGetValue(c.Q("token"), out var t) && t.CustomerID == c.C.CustomerID && !t.Revoked
                    ? new JwtExpirationReply { Token = t.Token, UltimateExpiration = t.Ultimate, SlidingExpiration = t.Sliding } : NotFound);

            // Customer
            Map(app, "GET", "customer", c =>
            {
                var found = c.Has("customerId") ? _s.Customer(c.QInt("customerId")) : c.C;
                var list = found == null ? Array.Empty<CustomerReply>() : new[] { ToReply(found) };
                return new GetCustomersReply { Customers = list, RecordCount = list.Length };
            });
            Map(app, "POST", "customer/update", c => UpdateCustomer(c.C, c.Read<UpdateCustomerMobileRequest>()));
            Map(app, "GET", "customer/site", c => new GetCustomerSiteReply { CustomerID = c.C.CustomerID, WebAlias = c.C.WebAlias, FirstName = c.C.FirstName, LastName = c.C.LastName, Company = c.C.Company, Email = c.C.Email, Phone = c.C.Phone });
            Map(app, "POST", "customer/site", c =>
            {
                var alias = c.Read<SetCustomerSiteMobileRequest>()?.WebAlias?.Trim();
                var ok = !string.IsNullOrEmpty(alias) && alias.All(ch => char.IsLetterOrDigit(ch) || ch == '-' || ch == '_')
                    && !_s.Data.Customers.Any(x => x != c.C && string.Equals(x.WebAlias, alias, StringComparison.OrdinalIgnoreCase));
                if (ok)
                    c.C.WebAlias = alias;
                return ok;
            });
            Map(app, "GET", "customer/wallItems", c => new GetCustomerWallReply { CustomerWallItems = _s.Wall.Where(w => w.CustomerID == c.C.CustomerID).OrderByDescending(w => w.EntryDate).ToArray() });
            Map(app, "GET", "customer/billing", c => Billing(c.C));
            Map(app, "GET", "customer/subscription", c =>
            {
                var sub = c.C.CustomerSubscriptions.FirstOrDefault(s => s[0] == c.QInt("subscriptionId"));
                if (sub == null)
                    return new GetSubscriptionReply { Status = SubscriptionStatus.NotFound };
                var expires = DateTime.Today.AddDays(sub[2]);
                var status = (SubscriptionStatus)sub[3] == SubscriptionStatus.Active && expires < DateTime.Now ? SubscriptionStatus.Expired : (SubscriptionStatus)sub[3];
                return new GetSubscriptionReply { Status = status, StartDate = DateTime.Today.AddDays(sub[1]), ExpireDate = expires };
            });
            Map(app, "GET", "customer/binaryparent", c => c.C.BinaryParentID);

            // Account
            Map(app, "POST", "account/setcreditcardtoken", c => SetCard(c.C, c.Read<SetAccountCreditCardTokenMobileRequest>()));
            Map(app, "POST", "account/setchecking", c =>
            {
                var r = c.Read<SetAccountCheckingMobileRequest>();
                if (string.IsNullOrEmpty(r.BankAccountNumber))
                    return false;
                c.C.Bank = new BankDef { BankAccountType = r.BankAccountType, NameOnAccount = r.NameOnAccount, BankName = r.BankName, BankAccountNumber = r.BankAccountNumber, BankRoutingNumber = r.BankRoutingNumber, BillingAddress = r.BillingAddress, BillingAddress2 = r.BillingAddress2, BillingCity = r.BillingCity, BillingState = r.BillingState, BillingZip = r.BillingZip, BillingCountry = r.BillingCountry };
                return true;
            });
            Map(app, "POST", "account/setdirectdeposit", c =>
            {
                var r = c.Read<SetAccountDirectDepositMobileRequest>();
                if (string.IsNullOrEmpty(r.BankAccountNumber))
                    return false;
                c.C.DirectDeposit = new BankDef { DepositAccountType = r.DepositAccountType, NameOnAccount = r.NameOnAccount, BankName = r.BankName, BankAccountNumber = r.BankAccountNumber, BankRoutingNumber = r.BankRoutingNumber };
                return true;
            });
            Map(app, "GET", "account/directdeposit", c =>
            {
                var d = c.C.DirectDeposit;
                return d == null ? new GetAccountDirectDepositReply() : new GetAccountDirectDepositReply { DepositAccountType = d.DepositAccountType, NameOnAccount = d.NameOnAccount, BankName = d.BankName, BankAccountNumberDisplay = Mask(d.BankAccountNumber), BankRoutingNumber = d.BankRoutingNumber };
            });
            Map(app, "POST", "account/setwallet", c =>
            {
                var r = c.Read<SetAccountWalletMobileRequest>();
                if (string.IsNullOrEmpty(r.WalletAccount))
                    return false;
                c.C.Wallets.RemoveAll(w => w.Type == (int)r.WalletAccountType);
                c.C.Wallets.Add(new WalletDef { Type = (int)r.WalletAccountType, WalletType = r.WalletType, WalletAccount = r.WalletAccount });
                return true;
            });

            // Company
            Map(app, "GET", "company/news", c => new GetCompanyNewsReply
            {
                CompanyNews = VisibleNews().OrderBy(n => -n.Day).Select(n => new CompanyNewsReply { NewsId = n.NewsId, Description = n.Description, CreatedDate = DateTime.Today.AddDays(n.Day), WebSettings = n.WebSettings, CompanySettings = n.CompanySettings }).ToArray()
            });
            Map(app, "GET", "company/news/item", c =>
            {
                var n = VisibleNews().FirstOrDefault(x => x.NewsId == c.QInt("newsId"));
                return n == null ? NotFound : new GetCompanyNewsItemReply
                {
                    NewsId = n.NewsId, Description = n.Description, Content = n.Content, CreatedDate = DateTime.Today.AddDays(n.Day), WebSettings = n.WebSettings, CompanySettings = n.CompanySettings,
                    Departments = n.Departments.Select(d => new DepartmentInfo { DepartmentType = d, Description = typeof(Departments).GetFields().FirstOrDefault(f => (int)f.GetValue(null) == d)?.Name }).ToArray()
                };
            });
            Map(app, "GET", "company/randommessage", c => _s.Data.Messages[Random.Shared.Next(_s.Data.Messages.Count)]);

            // Items
            Map(app, "GET", "v2/Items", c =>
            {
                var item = _s.Data.Items.FirstOrDefault(i => i.ItemID == c.QInt("itemId"));
                return ToReply(item, c.QInt("warehouseID"), c.QInt("priceTypeId"), c.Q("currencyCode")) as object ?? NotFound;
            });
            Map(app, "POST", "v2/Items/itemsrequest", c =>
            {
                var r = c.Read<GetItemsMobileRequest>();
                var conf = r.Configuration ?? new OrderConfiguration();
                return (r.ItemIds ?? Array.Empty<int>()).Select(id => ToReply(_s.Data.Items.FirstOrDefault(i => i.ItemID == id), conf.WarehouseId, conf.PriceTypeId, conf.CurrencyCode)).Where(i => i != null).ToArray();
            });
            Map(app, "GET", "v2/Items/categories", c => _s.Data.Categories.Where(x => x.ParentId == c.QInt("categoryId")).Select(x => new WebCategoryReply { WebCategoryID = x.Id, WebCategoryDescription = x.Description }).ToArray());
            Map(app, "GET", "v2/Items/summaries", c =>
            {
                var m = _s.MarketOf(c.C);
                return _s.Data.Items.Where(i => i.Categories.Contains(c.QInt("categoryId")))
                    .Select(i => ToReply(i, m.WarehouseId, m.PriceTypeId, m.CurrencyCode)).Where(i => i != null)
                    .Select(i => new ItemSummaryReply { ItemID = i.ItemID, ItemCode = i.ItemCode, ItemDescription = i.ItemDescription, ImageUrl = i.ImageUrl, Price = i.Price }).ToArray();
            });

            // Orders
            Map(app, "POST", "v2/orders/calculate", c =>
            {
                var r = c.Read<CalculateOrderMobileRequest>();
                var o = NewOrder<OrderRec>(c.C, r);
                var errors = Pricing.Apply(_s, o, r.Details, r.TaxRateOverride, r.ShippingAmountOverride);
                return new CalculateOrderReply
                {
                    Result = errors.Count == 0 ? Success : Failure(errors), SubTotal = o.SubTotal, ShippingTotal = o.ShippingTotal, TaxTotal = o.TaxTotal, Total = o.Total,
                    BusinessVolumeTotal = o.BVTotal, CommissionableVolumeTotal = o.CVTotal,
                    ShipMethods = r.ReturnShipMethods ? _s.Data.ShipMethods.Where(m => m.WarehouseId == o.WarehouseId).Select(m => new ShipMethod
                    {
                        ShipMethodID = m.ShipMethodID, ShipMethodDescription = m.Description, ShipCarrier = new ShipCarrier { ShipCarrierDescription = m.Carrier },
                        Price = r.ShippingAmountOverride ?? Pricing.Shipping(m, o.Lines)
                    }).ToArray() : null
                };
            });
            Map(app, "POST", "v2/orders/create", c =>
            {
                var r = c.Read<CreateOrderMobileRequest>();
                var o = NewOrder<OrderRec>(c.C, r);
                var errors = Pricing.Apply(_s, o, r.Details, r.TaxRateOverride, r.ShippingAmountOverride);
                if (errors.Count > 0)
                    return new CreateOrderReply { Result = Failure(errors) };
                o.OrderID = _s.NextId(); o.OrderDate = DateTime.Now; o.Status = OrderStatusType.Pending;
                o.OrderType = r.OrderType == OrderType.Default ? OrderType.ShoppingCart : r.OrderType;
                c.C.Orders.Add(o);
                return new CreateOrderReply { Result = Success, OrderId = o.OrderID };
            });
            Map(app, "POST", "v2/orders/createauto", c =>
            {
                var r = c.Read<CreateAutoOrderMobileRequest>();
                var a = NewOrder<AutoOrderRec>(c.C, r);
                var errors = Pricing.Apply(_s, a, r.Details, r.TaxRateOverride, r.ShippingAmountOverride);
                if (errors.Count > 0)
                    return new CreateAutoOrderReply { Result = Failure(errors) };
                a.OrderID = _s.NextId(); a.OrderType = OrderType.AutoOrder; a.Description = r.Description;
                a.FrequencyTypeID = FrequencyIds[(int)r.Frequency]; a.StartDate = r.StartDate == default ? DateTime.Today : r.StartDate; a.NextRunDate = a.StartDate;
                a.AutoOrderStatus = AutoOrderStatusType.Active; a.PaymentType = AutoOrderPaymentType.PrimaryCreditCard;
                c.C.AutoOrders.Add(a);
                return new CreateAutoOrderReply { Result = Success, AutoOrderId = a.OrderID };
            });
            Map(app, "PUT", "v2/orders/changeautostatus", c =>
            {
                var r = c.Read<ChangeAutoOrderStatusMobileRequest>();
                var a = c.C.AutoOrders.FirstOrDefault(x => x.OrderID == r.AutoOrderId);
                if (a == null)
                    return Failure(new[] { $"Autoorder {r.AutoOrderId} not found." });
                a.AutoOrderStatus = r.AutoOrderStatus;
                return Success;
            });
            Map(app, "PUT", "v2/orders/changestatus", c =>
            {
                var r = c.Read<ChangeOrderStatusMobileRequest>();
                var o = c.C.Orders.FirstOrDefault(x => x.OrderID == r.OrderId);
                if (o == null)
                    return Failure(new[] { $"Order {r.OrderId} not found." });
                o.Status = r.OrderStatus;
                return Success;
            });
            Map(app, "GET", "v2/Orders", c =>
            {
                var o = c.C.Orders.FirstOrDefault(x => x.OrderID == c.QInt("orderID"));
                return o == null ? NotFound : new OrderReply
                {
                    OrderID = o.OrderID, CustomerID = o.CustomerID, OrderDate = o.OrderDate, OrderStatus = o.Status, OrderType = o.OrderType, CurrencyCode = o.CurrencyCode,
                    ShipMethodID = o.ShipMethodID, TrackingNumber = o.Status == OrderStatusType.Shipped ? $"1Z{o.ShipMethodID:D3}{o.OrderID:D10}" : null,
                    SubTotal = o.SubTotal, ShippingTotal = o.ShippingTotal, TaxTotal = o.TaxTotal, Total = o.Total, BusinessVolumeTotal = o.BVTotal, CommissionableVolumeTotal = o.CVTotal,
                    Details = Details(o), Address1 = o.ShipTo?.Address1, Address2 = o.ShipTo?.Address2, City = o.ShipTo?.City, State = o.ShipTo?.State, Zip = o.ShipTo?.Zip, Country = o.ShipTo?.Country,
                    ShipMethod = Pricing.ShipMethod(_s, o.WarehouseId, o.ShipMethodID) is ShipMethodDef m ? new ShipMethod { ShipMethodID = m.ShipMethodID, ShipMethodDescription = m.Description, ShipCarrier = new ShipCarrier { ShipCarrierDescription = m.Carrier } } : null
                };
            });
            Map(app, "GET", "v2/Orders/summaries", c =>
            {
                var since = QDate(c, "startDate") ?? DateTime.MinValue;
                return Page(c.C.Orders.Where(o => o.OrderDate >= since).OrderByDescending(o => o.OrderDate), c.QInt("page"))
                    .Select(o => new OrderSummaryReply { OrderID = o.OrderID, OrderDate = o.OrderDate, OrderStatus = o.Status, CurrencyCode = o.CurrencyCode, Total = o.Total }).ToArray();
            });

            // Autoorders
            Map(app, "GET", "v2/autoorder/summaries", c => Page(LiveAutoOrders(c.C).OrderBy(a => a.NextRunDate), c.QInt("page")).Select(a => new AutoOrderSummary
            {
                CustomerID = a.CustomerID, AutoOrderID = a.OrderID, AutoOrderDescription = a.Description, FrequencyTypeID = a.FrequencyTypeID,
                FrequencyType = new AutoOrderFrequencyType { AutoOrderFrequencyTypeID = a.FrequencyTypeID, AutoOrderFrequencyTypeDescription = _s.Data.FrequencyNames.GetValueOrDefault(a.FrequencyTypeID) },
                NextRunDate = a.NextRunDate, Total = a.Total, BusinessVolumeTotal = a.BVTotal, CommissionableVolumeTotal = a.CVTotal, DetailCount = a.Lines.Count
            }).ToArray());
            Map(app, "GET", "v2/autoorder/CustomerAutoOrder", c =>
            {
                var a = LiveAutoOrders(c.C).FirstOrDefault(x => x.OrderID == c.QInt("autoOrderId"));
                return a == null ? NotFound : new AutoOrderReply
                {
                    AutoOrderID = a.OrderID, CustomerID = a.CustomerID, AutoOrderDescription = a.Description, AutoOrderStatus = a.AutoOrderStatus, FrequencyTypeID = a.FrequencyTypeID,
                    StartDate = a.StartDate, NextRunDate = a.NextRunDate, CurrencyCode = a.CurrencyCode, ShipMethodID = a.ShipMethodID, Total = a.Total,
                    BusinessVolumeTotal = a.BVTotal, CommissionableVolumeTotal = a.CVTotal, Details = Details(a)
                };
            });

            // Payment
            Map(app, "GET", "payment/pointaccount", c => c.C.PointAccounts.GetValueOrDefault(c.QInt("pointaccountID")));
            Map(app, "POST", "payment/chargeCreditToken", c => Pay(c.C, c.Read<ChargeCreditCardTokenMobileRequest>()));
            Map(app, "POST", "payment/chargeCreditTokenOnFile", c => Pay(c.C, c.Read<ChargeCreditCardTokenOnFileMobileRequest>()));
            Map(app, "POST", "payment/debitBankAccount", c => Pay(c.C, c.Read<DebitBankAccountMobileRequest>()));
            Map(app, "POST", "payment/debitBankAccountOnFile", c => Pay(c.C, c.Read<DebitBankAccountOnFileMobileRequest>()));
            Map(app, "POST", "payment/chargeWalletAccount", c => Pay(c.C, c.Read<ChargeWalletAccountMobileRequest>()));
            Map(app, "POST", "payment/chargeWalletAccountOnFile", c => Pay(c.C, c.Read<ChargeWalletAccountOnFileMobileRequest>()));
            Map(app, "GET", "payment/usepaymentmethods", c => LiveAutoOrders(c.C).Where(a => a.AutoOrderStatus == AutoOrderStatusType.Active)
                .GroupBy(a => a.PaymentType).ToDictionary(g => g.Key, g => g.Select(a => a.OrderID).ToArray()));
            Map(app, "POST", "payment/GenerateCreditCardToken", c =>
            {
                var r = JsonConvert.DeserializeObject<GenerateCreditCardTokenMobileRequest>(Crypto.Decrypt(c.Body, _key));
                var number = new string((r.CreditCardNumber ?? "").Where(ch => ch != ' ' && ch != '-').ToArray());
                if (!Crypto.IsCardNumber(number) || r.ExpirationMonth is < 1 or > 12 || r.ExpirationYear is < 1 or > 9998 || new DateTime(r.ExpirationYear, r.ExpirationMonth, 1).AddMonths(1) <= DateTime.Today)
                    return Results.BadRequest("The card number or expiry date is not valid.");
                var token = Crypto.CardToken(_key, number, r.ExpirationMonth, r.ExpirationYear);
                _s.CardTokens[token] = number[^4..];
                return token;
            });
            Map(app, "POST", "ProcessTransaction", c => ProcessTransaction(c.C, Crypto.ReadTransaction(Crypto.Decrypt(c.Body, _key))));

            // Commissions
            Map(app, "GET", "v2/commissions/volumes", c =>
            {
                var who = c.Has("customerId") && c.QIntOrNull("customerId") is int id ? _s.Customer(id) : c.C;
                var period = PeriodOf(c.QInt("periodType"), c.QIntOrNull("periodId"));
                if (who == null || period == null)
                    return NotFound;
                return new GetVolumesReply { Volumes = _s.Volumes(who, period).Select(v => new VolumeReply { VolumeId = v.Key, Description = _s.Data.VolumeNames[v.Key], Value = v.Value }).ToArray() };
            });
            Map(app, "GET", "v2/commissions/rankQualification", RankQualifications);
            Map(app, "GET", "v2/commissions/realtime", c => new GetRealTimeComissionsReply { Commissions = RealTime(c.C).ToArray() });
            Map(app, "GET", "v2/commissions/realtimeDetail", c =>
            {
                var period = PeriodOf(c.QInt("periodType"), c.QInt("periodId"));
                var rule = _s.Data.RealTimeRules.FirstOrDefault(r => (int)r[0] == c.QInt("periodType") && (int)r[1] == c.QInt("bonusId"));
                if (period == null || rule == null)
                    return new GetRealTimeCommissionDetailReply { CommissionDetails = Array.Empty<CommissionDetailReply>() };
                return new GetRealTimeCommissionDetailReply { CommissionDetails = Sources(c.C, period, rule[2]).ToArray() };
            });
            Map(app, "GET", "v2/commissions/subscriptions", c => c.C.CustomerSubscriptions
                .Where(s => (SubscriptionStatus)s[3] == SubscriptionStatus.Active && DateTime.Today.AddDays(s[2]) >= DateTime.Now)
                .Select(s => new CustomerSubscriptionReply { SubscriptionId = s[0], SubscriptionDescription = _s.Data.Subscriptions.GetValueOrDefault(s[0]) }).ToArray());
            Map(app, "GET", "v2/commissions/HistoricalCommissions", c => Page(c.C.Commissions.OrderByDescending(r => r.RunId), c.QInt("page")).Select(r => new HistoricalCommissionReply
            {
                CommissionRunID = r.RunId, CustomerID = c.C.CustomerID, CurrencyCode = _s.MarketOf(c.C).CurrencyCode, Total = r.Bonuses.Sum(b => b[1]),
                Period = _s.Periods.FirstOrDefault(p => p.PeriodTypeID == r.PeriodTypeID && p.PeriodID == _s.CurrentPeriod(r.PeriodTypeID).PeriodID - r.Back),
                Bonuses = r.Bonuses.Select(b => new CommissionBonus { BonusID = (int)b[0], BonusDescription = _s.Data.Bonuses[(int)b[0]], Amount = b[1] }).ToArray()
            }).ToArray());
            Map(app, "GET", "commissions/CurrentEarnings", c => RealTime(c.C).ToDictionary(r => _s.Data.PeriodTypes.First(t => t.PeriodTypeID == r.PeriodType).Description, r => r.CommissionTotal));
            Map(app, "GET", "v2/commissions/historicalcommissionbonus", c => c.C.Commissions.Where(r => r.RunId == c.QInt("commissionRunId"))
                .SelectMany(r => r.Bonuses.Select(b => new HistoricalCommissionsBonusReply { CustomerId = c.C.CustomerID, CommissionRunId = r.RunId, BonusId = (int)b[0], BonusDescription = _s.Data.Bonuses[(int)b[0]], Amount = b[1] })).ToArray());

            // Events
            Map(app, "GET", "events/Calendar", c => _s.Data.Calendars.Where(x => x.CustomerID == null || x.CustomerID == c.C.CustomerID).ToList());
            Map(app, "GET", "events", c =>
            {
                var mine = _s.Events.Where(e => e.CustomerId == c.C.CustomerID || e.IsCorporate == true);
                if (c.Has("calendarItemId"))
                    return (object)Done(mine.FirstOrDefault(e => e.CalendarItemId == c.QInt("calendarItemId"))) ?? NotFound;
                DateTime from = QDate(c, "startDate") ?? DateTime.MinValue, to = QDate(c, "endDate") ?? DateTime.MaxValue;
                // A repeating event started before the range may still fall in it; the app repeats it.
                return mine.Where(e => e.StartDate <= to && (e.EndDate >= from || e.CalendarItemRepeatTypeId > 1))
                    .Where(e => c.QInt("calendarId") == 0 || e.CalendarId == c.QInt("calendarId")).OrderBy(e => e.StartDate).Select(Done).ToList();
            });
            Map(app, "POST", "events", c =>
            {
                var e = new CalendarItemReply { CalendarItemId = _s.NextId(), CustomerId = c.C.CustomerID, CalendarItemStatusId = 1, CalendarItemRepeatTypeId = 1, CalendarPrivacyTypeId = 2 };
                Apply(e, c.Read<CalendarEventMobileRequest>());
                e.CalendarId ??= OwnCalendars(c.C).FirstOrDefault();
                _s.Events.Add(e);
                return Done(e);
            });
            Map(app, "POST", "events/calendar", c =>
            {
                if (!OwnCalendars(c.C).Any())
                    _s.Data.Calendars.Add(new CalendarReply { CalendarID = _s.NextId(), CustomerID = c.C.CustomerID, CalendarStatusID = 1, Description = c.C.FirstName + "'s Calendar" });
                return OwnCalendars(c.C).ToArray();
            });
            Map(app, "POST", "events/update", c =>
            {
                var r = c.Read<CalendarEventMobileRequest>();
                var e = _s.Events.FirstOrDefault(x => x.CalendarItemId == r.CalendarItemId && x.CustomerId == c.C.CustomerID);
                if (e == null)
                    return NotFound;
                Apply(e, r);
                return Done(e);
            });
            Map(app, "POST", "events/delete", c =>
            {
                var id = c.Read<CalendarEventMobileRequest>().CalendarItemId;
                return _s.Events.RemoveAll(x => x.CalendarItemId == id && x.CustomerId == c.C.CustomerID) > 0;
            });

            // Images
            Map(app, "POST", "image/customerAvatar", c =>
            {
                var bytes = c.Read<byte[]>();
                if (bytes == null || bytes.Length == 0)
                    return false;
                c.C.Avatar = bytes;
                return true;
            });
            Map(app, "GET", "image/Banners", c => _s.Data.Banners.Where(b => string.Equals(b.CountryCode, c.Q("countrycode"), StringComparison.OrdinalIgnoreCase) && b.LanguageId == c.QInt("languageID"))
                .Select(b => new Banner { ImageSource = b.ImageSource, Description = b.Description, DestinationUrl = b.DestinationUrl }).ToArray());

            // Leads
            Map(app, "GET", "leads", c =>
            {
                var mine = _s.Leads.Where(l => l.CustomerID == c.C.CustomerID);
                if (!c.Has("leadId"))
                    return mine.OrderBy(l => l.LastName).ThenBy(l => l.FirstName).ToArray();
                return Guid.TryParse(c.Q("leadId"), out var id) ? mine.FirstOrDefault(l => l.LeadID == id) as object ?? NotFound : NotFound;
            });
            Map(app, "POST", "leads", c =>
            {
                var lead = c.Read<Lead>();
                lead.LeadID = lead.LeadID == Guid.Empty || _s.Leads.Any(l => l.LeadID == lead.LeadID) ? Guid.NewGuid() : lead.LeadID;
                lead.CustomerID = c.C.CustomerID;
                lead.CreatedDate = lead.LastModifiedDate = DateTime.Now;
                _s.Leads.Add(lead);
                return lead;
            });
            Map(app, "POST", "leads/update", c =>
            {
                var lead = c.Read<Lead>();
                var old = _s.Leads.FirstOrDefault(l => l.LeadID == lead.LeadID && l.CustomerID == c.C.CustomerID);
                if (old == null)
                    return NotFound;
                lead.CustomerID = old.CustomerID; lead.CreatedDate = old.CreatedDate; lead.LastModifiedDate = DateTime.Now;
                _s.Leads[_s.Leads.IndexOf(old)] = lead;
                return lead;
            });
            Map(app, "POST", "leads/delete", c =>
            {
                var id = c.Read<Lead>().LeadID;
                return _s.Leads.RemoveAll(l => l.LeadID == id && l.CustomerID == c.C.CustomerID) > 0;
            });

            // Periods
            Map(app, "GET", "Period", c =>
            {
                if (c.Has("periodTypeId"))
                    return _s.CurrentPeriod(c.QInt("periodTypeId")) as object ?? NotFound;
                int[] ids = c.QInts("periodIds"), types = c.QInts("periodTypeIds");
                return _s.Periods.Where(p => (ids.Length == 0 || ids.Contains(p.PeriodID)) && (types.Length == 0 || types.Contains(p.PeriodTypeID))).ToArray();
            });

            // Push notifications
            Map(app, "GET", "PushNotifications/Register", c => new PushNotificationReply { CustomerID = c.C.CustomerID, CompanyID = _s.Data.CompanyId });

            // Ranks
            Map(app, "GET", "rank", c =>
            {
                var ranks = _s.Data.Ranks.Select(r => new Rank { RankID = r.RankID, RankDescription = r.RankDescription });
                return c.Has("rankId") ? ranks.FirstOrDefault(r => r.RankID == c.QInt("rankId")) as object ?? NotFound : ranks.ToArray();
            });
            Map(app, "GET", "rank/downlinescores", c =>
            {
                var top = _s.Customer(c.QInt("customerId"));
                var period = PeriodOf(c.QInt("periodTypeId"), c.QIntOrNull("periodId"));
                if (top == null || period == null)
                    return Array.Empty<CustomerRankScoreReply>();
                return Downline(top).Select(d => (d, next: _s.Data.Ranks.FirstOrDefault(r => r.RankID > d.RankID) ?? _s.Data.Ranks.Last()))
                    .Select(x => new CustomerRankScoreReply { CustomerId = x.d.CustomerID, CustomerName = x.d.FullName, PaidRankId = x.d.RankID, RankDescription = RankName(x.d.RankID), Score = _s.RankScore(x.next, _s.Volumes(x.d, period)) })
                    .OrderByDescending(x => x.Score).Take(c.QInt("rowCount") > 0 ? c.QInt("rowCount") : int.MaxValue).ToArray();
            });
            Map(app, "GET", "rank/customerprogress", c =>
            {
                var who = _s.Customer(c.QInt("customerId"));
                var period = PeriodOf(c.QInt("periodTypeId"), c.QIntOrNull("periodId"));
                if (who == null || period == null)
                    return Array.Empty<CustomerRankProgressReply>();
                var volumes = _s.Volumes(who, period);
                return _s.Data.Ranks.Select(r => new CustomerRankProgressReply { CustomerId = who.CustomerID, PaidRankId = r.RankID, RankDescription = r.RankDescription, Score = _s.RankScore(r, volumes), Badge = $"rank-{r.RankID}" }).ToArray();
            });

            // Regions and reports
            Map(app, "GET", "regions", c => (_s.Data.Regions.GetValueOrDefault((c.Q("countryCode") ?? "").ToUpperInvariant()) ?? new Dictionary<string, string>())
                .OrderBy(r => r.Value).Select(r => new RegionsReply { RegionCode = r.Key, RegionDescription = r.Value }).ToArray());
            Map(app, "GET", "regions/countries", c => _s.Data.Countries.OrderBy(x => x.SortOrder).ToArray());
            Map(app, "GET", "reporting", c => _s.Data.Reports.Where(r => r.ReportTypeId == c.QInt("reportTypeId")).Select(r => new ReportDefinitionReply { ReportId = r.ReportId, Title = r.Title, Url = r.Url }).ToArray());
        }

        object Login(Call c)
        {
            var r = c.Read<LoginMobileRequest>();
            string user, password;
            try
            {
                user = Encoding.UTF8.GetString(Convert.FromBase64String(r?.UserName ?? ""));
                password = Encoding.UTF8.GetString(Convert.FromBase64String(r?.Password ?? ""));
            }
            catch (FormatException)
            {
                return Results.BadRequest("UserName and Password must be base64.");
            }
            var customer = int.TryParse(user.Trim(), out var id) ? _s.Customer(id) : null;
            if (customer == null || customer.Password != password)
                return Results.Unauthorized();
            var now = DateTime.UtcNow;
            var session = new Session { Token = Crypto.NewToken(), CustomerID = customer.CustomerID, Ultimate = now + Store.UltimateLifetime, Sliding = now + Store.SlidingLifetime };
            _s.Sessions[session.Token] = session;
            return new LoginReply { Token = session.Token, UltimateExpiration = session.Ultimate, SlidingExpiration = session.Sliding };
        }

        CustomerReply ToReply(CustomerRec c)
        {
            var m = _s.MarketOf(c);
            Address main = c.MainAddress ?? new(), mail = c.MailAddress ?? new(), other = c.OtherAddress ?? new();
            return new CustomerReply
            {
                CustomerID = c.CustomerID, FirstName = c.FirstName, LastName = c.LastName, Company = c.Company, Email = c.Email, Phone = c.Phone, Phone2 = c.Phone2, MobilePhone = c.MobilePhone,
                LoginName = c.CustomerID.ToString(), WebAlias = c.WebAlias, DefaultWarehouseID = m.WarehouseId, LanguageID = c.LanguageID, CurrencyCode = m.CurrencyCode,
                CreatedDate = DateTime.Today.AddDays(c.Day), IsOptedIn = true,
                MainAddress1 = main.Address1, MainAddress2 = main.Address2, MainCity = main.City, MainState = main.State, MainZip = main.Zip, MainCountry = main.Country,
                MailAddress1 = mail.Address1, MailAddress2 = mail.Address2, MailCity = mail.City, MailState = mail.State, MailZip = mail.Zip, MailCountry = mail.Country,
                OtherAddress1 = other.Address1, OtherAddress2 = other.Address2, OtherCity = other.City, OtherState = other.State, OtherZip = other.Zip, OtherCountry = other.Country,
                CustomerTypeID = c.CustomerTypeID, CustomerStatusID = c.CustomerStatusID, EnrollerID = c.EnrollerID, SponsorID = c.SponsorID, RankID = c.RankID
            };
        }

        /// <summary>Fields left null are kept; an address is replaced when any of its fields is sent.</summary>
        static bool UpdateCustomer(CustomerRec c, UpdateCustomerMobileRequest r)
        {
            c.FirstName = r.FirstName ?? c.FirstName; c.LastName = r.LastName ?? c.LastName; c.Email = r.Email ?? c.Email; c.Phone = r.Phone ?? c.Phone; c.Company = r.Company ?? c.Company;
            static Address Merge(Address old, string a1, string a2, string city, string state, string zip, string country) =>
                new[] { a1, a2, city, state, zip, country }.All(v => v == null) ? old : new Address { Address1 = a1, Address2 = a2, City = city, State = state, Zip = zip, Country = country };
            c.MainAddress = Merge(c.MainAddress, r.MainAddress1, r.MainAddress2, r.MainCity, r.MainState, r.MainZip, r.MainCountry);
            c.MailAddress = Merge(c.MailAddress, r.MailAddress1, r.MailAddress2, r.MailCity, r.MailState, r.MailZip, r.MailCountry);
            c.OtherAddress = Merge(c.OtherAddress, r.OtherAddress1, r.OtherAddress2, r.OtherCity, r.OtherState, r.OtherZip, r.OtherCountry);
            return true;
        }

        GetCustomerBillingReply Billing(CustomerRec c)
        {
            CreditCardAccountReply Card(AccountCreditCardType type) => c.CreditCards.Where(x => x.Type == type).Select(x => new CreditCardAccountReply
            {
                CreditCardNumberDisplay = x.Display, ExpirationMonth = x.ExpirationMonth, ExpirationYear = x.ExpirationYear, BillingName = x.BillingName, BillingAddress = x.BillingAddress,
                BillingAddress2 = x.BillingAddress2, BillingCity = x.BillingCity, BillingState = x.BillingState, BillingZip = x.BillingZip, BillingCountry = x.BillingCountry
            }).FirstOrDefault();
            WalletAccountReply Wallet(int type) => c.Wallets.Where(w => w.Type == type).Select(w => new WalletAccountReply { WalletType = w.WalletType, WalletAccountDisplay = Mask(w.WalletAccount) }).FirstOrDefault();
            var b = c.Bank;
            return new GetCustomerBillingReply
            {
                PrimaryCreditCard = Card(AccountCreditCardType.Primary), SecondaryCreditCard = Card(AccountCreditCardType.Secondary),
                BankAccount = b == null ? null : new BankAccountReply
                {
                    BankAccountType = b.BankAccountType, NameOnAccount = b.NameOnAccount, BankName = b.BankName, BankAccountNumberDisplay = Mask(b.BankAccountNumber), BankRoutingNumber = b.BankRoutingNumber,
                    BillingAddress = b.BillingAddress, BillingAddress2 = b.BillingAddress2, BillingCity = b.BillingCity, BillingState = b.BillingState, BillingZip = b.BillingZip, BillingCountry = b.BillingCountry
                },
                PrimaryWalletAccount = Wallet((int)AccountWalletType.Primary), SecondaryWalletAccount = Wallet((int)AccountWalletType.Secondary)
            };
        }

        /// <summary>Stores a card token this server issued (or one already on file) as the customer's primary or secondary card.</summary>
        bool SetCard(CustomerRec c, SetAccountCreditCardTokenMobileRequest r)
        {
            var token = r.CreditCardToken ?? "";
            var last4 = _s.CardTokens.GetValueOrDefault(token) ?? c.CreditCards.FirstOrDefault(x => x.Token == token)?.Display?[^4..];
            if (last4 == null)
                return false;
            c.CreditCards.RemoveAll(x => x.Type == r.CreditCardAccountType);
            c.CreditCards.Add(new CardDef
            {
                Type = r.CreditCardAccountType, Token = token, Display = "Card ending " + last4, ExpirationMonth = r.ExpirationMonth, ExpirationYear = r.ExpirationYear,
                BillingName = r.BillingName, BillingAddress = r.BillingAddress, BillingAddress2 = r.BillingAddress2, BillingCity = r.BillingCity, BillingState = r.BillingState, BillingZip = r.BillingZip, BillingCountry = r.BillingCountry
            });
            return true;
        }

        IEnumerable<NewsDef> VisibleNews() => _s.Data.News.Where(n => n.WebSettings == NewsWebSettings.AccessAvailable && n.CompanySettings != NewsCompanySettings.AccessNotAvailable);

        ItemReply ToReply(ItemDef item, int warehouseId, int priceTypeId, string currencyCode)
        {
            var price = item?.PriceFor(warehouseId, priceTypeId, currencyCode);
            return price == null ? null : new ItemReply
            {
                ItemID = item.ItemID, ItemCode = item.ItemCode, ItemDescription = item.Description, ShortDetail = item.ShortDetail, LongDetail = item.LongDetail, ImageUrl = item.ImageUrl,
                Price = price.Value.Price, BusinessVolume = price.Value.BV, CommissionableVolume = price.Value.CV
            };
        }

        /// <summary>An order for the customer from the request's market settings and ship-to address.</summary>
        T NewOrder<T>(CustomerRec c, CalculateOrderMobileRequest r) where T : OrderRec, new()
        {
            var market = _s.MarketOf(c);
            var o = new T
            {
                CustomerID = c.CustomerID, WarehouseId = r.WarehouseId != 0 ? r.WarehouseId : market.WarehouseId, CurrencyCode = r.CurrencyCode ?? market.CurrencyCode,
                PriceTypeId = r.PriceTypeId != 0 ? r.PriceTypeId : Store.PriceTypeOf(c), ShipMethodID = r.ShipMethodId,
                ShipTo = new Address { Address1 = r.Address1, Address2 = (r as CreateOrderMobileRequest)?.Address2, City = r.City, State = r.State, Zip = r.Zip, Country = r.Country }
            };
            return o;
        }

        static OrderDetailReply[] Details(OrderRec o) =>
            o.Lines.Select(l => new OrderDetailReply { ItemCode = l.ItemCode, ItemDescription = l.Description, Quantity = l.Quantity, PriceEach = l.PriceEach, PriceTotal = l.PriceEach * l.Quantity }).ToArray();

        static IEnumerable<AutoOrderRec> LiveAutoOrders(CustomerRec c) => c.AutoOrders.Where(a => a.AutoOrderStatus != AutoOrderStatusType.Deleted);

        /// <summary>The API's frequency ids, indexed by ObbeTo.RequestModels.FrequencyType.</summary>
        static readonly int[] FrequencyIds = { 1, 2, 3, 7, 4, 5, 6, 8, 9, 10, 11 };

        /// <summary>
        /// Works out which order a charge or debit pays, how much and from what; the error is set
        /// when it can't be paid. Shared by the six payment calls and ProcessTransaction.
        /// </summary>
        (OrderRec Order, decimal Amount, string Source, string Error) Resolve(CustomerRec c, ApiRequest request)
        {
            var (orderId, max, source) = request switch
            {
                ChargeCreditCardTokenMobileRequest r => (r.OrderId, r.MaxAmount, _s.CardTokens.TryGetValue(r.CreditCardToken ?? "", out var last4) ? "Card ending " + last4 : null),
                ChargeCreditCardTokenOnFileMobileRequest r => (r.OrderId, r.MaxAmount, c.CreditCards.FirstOrDefault(x => x.Type == r.CreditCardAccountType)?.Display),
                DebitBankAccountMobileRequest r => (r.OrderId, r.MaxAmount, string.IsNullOrEmpty(r.BankAccountNumber) || string.IsNullOrEmpty(r.BankRoutingNumber) ? null : "Bank " + Mask(r.BankAccountNumber)),
                DebitBankAccountOnFileMobileRequest r => (r.OrderId, r.MaxAmount, c.Bank == null ? null : "Bank " + Mask(c.Bank.BankAccountNumber)),
                ChargeWalletAccountMobileRequest r => (r.OrderId, r.MaxAmount, string.IsNullOrEmpty(r.WalletAccountNumber) ? null : "Wallet " + Mask(r.WalletAccountNumber)),
                ChargeWalletAccountOnFileMobileRequest r => (r.OrderId, r.MaxAmount, c.Wallets.OrderBy(w => w.Type).Select(w => "Wallet " + Mask(w.WalletAccount)).FirstOrDefault()),
                _ => (0, (decimal?)null, null)
            };
            var order = c.Orders.FirstOrDefault(o => o.OrderID == orderId);
            var error = order == null ? $"Order {orderId} not found."
                : source == null ? $"No payment account for order {orderId}."
                : order.Balance <= 0 || order.Status == OrderStatusType.Canceled ? $"Order {orderId} has nothing to pay."
                : max <= 0 ? "The amount must be above zero." : null;
            return (order, error == null ? Math.Min(max ?? order.Balance, order.Balance) : 0, source, error);
        }

        static Type ReplyType(ApiRequest r) => r switch
        {
            ChargeCreditCardTokenMobileRequest or ChargeCreditCardTokenOnFileMobileRequest => typeof(ChargeCreditCardReply),
            DebitBankAccountMobileRequest or DebitBankAccountOnFileMobileRequest => typeof(DebitBankAccountReply),
            _ => typeof(ChargeWalletAccountReply)
        };

        /// <summary>Records the payment on its order, and a fully paid order is accepted; or replies the failure.</summary>
        ApiResponse Pay(CustomerRec c, ApiRequest request)
        {
            var p = Resolve(c, request);
            if (p.Error != null)
            {
                var failed = (ApiResponse)Activator.CreateInstance(ReplyType(request));
                failed.Result.Errors = new[] { p.Error };
                return failed;
            }
            var payment = new PaymentRec { PaymentId = _s.NextId(), Kind = p.Source, Amount = p.Amount };
            payment.AuthorizationCode = "A" + payment.PaymentId.ToString("D7");
            p.Order.Payments.Add(payment);
            if (p.Order.Balance == 0)
                p.Order.Status = OrderStatusType.Accepted;
            return (ApiResponse)JObject.FromObject(new { payment.Amount, payment.AuthorizationCode, payment.PaymentId, Result = Success }).ToObject(ReplyType(request));
        }

        /// <summary>
        /// All the charges and debits are checked first, each after what the ones before it would
        /// pay; only when each can be paid are they applied, in order.
        /// </summary>
        object ProcessTransaction(CustomerRec c, TransactionalMobileRequest request)
        {
            var requests = request?.TransactionRequests ?? new List<ApiRequest>();
            var errors = new List<string>();
            var held = new List<(OrderRec Order, PaymentRec Hold)>();
            foreach (var p in requests.Select(r => Resolve(c, r)))
                if (p.Error != null)
                    errors.Add(p.Error);
                else
                {
                    held.Add((p.Order, new PaymentRec { Amount = p.Amount }));
                    p.Order.Payments.Add(held[^1].Hold);
                }
            held.ForEach(h => h.Order.Payments.Remove(h.Hold));
            var reply = new ProcessTransactionReply();
            if (errors.Count > 0 || requests.Count == 0)
                reply.Result = Failure(requests.Count == 0 ? new[] { "The transaction is empty." } : errors);
            else
            {
                reply.TransactionResponses = requests.Select(r => Pay(c, r)).ToArray();
                reply.Result = Success;
            }
            return new JsonReply { content = JsonConvert.SerializeObject(reply, TypedReplies) };
        }

        Period PeriodOf(int periodTypeId, int? periodId) =>
            _s.Periods.FirstOrDefault(p => p.PeriodTypeID == periodTypeId && (periodId == null || p.PeriodID == periodId));

        string RankName(int rankId) => _s.Data.Ranks.FirstOrDefault(r => r.RankID == rankId)?.RankDescription;

        IEnumerable<CustomerRec> Downline(CustomerRec c) => _s.Enrollees(c).SelectMany(e => new[] { e }.Concat(Downline(e)));

        object RankQualifications(Call c)
        {
            var who = _s.Customer(c.QInt("customerId"));
            var rank = _s.Data.Ranks.FirstOrDefault(r => r.RankID == c.QInt("rankId"));
            var period = PeriodOf(c.QInt("periodType"), c.QIntOrNull("periodId"));
            if (who == null || rank == null || period == null)
                return NotFound;
            var volumes = _s.Volumes(who, period);
            var lines = rank.Requirements.Select(r => new QualificationReply
            {
                QualificationDescription = _s.Data.VolumeNames[r.Key], Required = r.Value.ToString(CultureInfo.InvariantCulture), Actual = volumes[r.Key].ToString(CultureInfo.InvariantCulture),
                Qualifies = volumes[r.Key] >= r.Value, Completed = r.Value == 0 ? 1 : Math.Min(1, volumes[r.Key] / r.Value), Weight = 1m / rank.Requirements.Count
            }).ToArray();
            foreach (var l in lines)
                l.Score = Math.Round(100 * l.Completed * l.Weight, 2);
            var back = _s.Data.Ranks.LastOrDefault(r => r.RankID < rank.RankID);
            var next = _s.Data.Ranks.FirstOrDefault(r => r.RankID > rank.RankID);
            return new GetRankQualificationsReply
            {
                CustomerId = who.CustomerID, RankId = rank.RankID, RankDescription = rank.RankDescription, Qualifies = lines.All(l => l.Qualifies), Score = _s.RankScore(rank, volumes),
                BackRankId = back?.RankID, BackRankDescription = back?.RankDescription, NextRankId = next?.RankID, NextRankDescription = next?.RankDescription,
                PayeeQualificationLegs = new[] { lines }
            };
        }

        /// <summary>The real-time commissions of the current periods: each rule pays its share of every enrollee's CV.</summary>
        IEnumerable<CommissionReply> RealTime(CustomerRec c) =>
            _s.Data.RealTimeRules.GroupBy(r => (int)r[0]).Select(g =>
            {
                var period = _s.CurrentPeriod(g.Key);
                var bonuses = g.Select(r => new CommissionBonusReply { BonusId = (int)r[1], Description = _s.Data.Bonuses[(int)r[1]], Amount = Sources(c, period, r[2]).Sum(s => s.CommissionAmount) }).ToArray();
                return new CommissionReply
                {
                    CustomerId = c.CustomerID, PeriodType = g.Key, PeriodId = period.PeriodID, PeriodDescription = period.PeriodDescription, CurrencyCode = _s.MarketOf(c).CurrencyCode,
                    CommissionTotal = bonuses.Sum(b => b.Amount), Bonuses = bonuses
                };
            });

        IEnumerable<CommissionDetailReply> Sources(CustomerRec c, Period period, decimal share) =>
            _s.Enrollees(c).Select(e => (e, cv: _s.PersonalVolume(e, period))).Where(x => x.cv > 0).Select(x => new CommissionDetailReply
            {
                FromCustomerId = x.e.CustomerID, FromCustomerName = x.e.FullName, Level = 1, SourceAmount = x.cv, Percentage = share * 100, CommissionAmount = Math.Round(x.cv * share, 2)
            });

        IEnumerable<int> OwnCalendars(CustomerRec c) => _s.Data.Calendars.Where(x => x.CustomerID == c.CustomerID).Select(x => x.CalendarID);

        CalendarItemReply Done(CalendarItemReply e)
        {
            if (e == null)
                return null;
            e.Result = Success;
            e.Calendar = _s.Data.Calendars.FirstOrDefault(x => x.CalendarID == e.CalendarId);
            var repeat = e.CalendarItemRepeatTypeId ?? 1;
            e.CalendarItemRepeatType = new CalendarItemRepeatType { CalendarItemRepeatTypeId = repeat, CalendarItemRepeatTypeDescription = _s.Data.RepeatTypes.GetValueOrDefault(repeat) };
            return e;
        }

        /// <summary>Copies the fields the request sets; null ones keep their value.</summary>
        static void Apply(CalendarItemReply e, CalendarEventMobileRequest r)
        {
            e.CalendarId = r.CalendarId ?? e.CalendarId; e.Title = r.Title ?? e.Title; e.Description = r.Description ?? e.Description;
            e.CalendarItemTypeId = r.CalendarItemTypeId ?? e.CalendarItemTypeId; e.StartDate = r.StartDate ?? e.StartDate; e.EndDate = r.EndDate ?? e.EndDate;
            e.CalendarItemStatusId = r.CalendarItemStatusId ?? e.CalendarItemStatusId; e.CalendarItemRepeatTypeId = r.CalendarItemRepeatTypeId ?? e.CalendarItemRepeatTypeId;
            e.Location = r.Location ?? e.Location; e.AllDay = r.AllDay ?? e.AllDay; e.CalendarPrivacyTypeId = r.CalendarPrivacyTypeId ?? e.CalendarPrivacyTypeId;
            e.IsCorporate = r.IsCorporate ?? e.IsCorporate; e.TimeZoneOffset = r.TimeZoneOffset ?? e.TimeZoneOffset; e.TimeZoneId = r.TimeZoneId ?? e.TimeZoneId;
        }
    }
}
