/*
 * Implements the app's data service over the REST API client held on App. Each public method calls
 * one or a few API services and copies the reply onto the app's models, mostly through the JSON
 * round trip in As. Signing in builds an authenticated client, stores the token and identity in
 * SQLite and installs the client on App; every other call then reads it through Api, and signing
 * out clears all three again. Countries, regions, ranks and customers go through App.Cache under
 * string keys, and a profile update drops its customer's key. Web pages become WebViewContent
 * built from URL settings, and the audio status comes back through MessagingCenter.
 */
using Mobile.Core.Helpers;
using Mobile.Core.Markets;
using Mobile.Core.Models;
using Mobile.Core.Models.Authentication;
using Mobile.Core.Models.PaymentMethods;
using Mobile.Core.Resources;
using Mobile.Core.Services.Audio;
using Mobile.Core.Settings;
using Mobile.Core.ViewModels.Reports;
using Newtonsoft.Json;
using ObbeTo.RequestModels;
using SyraRio;
using SyraRio.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using TeltaLor.WebService;
using Xamarin.Forms;
using AutoOrderSummary = ObbeTo.ResponseModels.AutoOrderSummary;
using CommissionBonus = ObbeTo.Shared.CommissionBonus;
using CustomerReply = ObbeTo.ResponseModels.CustomerReply;
using CreditCardAccountReply = ObbeTo.ResponseModels.CreditCardAccountReply;
using WalletAccountReply = ObbeTo.ResponseModels.WalletAccountReply;
using CalendarItemReply = ObbeTo.ResponseModels.CalendarItemReply;
using Lead = ObbeTo.Shared.Lead;
using Period = ObbeTo.Shared.Period;
using PeriodTypes = ObbeTo.Shared.RankQualificationDetail.PeriodTypes;

namespace Mobile.Core.Services
{
    /// <summary>
    /// The data the pages show, read from and written to the REST API through App.ExigoMobileApi
    /// and mapped onto the app's models. Reference data and customers are kept in App.Cache.
    /// </summary>
    public class ApiDataService : IDataService
    {
        /// <summary>
        /// The picture that stands for "no photo": a 1x1 grey PNG, sent when the member removes
        /// their own.
        /// </summary>
        static readonly byte[] DefaultAvatar = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAAAAAA6fptVAAAACklEQVR4nGPYCwAAvwC+p6qWKwAAAABJRU5ErkJggg==");

        /// <summary>
        /// The report type whose reports are the recordings GetAudioFilesAsync lists.
        /// </summary>
        const int AudioReportTypeID = 3;

        /// <summary>
        /// Read on every use, so calls made after sign-in or sign-out see the current client. It is
        /// null while signed out; methods that use it then throw, except LogoutAsync and
        /// IsAuthenticatedAsync, which check for null first.
        /// </summary>
        static IApiManager Api { get { return App.ExigoMobileApi; } }

        /// <summary>
        /// Copies a reply onto the app's model of the same shape (most models are the replies
        /// under the app's names).
        /// </summary>
        static T As<T>(object source)
        {
            // Serializes the source to JSON and reads it back as T, so properties match by name
            // and any the target lacks are dropped. A null source gives default(T), which is null
            // for the model classes.
            return source == null ? default(T) : JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(source));
        }

        static void Ensure(bool saved, string what)
        {
            // Turns a false success flag from an API write into an InvalidOperationException that
            // starts with the given text, so callers see a failed write as an exception rather
            // than a return value.
            if (!saved)
                throw new InvalidOperationException(what + " was not saved.");
        }

        static async Task<int> PeriodOrCurrent(int periodTypeID, int? periodID)
        {
            // A given period id is used as it is; only a null one costs an extra call for the
            // current period of that type.
            return periodID ?? (await Api.PeriodService.GetCurrentPeriod(periodTypeID)).PeriodID;
        }

        #region Precache and sign-in

        public void PrecacheGlobalData()
        {
            // Not awaited, so the caller goes on at once. Countries and then ranks load one after
            // the other into App.Cache, and any failure is only logged.
            Task.Run(async () =>
            {
                try
                {
                    await GetCountriesAsync();
                    await GetRanksAsync();
                }
                catch (Exception e)
                {
                    App.Logger.Error(e);
                }
            });
        }

        public void PrecacheCustomerData()
        {
            // Read once before the task starts, so the background load uses this member's id even
            // if App.Identity changes meanwhile.
            var identity = App.Identity;
            if (identity == null)
                return;
            Task.Run(async () =>
            {
                try
                {
                    // Loads the member together with the enroller and sponsor, so later reads of
                    // these customers can come from App.Cache.
                    await GetCustomerAsync(identity.CustomerID, true, true);
                }
                catch (Exception e)
                {
                    App.Logger.Error(e);
                }
            });
        }

        public Task<bool> CheckSubscriptionStatus(int customerID, int validSubID)
        {
            return CheckSubscriptionStatus(customerID, new[] { validSubID });
        }

