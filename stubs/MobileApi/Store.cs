// Replacement API server (stubs/MobileApi): the in-memory data, read from seed.json at start,
// and the sign-in sessions. Every request works on it under one lock (see Program.Map).
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ObbeTo.ResponseModels;
using ObbeTo.Shared;

namespace MobileApi
{
    public class Address
    {
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
        public string Country { get; set; }
    }

    public class Market { public string Country; public int WarehouseId; public string CurrencyCode; public int PriceTypeId; }
    public class ShipMethodDef { public int ShipMethodID; public string Description; public string Carrier; public int WarehouseId; public decimal Base; public decimal PerUnit; }
    public class CategoryDef { public int Id; public string Description; public int ParentId; }
    public class RankDef { public int RankID; public string RankDescription; public Dictionary<int, decimal> Requirements; }
    public class PeriodTypeDef { public int PeriodTypeID; public string Description; public int CurrentPeriodId; public int Count; }
    public class ReportDef { public int ReportId; public int ReportTypeId; public string Title; public string Description; public string Url; }
    public class BannerDef : Banner { public string CountryCode { get; set; } public int LanguageId { get; set; } }
    public class NewsDef { public int NewsId; public int Day; public string Description; public string Content; public NewsWebSettings WebSettings; public NewsCompanySettings CompanySettings; public int[] Departments; }

    public class ItemDef
    {
        public int ItemID; public string ItemCode; public string Description; public string ShortDetail; public string LongDetail; public string ImageUrl;
        public int[] Categories;
        /// <summary>[warehouse, priceType, currency, price, BV, CV]</summary>
        public JArray[] Prices;

        public (decimal Price, decimal BV, decimal CV)? PriceFor(int warehouseId, int priceTypeId, string currencyCode)
        {
            var p = Prices.FirstOrDefault(x => (int)x[0] == warehouseId && (int)x[1] == priceTypeId && string.Equals((string)x[2], currencyCode, StringComparison.OrdinalIgnoreCase));
            return p == null ? null : ((decimal)p[3], (decimal)p[4], (decimal)p[5]);
        }
    }

    public class CardDef
    {
        public AccountCreditCardType Type; public string Token; public string Display; public int ExpirationMonth; public int ExpirationYear;
        public string BillingName, BillingAddress, BillingAddress2, BillingCity, BillingState, BillingZip, BillingCountry;
    }

    public class BankDef
    {
        public BankAccountType BankAccountType; public DepositAccountType DepositAccountType;
        public string NameOnAccount, BankName, BankAccountNumber, BankRoutingNumber;
        public string BillingAddress, BillingAddress2, BillingCity, BillingState, BillingZip, BillingCountry;
    }

    public class WalletDef { public int Type; public int WalletType; public string WalletAccount; }
    public class CommissionRunDef { public int RunId; public int PeriodTypeID; public int Back; public decimal[][] Bonuses; }
    public class PaymentRec { public int PaymentId; public string Kind; public decimal Amount; public string AuthorizationCode; }

    /// <summary>One order line, priced when the order is calculated or stored.</summary>
    public class LineRec { public string ItemCode; public string Description; public decimal Quantity; public decimal PriceEach; public decimal TaxableEach; public decimal BVEach; public decimal CVEach; }

    public class OrderRec
    {
        public int OrderID; public int CustomerID; public DateTime OrderDate; public OrderStatusType Status; public OrderType OrderType;
        public int WarehouseId; public int PriceTypeId; public string CurrencyCode; public int ShipMethodID;
        public Address ShipTo; public List<LineRec> Lines = new();
        public decimal SubTotal, ShippingTotal, TaxTotal, Total, BVTotal, CVTotal;
        public List<PaymentRec> Payments = new();
        public decimal Balance => Total - Payments.Sum(p => p.Amount);
        /// <summary>Seed only: [itemCode, quantity] pairs and the order date in days from today.</summary>
        [JsonProperty] JArray[] Items = null; [JsonProperty] int Day = 0;
        public IEnumerable<(string Code, decimal Qty)> SeedItems() => Items.Select(i => ((string)i[0], (decimal)i[1]));
        public int SeedDay => Day;
    }

    public class AutoOrderRec : OrderRec
    {
        public string Description; public int FrequencyTypeID; public DateTime StartDate; public DateTime? NextRunDate;
        public AutoOrderStatusType AutoOrderStatus; public AutoOrderPaymentType PaymentType;
        [JsonProperty] int NextRunDay = 0; [JsonProperty("AutoOrderID")] int SeedId { set => OrderID = value; }
        public int SeedNextRunDay => NextRunDay;
    }

    public class CustomerRec
    {
        public int CustomerID; public string Password; public string FirstName, LastName, Company, Email, Phone, Phone2, MobilePhone;
        public int CustomerTypeID, CustomerStatusID, RankID, LanguageID; public int? EnrollerID, SponsorID; public int BinaryParentID;
        public string WebAlias; public int Day; public byte[] Avatar;
        public Address MainAddress, MailAddress, OtherAddress;
        public List<CardDef> CreditCards = new(); public BankDef Bank; public List<WalletDef> Wallets = new(); public BankDef DirectDeposit;
        public Dictionary<int, decimal> PointAccounts = new();
        /// <summary>[subscriptionId, start day, expiry day, SubscriptionStatus]</summary>
        public int[][] CustomerSubscriptions = Array.Empty<int[]>();
        public List<OrderRec> Orders = new(); public List<AutoOrderRec> AutoOrders = new();
        public CommissionRunDef[] Commissions = Array.Empty<CommissionRunDef>();
        public JObject[] Leads = Array.Empty<JObject>(); public JObject[] Events = Array.Empty<JObject>();
        /// <summary>[day, text, field1, field2]</summary>
        public JArray[] Wall = Array.Empty<JArray>();
        public string FullName => FirstName + " " + LastName;
    }

    public class Seed
    {
        public int PageSize; public int CompanyId;
        public List<Market> Markets; public List<CountryReply> Countries; public Dictionary<string, Dictionary<string, string>> Regions;
        public Dictionary<string, decimal> TaxRates; public List<ShipMethodDef> ShipMethods; public List<CategoryDef> Categories; public List<ItemDef> Items;
        public List<RankDef> Ranks; public Dictionary<int, string> VolumeNames; public List<PeriodTypeDef> PeriodTypes; public Dictionary<int, string> Bonuses;
        /// <summary>[periodType, bonusId, share of the enrollees' CV in the current period]</summary>
        public decimal[][] RealTimeRules;
        public Dictionary<int, string> FrequencyNames, RepeatTypes, Subscriptions;
        public List<ReportDef> Reports; public List<BannerDef> Banners; public List<NewsDef> News; public List<GetRandomMessageReply> Messages;
        public List<CalendarReply> Calendars; public List<CustomerRec> Customers;
    }

    public class Session { public string Token; public int CustomerID; public DateTime Ultimate; public DateTime Sliding; public bool Revoked; }

    public class Store
    {
        public static readonly TimeSpan UltimateLifetime = TimeSpan.FromHours(24), SlidingLifetime = TimeSpan.FromHours(2);

        public Seed Data { get; }
        public List<Lead> Leads { get; } = new();
        public List<CalendarItemReply> Events { get; } = new();
        public List<CustomerWallItemReply> Wall { get; } = new();
        public List<Period> Periods { get; } = new();
        public Dictionary<string, Session> Sessions { get; } = new();
        /// <summary>Card tokens this server issued, with the card's last four digits.</summary>
        public Dictionary<string, string> CardTokens { get; } = new();
        int _nextId = 10000;