        public async Task<bool> CheckSubscriptionStatus(int customerID, int[] validSubIDs)
        {
            // Subscriptions are read one at a time, and the loop stops at the first active one; an
            // empty array gives false.
            foreach (var id in validSubIDs)
            {
                var subscription = await Api.CustomerService.GetSubscription(id);
                if (subscription.Status == ObbeTo.ResponseModels.SubscriptionStatus.Active)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The sign-in runs on its own client with no token; the HttpClient handed in is not
        /// needed.
        /// </summary>
        public async Task<LoginResponse> LoginAsync(string username, string password, HttpClient client, CancellationToken cancellationToken)
        {
            try
            {
                // This first client carries an empty token, since there is no session yet; an
                // empty token in the reply means the credentials were refused.
                var login = await new SolneniaMobileApi(string.Empty, ApiSettings.ApiUrlBase).LoginService.Login(username, password);
                if (string.IsNullOrEmpty(login.Token))
                    return Failed(AuthenticationStatus.InvalidCredentials, Labels.Error_InvalidLoginCredentials);
                // Cancellation is checked only here, after the login call and before anything is
                // stored.
                cancellationToken.ThrowIfCancellationRequested();

                // A second client carries the new token for the id and customer lookups.
                var api = new SolneniaMobileApi(login.Token, ApiSettings.ApiUrlBase);
                var customerID = await api.LoginService.GetId();
                var customer = (await api.CustomerService.GetCustomers(customerID)).Customers?.FirstOrDefault();
                // A null Customers list and an empty one both end here, as not found, rather than
                // throwing.
                if (customer == null)
                    return Failed(AuthenticationStatus.UnexpectedError, Labels.Error_CustomerIdNotFound);

                var identity = new Identity
                {
                    CustomerID = customer.CustomerID,
                    FirstName = customer.FirstName,
                    LastName = customer.LastName,
                    Company = customer.Company,
                    Country = customer.MainCountry,
                    WebAlias = customer.WebAlias
                };
                // Retail customers get their identity back for the redirect, but nothing is saved,
                // so the app stays signed out.
                if (customer.CustomerTypeID == CustomerTypes.RetailCustomer)
                    return new LoginResponse { Result = new LoginResult { Status = AuthenticationStatus.RetailRedirect }, Identity = identity };

                // Token and identity are saved before App.Identity is reread, and App's client is
                // replaced before the version check and the Authenticated message, so code that
                // handles the message finds the new session in place.
                App.Sqlite.SaveJwt(new JwtToken { Token = login.Token, UltimateExpiration = login.UltimateExpiration, SlidingExpiration = login.SlidingExpiration });
                App.Sqlite.SaveIdentity(identity);
                // Read back from SQLite so App.Identity gets what GetIdentity adds, such as
                // Configuration.
                App.Identity = App.Sqlite.GetIdentity();
                App.ExigoMobileApi = api;
                // An incompatible API does not stop the sign-in; it only raises App.IsApiError.
                if (!await Helpers.ApiVersionHelper.CheckIsApiCompatible())
                    App.IsApiError = true;
                MessagingCenter.Send(App.Identity, "Authenticated");

                return new LoginResponse { Result = new LoginResult { Status = AuthenticationStatus.Authorized }, Identity = App.Identity };
            }
            catch (Exception e)
            {
                // Any exception, cancellation included, becomes an UnexpectedError result carrying
                // the exception's message.
                App.Logger.Error(e);
                return Failed(AuthenticationStatus.UnexpectedError, e.Message);
            }
        }

        /// <summary>
        /// Failed results carry no identity.
        /// </summary>
        static LoginResponse Failed(AuthenticationStatus status, string error)
        {
            return new LoginResponse { Result = new LoginResult { Status = status, Error = error } };
        }

        public async Task LogoutAsync(CancellationToken cancellationToken)
        {
            // The token is read before the server call so it can be revoked there. Only an
            // HttpRequestException is caught; any other exception propagates before local state is
            // cleared.
            var jwt = App.Sqlite.GetJwt();
            try
            {
                // Revocation is skipped when there is no stored token or no client.
                if (jwt != null && Api != null)
                    await Api.LoginService.DeAuth(jwt.Token);
            }
            catch (HttpRequestException e)
            {
                // Signing out on the phone goes on when the server can't be reached.
                App.Logger.Error(e);
            }
            // Removes the stored token and identity and drops App's client, so Api is null and
            // IsAuthenticatedAsync returns false until the next sign-in.
            App.Sqlite.DeleteJwt();
            App.Sqlite.DeleteIdentity();
            App.Identity = null;
            App.ExigoMobileApi = null;
        }

        public async Task<bool> IsAuthenticatedAsync()
        {
            var jwt = App.Sqlite.GetJwt();
            // No stored token or no client means signed out, without asking the server.
            if (jwt == null || Api == null)
                return false;
            // The server reports the token's expirations; both the ultimate and the sliding one
            // must lie ahead of now, compared in UTC.
            var expiration = await Api.LoginService.JwtExpiration(jwt.Token);
            var now = DateTime.UtcNow;
            return !string.IsNullOrEmpty(expiration.Token)
                && expiration.UltimateExpiration.ToUniversalTime() > now
                && expiration.SlidingExpiration.ToUniversalTime() > now;
        }

        #endregion

        #region Autoships, leads, news, wall

        public async Task<AutoOrder> GetCustomerFirstAutoOrderAsync(int customerID)
        {
            // Reads page 0 of the summaries and then fetches the first one listed in full; no
            // autoship gives null.
            var first = (await Api.AutoOrderService.GetAutoOrderSummaries(0)).FirstOrDefault();
            return first == null ? null : await GetCustomerAutoOrderAsync(customerID, first.AutoOrderID);
        }

        public async Task<AutoOrderSummary[]> GetCustomerAutoOrderSummariesAsync(int customerID, int page = 0)
        {
            return (await Api.AutoOrderService.GetAutoOrderSummaries(page)).ToArray();
        }

        public async Task<AutoOrder> GetCustomerAutoOrderAsync(int customerID, int autoOrderID)
        {
            return As<AutoOrder>(await Api.AutoOrderService.GetCustomerAutoOrder(autoOrderID));
        }

        public Task<Lead> GetLeadAsync(Guid leadID)
        {
            return Api.LeadsService.GetLead(leadID);
        }

        public Task<Lead[]> GetLeadsAsync(int customerID)
        {
            return Api.LeadsService.GetLeads();
        }

        public Task<Lead> UpdateLeadAsync(Lead lead)
        {
            return Api.LeadsService.UpdateLead(lead);
        }

        public Task<Lead> InsertLeadAsync(Lead lead)
        {
            return Api.LeadsService.InsertLead(lead);
        }

        public async Task DeleteLeadAsync(Lead lead)
        {
            // DeleteLead answers with a success flag, and Ensure turns false into an exception.
            Ensure(await Api.LeadsService.DeleteLead(lead), "The lead's removal");
        }

        public async Task<CompanyNewsItem[]> GetCompanyNewsSummariesAsync(int customerID)
        {
            // A null news list becomes an empty array, so callers can always enumerate the result.
            return As<CompanyNewsItem[]>((await Api.CompanyService.GetCompanyNews()).CompanyNews) ?? new CompanyNewsItem[0];
        }

        public async Task<CompanyNewsItem> GetCompanyNewsItemAsync(int customerID, int companyNewsItemID)
        {
            return As<CompanyNewsItem>(await Api.CompanyService.GetCompanyNewsItem(companyNewsItemID));
        }

        /// <summary>
        /// The API gives the whole wall, newest first; a page is the batch older than startDate.
        /// </summary>
        public async Task<CustomerWallItem[]> GetCustomerWallItemsAsync(int customerID, int batchSize = 50, DateTime? startDate = null)
        {
            // To page, pass the EntryDate of the last item shown. With batchSize 50, the next 50
            // items strictly older than that date come back; items with exactly that date are
            // skipped.
            var items = await GetWallAsync();
            return items.Where(i => startDate == null || i.EntryDate < startDate.Value).Take(batchSize).ToArray();
        }

        public async Task<CustomerWallItem[]> GetCustomerWallItemsAsync(int customerID, TimeSpan maxAge)
        {
            // Computed in local time, and DateTime comparison ignores Kind. A maxAge of 7 days
            // keeps the items of the last week, the boundary included.
            var oldest = DateTime.Now - maxAge;
            return (await GetWallAsync()).Where(i => i.EntryDate >= oldest).ToArray();
        }

        async Task<IEnumerable<CustomerWallItem>> GetWallAsync()
        {
            // A null list becomes empty. The newest-first order is what Take relies on in the
            // paged overload.
            var wall = As<CustomerWallItem[]>((await Api.CustomerService.GetCustomerWallItems()).CustomerWallItems) ?? new CustomerWallItem[0];
            return wall.OrderByDescending(i => i.EntryDate);
        }

        #endregion

        #region Calendar

        /// <summary>
        /// Nullable reply fields become zero or false, and a missing repeat type becomes Never (1).
        /// </summary>
        static CalendarItem ToCalendarItem(CalendarItemReply reply)
        {
            if (reply == null)
                return null;
            return new CalendarItem
            {
                CalendarItemID = reply.CalendarItemId,
                CalendarID = reply.CalendarId ?? 0,
                CustomerID = reply.CustomerId ?? 0,
                Title = reply.Title,
                Description = reply.Description,
                Location = reply.Location,
                AllDay = reply.AllDay ?? false,
                StartDate = reply.StartDate,
                EndDate = reply.EndDate,
                CalendarItemRepeatTypeID = reply.CalendarItemRepeatTypeId ?? (int)Models.CalendarItemRepeatType.Never
            };
        }

        static CalendarEventMobileRequest ToRequest(CalendarItem item)
        {
            // The reverse mapping: calendar and repeat ids of zero are sent as null rather than 0.
            return new CalendarEventMobileRequest
            {
                CalendarItemId = item.CalendarItemID,
                CalendarId = item.CalendarID == 0 ? (int?)null : item.CalendarID,
                Title = item.Title,
                Description = item.Description,
                Location = item.Location,
                AllDay = item.AllDay,
                StartDate = item.StartDate,
                EndDate = item.EndDate,
                CalendarItemRepeatTypeId = item.CalendarItemRepeatTypeID == 0 ? (int?)null : item.CalendarItemRepeatTypeID
            };
        }

        public async Task<CalendarItem> GetCalendarItemAsync(int calendarItemID)
        {
            return ToCalendarItem(await Api.EventsService.GetCalendarItem(calendarItemID));
        }

        public async Task<List<Calendar>> GetCalendarsAsync(int customerID)
        {
            return As<List<Calendar>>(await Api.EventsService.GetCalendars());
        }

        /// <summary>
        /// Calendar 0 asks for the events of every calendar the member sees.
        /// </summary>
        public async Task<List<CalendarItem>> GetCalendarItemsAsync(int customerID, DateTime startDate, DateTime endDate)
        {
            // The CompanyId setting is parsed on every call; a non-numeric value throws
            // FormatException.
            var items = await Api.EventsService.GetCalendarItems(startDate, endDate, 0, int.Parse(PushNotificationSettings.CompanyId));
            // A null entry in the reply maps to a null item in the list.
            return items.Select(ToCalendarItem).ToList();
        }

        public async Task<CalendarItem> UpdateCalendarItemAsync(CalendarItem calendarEvent)
        {
            return ToCalendarItem(await Api.EventsService.UpdateCalendarItem(ToRequest(calendarEvent)));
        }

        public async Task<CalendarItem> InsertCalendarEventAsync(CalendarItem calendarEvent)
        {
            return ToCalendarItem(await Api.EventsService.InsertCalendarEvent(ToRequest(calendarEvent)));
        }

        public async Task DeleteEventAsync(CalendarItem calendarItem)
        {
            Ensure(await Api.EventsService.DeleteEvent(ToRequest(calendarItem)), "The event's removal");
        }

        #endregion

        #region Orders and items

        public async Task<OrderSummary[]> GetCustomerOrderSummariesAsync(int customerID, int page = 0)
        {
            return As<OrderSummary[]>(await Api.OrdersService.GetCustomerOrderSummaries(page));
        }

        public async Task<Order> GetCustomerOrderAsync(int customerID, int orderID)
        {
            return As<Order>(await Api.OrdersService.GetCustomerOrder(orderID));
        }

        public async Task<CalculatedOrder> CalculateOrderAsync(IOrderConfiguration configuration, IShoppingCartItem[] items, Address address, int? shipMethodID = null, int? customerID = null)
        {
            // Builds the request with OrderRequest; a null shipMethodID falls back to the
            // configuration's default ship method.
            return As<CalculatedOrder>(await Api.OrdersService.CalculateOrder(OrderRequest<CalculateOrderMobileRequest>(configuration, items, address, shipMethodID)));
        }

        /// <summary>
        /// The order request of the market's configuration, the cart's lines and the ship-to
        /// address, as calculated and as created (CreateOrderMobileRequest adds the contact).
        /// </summary>
        public static T OrderRequest<T>(IOrderConfiguration configuration, IShoppingCartItem[] items, Address address, int? shipMethodID)
            where T : CalculateOrderMobileRequest, new()
        {
            // ReturnShipMethods is always set, so the reply lists the ship methods for the
            // address. Each cart line becomes one detail with its code, quantity and parent code,
            // in cart order.
            return new T
            {
                WarehouseId = configuration.WarehouseID,
                CurrencyCode = configuration.CurrencyCode,
                PriceTypeId = configuration.PriceTypeID,
                ShipMethodId = shipMethodID ?? configuration.DefaultShipMethodID,
                ReturnShipMethods = true,
                Address1 = address.Address1,
                City = address.City,
                State = address.State,
                Zip = address.Zip,
                Country = address.Country,
                Details = items.Select(i => new OrderDetailMobileRequest { ItemCode = i.ItemCode, Quantity = i.Quantity, ParentItemCode = i.ParentItemCode }).ToArray()
            };
        }

        public async Task<WebCategory[]> GetItemCategoriesAsync(int categoryID)
        {
            return As<WebCategory[]>(await Api.ItemsService.GetItemCategories(categoryID));
        }

        public async Task<ItemSummary[]> GetItemSummariesAsync(int categoryID)
        {
            return As<ItemSummary[]>(await Api.ItemsService.GetItemSummaries(categoryID));
        }

        public async Task<Item> GetItemAsync(int itemID, IOrderConfiguration configuration)
        {
            return As<Item>(await Api.ItemsService.GetItem(itemID, configuration.WarehouseID, configuration.PriceTypeID, configuration.LanguageID, configuration.CurrencyCode));
        }

        public async Task<Item[]> GetItemsAsync(int[] itemIDs, IOrderConfiguration configuration)
        {
            // The configuration interface is copied onto the concrete OrderConfiguration by the
            // JSON round trip, taking only the properties both share.
            var request = new GetItemsMobileRequest { ItemIds = itemIDs, Configuration = As<OrderConfiguration>(configuration) };
            return As<Item[]>(await Api.ItemsService.GetItems(request));
        }

        #endregion

        #region Countries and customers

        public async Task<CountryRegionCollection> GetCountryRegionsAsync(string countryCode)
        {
            // The country is matched ignoring case; when none matches, Country is null and Regions
            // are still fetched. Both lists come through the cache.
            return new CountryRegionCollection
            {
                Country = (await GetCountriesAsync()).FirstOrDefault(c => string.Equals(c.CountryCode, countryCode, StringComparison.OrdinalIgnoreCase)),
                Regions = (await GetRegionsAsync(countryCode)).ToList()
            };
        }

        public Task<Country[]> GetCountriesAsync()
        {
            // Fetched from the API only when App.Cache has nothing under the Countries key.
            return App.Cache.GetAsync("Countries", async () => As<Country[]>(await Api.RegionsService.GetCountries()));
        }

        public Task<CountryRegion[]> GetRegionsAsync(string countryCode)
        {
            // Keyed by the code exactly as given, so different casings of the same code make
            // separate entries.
            return App.Cache.GetAsync("Regions_" + countryCode, async () => As<CountryRegion[]>(await Api.RegionsService.GetRegions(countryCode)));
        }

        /// <summary>
        /// Each customer is kept under "Customer_" + id; the enroller and sponsor are read the
        /// same way under their own ids.
        /// </summary>
        public async Task<Customer> GetCustomerAsync(int customerID, bool includeEnroller = false, bool includeSponsor = false)
        {
            // The cached value is the mapped Customer; a reply with no customer maps to null.
            var customer = await App.Cache.GetAsync("Customer_" + customerID, async () =>
                ToCustomer((await Api.CustomerService.GetCustomers(customerID)).Customers?.FirstOrDefault()));
            if (customer == null)
                return null;
            // The enroller and sponsor are loaded without their own enroller or sponsor, so the
            // recursion stops one level down.
            if (includeEnroller && customer.EnrollerID.HasValue)
                customer.Enroller = await GetCustomerAsync(customer.EnrollerID.Value);
            if (includeSponsor && customer.SponsorID.HasValue)
                customer.Sponsor = await GetCustomerAsync(customer.SponsorID.Value);
            // Looked up in the cached rank list on every call; an unknown RankID gets
            // Rank.Default.
            customer.Rank = (await GetRanksAsync()).FirstOrDefault(r => r.RankID == customer.RankID) ?? Rank.Default;
            // Emptied after the assignments above, so they are not listed among the customer's
            // changed properties.
            customer.GetChangedProperties().Clear();
            return customer;
        }

        static Customer ToCustomer(CustomerReply reply)
        {
            // Copies the fields with matching names; the reply's flat Main, Mail and Other address
            // fields are then gathered into three Address objects, each tagged with its type.
            var customer = As<Customer>(reply);
            if (customer == null)
                return null;
            customer.MainAddress = new Address { Type = AddressType.Main, Address1 = reply.MainAddress1, Address2 = reply.MainAddress2, City = reply.MainCity, State = reply.MainState, Zip = reply.MainZip, Country = reply.MainCountry };
            customer.MailAddress = new Address { Type = AddressType.Mail, Address1 = reply.MailAddress1, Address2 = reply.MailAddress2, City = reply.MailCity, State = reply.MailState, Zip = reply.MailZip, Country = reply.MailCountry };
            customer.OtherAddress = new Address { Type = AddressType.Other, Address1 = reply.OtherAddress1, Address2 = reply.OtherAddress2, City = reply.OtherCity, State = reply.OtherState, Zip = reply.OtherZip, Country = reply.OtherCountry };
            var type = reply.CustomerTypeID;
            // The description is the IE label for independent executives, the PC label for either
            // preferred type, and null for any other type.
            customer.CustomerType = new CustomerType
            {
                CustomerTypeID = type,
                CustomerTypeDescription = type == CustomerTypes.IndependentExecutive ? Labels.CustomerTypeIE
                    : type == CustomerTypes.PreferredCustomer || type == CustomerTypes.PreferredCustomerG ? Labels.CustomerTypePC : null
            };
            return customer;
        }

        public async Task UpdateCustomerAsync(UpdateCustomerRequest request)
        {
            // The cached customer is dropped only after a successful save, so the next
            // GetCustomerAsync fetches it again; a failed save throws before that.
            Ensure(await Api.CustomerService.UpdateCustomer(request), "The profile");
            await App.Cache.InvalidateAsync("Customer_" + request.CustomerID);
        }

        public async Task<CustomerSite> GetCustomerSiteAsync(int customerID)
        {
            return As<CustomerSite>(await Api.CustomerService.GetCustomerSite());
        }

        /// <summary>
        /// The point account of the market's currency.
        /// </summary>
        public async Task<decimal> GetLoyaltyRewardDollars(int customerID)
        {
            // With no one signed in, the market for a null country supplies the currency.
            var currency = (App.Identity?.Market ?? MarketManager.GetMarket(null)).Configurations.Orders.CurrencyCode;
            int pointAccountID;
            // Matched without regard to case; a null or unlisted currency, USD included, reads the
            // USD account. Example: mxp selects the MXP account.
            switch ((currency ?? "").ToUpperInvariant())
            {
                case "MXP": pointAccountID = PointAccounts.LoyaltyRewardDollarsMXP; break;
                case "COP": pointAccountID = PointAccounts.LoyaltyRewardDollarsCOP; break;
                case "CAD": pointAccountID = PointAccounts.LoyaltyRewardDollarsCAD; break;
                case "NZD": pointAccountID = PointAccounts.LoyaltyRewardDollarsNZD; break;
                case "PEN": pointAccountID = PointAccounts.LoyaltyRewardDollarsPEN; break;
                default: pointAccountID = PointAccounts.LoyaltyRewardDollarsUSD; break;
            }
            // The balance of the chosen point account is returned as it is.
            return await Api.PaymentService.GetPointAccount(pointAccountID);
        }

        public Task<int> GetBinaryParent(int customerID)
        {
            return Api.CustomerService.GetBinaryParent();
        }

        /// <summary>
        /// No call counts a downline; the downline's rank scores of the current weekly period list
        /// every member of it.
        /// </summary>
        public async Task<int> GetDownlineCustomers(int customerID)
        {
            var periodID = await PeriodOrCurrent(PeriodTypes.Weekly, null);
            // The count is the length of the score list for the current weekly period.
            return (await Api.RanksService.GetDownlineRankScores(customerID, PeriodTypes.Weekly, periodID, 0)).Length;
        }

        public async Task<bool> UpdateWebAlias(string webAlias)
        {
            // The local identity changes only after the server accepts the alias, and it is saved
            // so the change lasts. The result is true whenever the method returns, since a failed
            // save throws.
            Ensure(await Api.CustomerService.SetCustomerSite(new SetCustomerSiteMobileRequest { WebAlias = webAlias }), "The web alias");
            if (App.Identity != null)
            {
                App.Identity.WebAlias = webAlias;
                App.Sqlite.SaveIdentity(App.Identity);
            }
            return true;
        }

        #endregion

        #region Volumes, ranks, commissions, periods, reports

        public async Task<VolumeCollection> GetCustomerVolumesAsync(int customerID, int periodTypeID, int? periodID = null)
        {
            // A null periodID is passed through unchanged, not resolved to the current period.
            return As<VolumeCollection>(await Api.CommissionsService.GetVolumes(periodTypeID, periodID, customerID));
        }

        public async Task<Rank> GetRankAsync(int rankID)
        {
            return As<Rank>(await Api.RanksService.GetRank(rankID));
        }

        public Task<Rank[]> GetRanksAsync()
        {
            return App.Cache.GetAsync("Ranks", async () => As<Rank[]>(await Api.RanksService.GetRanks()));
        }

        public string GetRankDescription(int rankID)
        {
            // Blocks the calling thread until the rank list is available, which on first use means
            // an API request; an unknown id gives an empty string.
            var rank = AsyncHelper.RunSync(GetRanksAsync).FirstOrDefault(r => r.RankID == rankID);
            return rank == null ? string.Empty : rank.RankDescription;
        }

        public async Task<Rank> GetCustomerPaidRankAsync(int customerID, int periodTypeID, int? periodID = null)
        {
            var period = await PeriodOrCurrent(periodTypeID, periodID);
            // One row a rank; the paid rank is the highest one fully qualified for (score 100).
            var paid = (await Api.RanksService.GetCustomerRanksProgress(customerID, periodTypeID, period))
                .Where(p => p.Score >= 100).OrderBy(p => p.PaidRankId).LastOrDefault();
            // Example: rows for ranks 2 and 3 scoring 100 and rank 4 scoring 60 give rank 3, which
            // GetRankAsync then reads in full; with no row at 100 the result is Rank.Default.
            return paid == null ? Rank.Default : await GetRankAsync(paid.PaidRankId);
        }

        public async Task<CustomerRankQualification> GetCustomerRankQualificationsAsync(int customerID, int rankID)
        {
            // The culture comes from the signed-in member's market, or from the null-country
            // market when no one is signed in.
            var cultureCode = (App.Identity?.Market ?? MarketManager.GetMarket(null)).CultureCode;
            return As<CustomerRankQualification>(await Api.CommissionsService.GetRankQualifications(customerID, PeriodTypes.Weekly, rankID, cultureCode));
        }

        /// <summary>
        /// The API takes a row count only, so the pages (from 1) are cut from the first rows.
        /// </summary>
        public async Task<CustomerRankScore[]> GetDownlineRankScores(int customerID, int page = 1, int rowcount = 50)
        {
            var periodID = await PeriodOrCurrent(PeriodTypes.Weekly, null);
            // Pages below 1 count as 1. Example: page 3 with rowcount 50 asks for 150 rows and
            // skips 100, giving rows 101 to 150.
            var scores = await Api.RanksService.GetDownlineRankScores(customerID, PeriodTypes.Weekly, periodID, Math.Max(page, 1) * rowcount);
            return As<CustomerRankScore[]>(scores.Skip((Math.Max(page, 1) - 1) * rowcount).ToArray());
        }

        public async Task<CustomerRankProgress[]> GetCustomerRanksProgress(int customerID)
        {
            var periodID = await PeriodOrCurrent(PeriodTypes.Weekly, null);
            var progress = await Api.RanksService.GetCustomerRanksProgress(customerID, PeriodTypes.Weekly, periodID);
            // The score is carried over unchanged as Progress.
            return progress.Select(p => new CustomerRankProgress { RankDescription = p.RankDescription, Progress = p.Score, Badge = p.Badge }).ToArray();
        }

        /// <summary>
        /// The rank progress of the given customer, as GetCustomerRanksProgress reads it.
        /// </summary>
        public Task<CustomerRankProgress[]> TestCustomerRanksProgress(int customerID)
        {
            return GetCustomerRanksProgress(customerID);
        }

        /// <summary>
        /// The running periods' commissions first, then the first page of paid ones.
        /// </summary>
        public async Task<ICommission[]> GetCustomerCommissionsAsync(int customerID)
        {
            // The two reads run one after the other, and the real-time entries come first in the
            // result.
            var realTime = await GetCustomerRealTimeCommissionsAsync(customerID);
            var historical = await GetCustomerHistoricalCommissionsAsync(customerID, 0);
            return realTime.Cast<ICommission>().Concat(historical).ToArray();
        }

        public async Task<RealTimeCommission[]> GetCustomerRealTimeCommissionsAsync(int customerID)
        {
            var reply = await Api.CommissionsService.GetRealTimeComissions();
            // Null lists of commissions or bonuses become empty, so each commission gets a
            // non-null Bonuses array.
            return (reply.Commissions ?? new ObbeTo.ResponseModels.CommissionReply[0]).Select(c => new RealTimeCommission
            {
                CustomerID = c.CustomerId,
                CurrencyCode = c.CurrencyCode,
                Total = c.CommissionTotal,
                Period = new Period { PeriodID = c.PeriodId, PeriodTypeID = c.PeriodType, PeriodDescription = c.PeriodDescription },
                Bonuses = (c.Bonuses ?? new ObbeTo.ResponseModels.CommissionBonusReply[0])
                    .Select(b => new CommissionBonus { BonusID = b.BonusId, BonusDescription = b.Description, Amount = b.Amount }).ToArray()
            }).ToArray();
        }

        public async Task<HistoricalCommission[]> GetCustomerHistoricalCommissionsAsync(int customerID, int page = 0)
        {
            return As<HistoricalCommission[]>(await Api.CommissionsService.GetCustomerHistoricalCommissions(page));
        }

        public async Task<HistoricalCommissionBonus[]> GetCustomerHistoricalCommissionBonusesAsync(int customerID, int commissionRunID)
        {
            return As<HistoricalCommissionBonus[]>(await Api.CommissionsService.GetCustomerHistoricalCommissionBonuses(commissionRunID));
        }

        public Task<Period[]> GetCustomerPeriodsAsync(List<Period> periods)
        {
            // All period ids go in one array, with each period type listed once. Example: periods
            // 10 and 11 of one type and 3 of another send ids 10, 11 and 3 and two type ids.
            return Api.PeriodService.GetCustomerPeriods(periods.Select(p => p.PeriodID).ToArray(), periods.Select(p => p.PeriodTypeID).Distinct().ToArray());
        }

        public Task<Period> GetCurrentPeriodAsync(int periodTypeID)
        {
            return Api.PeriodService.GetCurrentPeriod(periodTypeID);
        }

        public async Task<List<ReportDefinition>> GetReportsAsync(int reportTypeID)
        {
            return As<List<ReportDefinition>>(await Api.ReportingService.GetReports(reportTypeID));
        }

        /// <summary>
        /// Adds the customer and its hash, by which the report's site checks the link.
        /// </summary>
        public string FormatReportUrl(string url, int customerID)
        {
            // Joins with & when the URL already has a query and with ? otherwise. Example: a URL
            // ending in ?a=1 with customer 5 gets &customerID=5&hash= followed by the hash of 5.
            return url + (url.Contains("?") ? "&" : "?") + "customerID=" + customerID + "&hash=" + GetHash(customerID);
        }

        /// <summary>
        /// Lower-case hex SHA-256 of value times multiplier.
        /// </summary>
        public string GetHash(int value, int multiplier = 1)
        {
            using (var sha = SHA256.Create())
            {
                // Cast to long before multiplying, so the product of two ints cannot wrap. The
                // product's decimal text is hashed as UTF-8. Example: value 12 and multiplier 3
                // hash the text 36, giving 64 hex characters.
                var hash = sha.ComputeHash(Encoding.UTF8.GetBytes(((long)value * multiplier).ToString()));
                return string.Concat(hash.Select(b => b.ToString("x2")));
            }
        }

        #endregion

        #region Payment methods and accounts

        public async Task SetDefaultCustomerAvatar(int customerID)
        {
            Ensure(await Api.ImageService.SetAvatar(DefaultAvatar), "The default photo");
        }

        public async Task<IPaymentMethod[]> GetCustomerPaymentMethodsAsync(int customerID)
        {
            // Billing and the map of autoships by payment type are each read once and shared by
            // all the methods built below.
            var billing = await Api.CustomerService.GetCustomerBilling();
            var used = await Api.PaymentService.GetPaymentMethodsUsedInCustomerAutoOrdersAsync();
            // A null map, or a type missing from it, gives an empty id array, so
            // IsUsedInAutoOrders is false instead of failing.
            Func<ObbeTo.Shared.AutoOrderPaymentType, int[]> autoOrders = t => used != null && used.TryGetValue(t, out var ids) ? ids : new int[0];
            var methods = new List<IPaymentMethod>();
            // The list order is primary card, secondary card, bank account, primary wallet,
            // secondary wallet; the helpers skip any the reply lacks.
            AddCard(methods, billing.PrimaryCreditCard, CreditCardType.Primary, autoOrders(ObbeTo.Shared.AutoOrderPaymentType.PrimaryCreditCard));
            AddCard(methods, billing.SecondaryCreditCard, CreditCardType.Secondary, autoOrders(ObbeTo.Shared.AutoOrderPaymentType.SecondaryCreditCard));
            var bank = billing.BankAccount;
            if (bank != null)
            {
                // The account number is the display form from the reply; its autoships are those
                // of the checking-account payment type.
                methods.Add(new BankAccount(Models.BankAccountType.Primary)
                {
                    NameOnAccount = bank.NameOnAccount,
                    BankName = bank.BankName,
                    AccountNumber = bank.BankAccountNumberDisplay,
                    RoutingNumber = bank.BankRoutingNumber,
                    BillingAddress = new Address { Address1 = bank.BillingAddress, Address2 = bank.BillingAddress2, City = bank.BillingCity, State = bank.BillingState, Zip = bank.BillingZip, Country = bank.BillingCountry },
                    AutoOrderIDs = autoOrders(ObbeTo.Shared.AutoOrderPaymentType.CheckingAccount)
                });
            }
            AddWallet(methods, billing.PrimaryWalletAccount, WalletType.Primary, autoOrders(ObbeTo.Shared.AutoOrderPaymentType.PrimaryWalletAccount));
            AddWallet(methods, billing.SecondaryWalletAccount, WalletType.Secondary, autoOrders(ObbeTo.Shared.AutoOrderPaymentType.SecondaryWalletAccount));
            return methods.ToArray();
        }

        static void AddCard(List<IPaymentMethod> methods, CreditCardAccountReply card, CreditCardType type, int[] autoOrderIDs)
        {
            if (card == null)
                return;
            // CardNumber takes the reply's display form, which ToString then masks down to its
            // last four characters.
            methods.Add(new CreditCard(type)
            {
                NameOnCard = card.BillingName,
                CardNumber = card.CreditCardNumberDisplay,
                ExpirationMonth = card.ExpirationMonth,
                ExpirationYear = card.ExpirationYear,
                BillingAddress = new Address { Address1 = card.BillingAddress, Address2 = card.BillingAddress2, City = card.BillingCity, State = card.BillingState, Zip = card.BillingZip, Country = card.BillingCountry },
                AutoOrderIDs = autoOrderIDs
            });
        }

        static void AddWallet(List<IPaymentMethod> methods, WalletAccountReply wallet, WalletType type, int[] autoOrderIDs)
        {
            if (wallet == null)
                return;
            methods.Add(new Wallet(type) { WalletTypeID = wallet.WalletType, WalletDescription = wallet.WalletAccountDisplay, AutoOrderIDs = autoOrderIDs });
        }

        public async Task<DirectDeposit> GetAccountDirectDepositAsync(int customerID)
        {
            return As<DirectDeposit>(await Api.AccountService.GetAccountDirectDeposit());
        }

        public async Task SetAccountDirectDepositAsync(SetAccountDirectDepositRequest request)
        {
            Ensure(await Api.AccountService.SetAccountDirectDeposit(As<SetAccountDirectDepositMobileRequest>(request)), "The direct deposit account");
        }

        public async Task SetAccountCreditCardTokenAsync(SetAccountCreditCardTokenRequest request)
        {
            Ensure(await Api.AccountService.SetAccountCreditCardToken(As<SetAccountCreditCardTokenMobileRequest>(request)), "The credit card");
        }

        public async Task SetAccountCheckingAsync(SetAccountCheckingRequest request)
        {
            Ensure(await Api.AccountService.SetAccountChecking(As<SetAccountCheckingMobileRequest>(request)), "The bank account");
        }

        public async Task<IxsaliaWalletAccount> GetIxsaliaWalletAccountAsync(int customerID)
        {
            var billing = await Api.CustomerService.GetCustomerBilling();
            // The primary wallet wins; with neither wallet present the result is null.
            return As<IxsaliaWalletAccount>(billing.PrimaryWalletAccount ?? billing.SecondaryWalletAccount);
        }

        #endregion

        #region Web pages, banners, audio

        public async Task<string> GetMessageOfTheDayAsync()
        {
            return (await Api.CompanyService.GetRandomMessage()).Content;
        }

        public string GetReplicatedSite()
        {
            // App.Identity must be set; the web alias fills placeholder {0} of the URL setting.
            return string.Format(ApiSettings.ReplicatedSiteURL, App.Identity.WebAlias);
        }

        static WebViewContent WebPage(string title, string url, bool enableNavButtons = true)
        {
            // Every page has the share bar off and may navigate away; back navigation stays on
            // because DisableBackNav is left false.
            return new WebViewContent { Title = title, Url = url, EnableNavButtons = enableNavButtons, EnableShareBar = false, EnableNavAway = true };
        }

        static string Backoffice(string path)
        {
            return ApiSettings.WebViewBaseBackofficeURL + path;
        }

        public WebViewContent GetEnrollmentContentByType(EnrollmentType enrollmentType)
        {
            // The enrollment type's name fills the first placeholder of the URL setting.
            return WebPage(enrollmentType == EnrollmentType.IndependentExecutive ? Labels.CustomerTypeIE : Labels.CustomerTypePC, string.Format(ApiSettings.EnrollmentURL, enrollmentType));
        }

        public WebViewContent GetEventsContent() { return WebPage(Labels.Events, ApiSettings.EventsURL); }
        public WebViewContent GetPersonalCustomersContent() { return WebPage(Labels.PersonalCustomers, Backoffice("customers")); }
        public WebViewContent GetGenealogyContent() { return WebPage(Labels.Genealogy, Backoffice("genealogy")); }
        public WebViewContent GetShopNowContent() { return WebPage(Labels.ShopNow, ApiSettings.ShopURL); }
        public WebViewContent GetViewEZOrderContent() { return WebPage(Labels.EZOrder, Backoffice("autoorders")); }
        public WebViewContent GetEditEZOrderContent(int orderID) { return WebPage(Labels.EZOrder, Backoffice("autoorders/" + orderID)); }
        public WebViewContent GetContactUsContent() { return WebPage(Labels.ContactUs, ApiSettings.ContactUsURL); }
        /// <summary>
        /// The reports URL is signed with the customer id and its hash through FormatReportUrl.
        /// </summary>
        public WebViewContent GetReportsContent(int customerID) { return WebPage(Labels.Reports, FormatReportUrl(ApiSettings.ReportsURL, customerID)); }
        public WebViewContent GetSkinCareContent() { return WebPage("Skin Care", Backoffice("skincare")); }
        public WebViewContent GetProspectingContent() { return WebPage(Labels.Prospecting, ApiSettings.ProspectingURL); }

        public WebViewContent GetProspectingDetailContent(string url)
        {
            var content = WebPage(Labels.Prospecting, url);
            // The one page built here with the share bar switched on.
            content.EnableShareBar = true;
            return content;
        }

        public WebViewContent GetOrderListContent() { return WebPage(Labels.Orders, Backoffice("orders")); }
        public WebViewContent GetLibraryContent() { return WebPage(Labels.Library, ApiSettings.LibraryURL); }
        public WebViewContent GetStarterKitContent() { return WebPage("Starter Kit", Backoffice("starterkit")); }
        public WebViewContent GetBeforeAndAfterContent() { return WebPage("Before and After", Backoffice("beforeandafter")); }

        public async Task<HomePageBanner[]> GetHomePageBanners(int languageID = 0)
        {
            // The country is null when no one is signed in; languageID is passed as given.
            return As<HomePageBanner[]>((await Api.ImageService.GetBanners(App.Identity?.Country, languageID)).ToArray());
        }

        /// <summary>
        /// The phone's player (IAudioService) reports its status with the "AudioFileStatus"
        /// message once asked; with no player nothing plays.
        /// </summary>
        public void GetCurrentAudioFileStatus(Action<StreamingAudioFileStatus> callback)
        {
            // DependencyService gives null when no platform implementation is registered.
            var player = DependencyService.Get<IAudioService>();
            if (player == null)
            {
                callback(new StreamingAudioFileStatus { IsPlaying = false });
                return;
            }
            // A fresh object serves as the subscriber, so each request has its own subscription
            // and unsubscribing removes only this one.
            var subscriber = new object();
            MessagingCenter.Subscribe<IAudioService, StreamingAudioFileStatus>(subscriber, "AudioFileStatus", (sender, status) =>
            {
                // Unsubscribes before calling back, so the callback runs only once even if the
                // player sends more status messages.
                MessagingCenter.Unsubscribe<IAudioService, StreamingAudioFileStatus>(subscriber, "AudioFileStatus");
                callback(status);
            });
            // Asked only after subscribing, so a reply sent while GetStatus runs is not missed.
            player.GetStatus();
        }

        /// <summary>
        /// No call lists audio; the recordings are the reports of the audio type, whose title and
        /// address a streaming file needs.
        /// </summary>
        public async Task<StreamingAudioFile[]> GetAudioFilesAsync()
        {
            var reports = await GetReportsAsync(AudioReportTypeID);
            // Only the title and URL of each report are carried into the streaming file.
            return reports.Select(r => new StreamingAudioFile { Title = r.Title, Url = r.Url }).ToArray();
        }

        #endregion
    }
}