        public Store(string seedPath)
        {
            Data = JsonConvert.DeserializeObject<Seed>(File.ReadAllText(seedPath));
            var now = DateTime.Now;
            var today = now.Date;
            var monday = today.AddDays(-(((int)today.DayOfWeek + 6) % 7));
            var month = new DateTime(today.Year, today.Month, 1);
            foreach (var t in Data.PeriodTypes)
                for (int k = 0; k < t.Count; k++)
                {
                    var start = t.PeriodTypeID == 1 ? monday.AddDays(-7 * k) : month.AddMonths(-k);
                    var end = t.PeriodTypeID == 1 ? start.AddDays(7) : start.AddMonths(1);
                    Periods.Add(new Period { PeriodTypeID = t.PeriodTypeID, PeriodID = t.CurrentPeriodId - k, StartDate = start, EndDate = end, PeriodDescription = t.Description + " " + start.ToString("MMM d, yyyy", CultureInfo.InvariantCulture) });
                }
            foreach (var c in Data.Customers)
            {
                foreach (var o in c.Orders)
                {
                    o.CustomerID = c.CustomerID;
                    o.OrderDate = now.AddDays(o.SeedDay);
                    o.OrderType = OrderType.ShoppingCart;
                    Price(c, o, o.SeedItems());
                }
                foreach (var a in c.AutoOrders)
                {
                    a.CustomerID = c.CustomerID;
                    a.StartDate = today.AddMonths(-6);
                    a.NextRunDate = today.AddDays(a.SeedNextRunDay);
                    a.OrderType = OrderType.AutoOrder;
                    Price(c, a, a.SeedItems());
                }
                foreach (var j in c.Leads)
                {
                    var lead = j.ToObject<Lead>();
                    lead.CustomerID = c.CustomerID;
                    lead.CreatedDate = lead.LastModifiedDate = now.AddDays((int)j["Day"]);
                    Leads.Add(lead);
                }
                foreach (var j in c.Events)
                {
                    var e = j.ToObject<CalendarItemReply>();
                    var day = j["MonthDay"] != null ? month.AddDays((int)j["MonthDay"] - 1) : today.AddDays((int)j["Day"]);
                    e.CustomerId = c.CustomerID;
                    e.StartDate = day + TimeSpan.Parse((string)j["Time"]);
                    e.EndDate = e.StartDate.Value.AddHours((double)j["Hours"]);
                    e.CalendarItemStatusId = 1;
                    e.CalendarPrivacyTypeId = e.IsCorporate == true ? 1 : 2;
                    Events.Add(e);
                }
                foreach (var w in c.Wall)
                    Wall.Add(new CustomerWallItemReply { CustomerWallItemID = ++_nextId, CustomerID = c.CustomerID, EntryDate = now.AddDays((int)w[0]).AddSeconds(Wall.Count % 8 - 8), Text = (string)w[1], Field1 = (string)w[2], Field2 = (string)w[3] });
            }
        }

        public int NextId() => ++_nextId;
        public CustomerRec Customer(int id) => Data.Customers.FirstOrDefault(c => c.CustomerID == id);
        public Market MarketOf(CustomerRec c) => Data.Markets.FirstOrDefault(m => m.Country == c.MainAddress?.Country) ?? Data.Markets[0];

        /// <summary>Retail customers buy at retail prices, preferred customers at preferred prices, the others at wholesale.</summary>
        public static int PriceTypeOf(CustomerRec c) => c.CustomerTypeID switch { 1 => 1, 2 or 3 => 2, _ => 3 };

        public Period CurrentPeriod(int periodTypeId) => Periods.FirstOrDefault(p => p.PeriodTypeID == periodTypeId);

        /// <summary>Prices a seeded order or autoorder in the customer's market, shipped to the main address.</summary>
        void Price(CustomerRec c, OrderRec o, IEnumerable<(string Code, decimal Qty)> items)
        {
            var m = MarketOf(c);
            o.WarehouseId = m.WarehouseId; o.CurrencyCode = m.CurrencyCode; o.PriceTypeId = PriceTypeOf(c); o.ShipTo = c.MainAddress;
            Pricing.Apply(this, o, items.Select(i => new ObbeTo.RequestModels.OrderDetailMobileRequest { ItemCode = i.Code, Quantity = i.Qty }), null, null);
        }

        /// <summary>The CV of a customer's orders placed in the period, canceled ones left out.</summary>
        public decimal PersonalVolume(CustomerRec c, Period p) =>
            c.Orders.Where(o => o.OrderDate >= p.StartDate && o.OrderDate < p.EndDate && o.Status != OrderStatusType.Canceled).Sum(o => o.CVTotal);

        public IEnumerable<CustomerRec> Enrollees(CustomerRec c) => Data.Customers.Where(x => x.EnrollerID == c.CustomerID);

        public decimal TeamVolume(CustomerRec c, Period p) => PersonalVolume(c, p) + Enrollees(c).Sum(e => TeamVolume(e, p));

        /// <summary>The volumes the ranks are measured by: Active (1), Personal CV (10) and Team CV (15).</summary>
        public Dictionary<int, decimal> Volumes(CustomerRec c, Period p)
        {
            var pcv = PersonalVolume(c, p);
            return new Dictionary<int, decimal> { [1] = pcv > 0 ? 1 : 0, [10] = pcv, [15] = TeamVolume(c, p) };
        }

        /// <summary>The share of a rank's requirements met, from 0 to 100, each requirement weighted alike.</summary>
        public decimal RankScore(RankDef rank, Dictionary<int, decimal> volumes) =>
            rank.Requirements.Count == 0 ? 100 : Math.Round(100 * rank.Requirements.Average(r => Math.Min(1, r.Value == 0 ? 1 : volumes[r.Key] / r.Value)), 2);
    }
}
