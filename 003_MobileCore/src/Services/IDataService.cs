/*
 * Single data-access contract for the app: login and logout, customer, order, auto-order, lead,
 * calendar, news, item, country, rank, commission, report, payment and audio data, plus web page
 * content. Most members return Tasks; a few, such as GetRankDescription, FormatReportUrl, GetHash,
 * GetReplicatedSite and the Get...Content methods, are synchronous. Methods are keyed mainly by
 * customerID, and several paged lists take an optional page. Lead, Period and AutoOrderSummary are
 * aliased types from a shared namespace.
 */
using TeltaLor.WebService;
using Mobile.Core.Markets;
using Mobile.Core.Models;
using Mobile.Core.Models.PaymentMethods;
using Mobile.Core.ViewModels.Reports;
using AutoOrderSummary = ObbeTo.ResponseModels.AutoOrderSummary;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Lead = ObbeTo.Shared.Lead;
using Period = ObbeTo.Shared.Period;

namespace Mobile.Core.Services
{
    public interface IDataService
    {
        /// <summary>
        /// PrecacheGlobalData and PrecacheCustomerData return void, so callers cannot await their
        /// completion through this contract.
        /// </summary>
        void PrecacheGlobalData();

        void PrecacheCustomerData();

        /// <summary>
        /// Two overloads take one valid subscription ID or an array of them, and both return a bool
        /// Task.
        /// </summary>
        Task<bool> CheckSubscriptionStatus(int customerID, int validSubID);
        Task<bool> CheckSubscriptionStatus(int customerID, int[] validSubIDs);
        /// <summary>
        /// Login takes the HttpClient to use and a CancellationToken; LogoutAsync also takes a
        /// token.
        /// </summary>
        Task<LoginResponse> LoginAsync(string username, string password, HttpClient client, CancellationToken cancellationToken);

        Task LogoutAsync(CancellationToken cancellationToken);

        Task<bool> IsAuthenticatedAsync();

        Task<AutoOrder> GetCustomerFirstAutoOrderAsync(int customerID);
        /// <summary>
        /// page defaults to 0 here and on the other summary lists, but GetDownlineRankScores
        /// defaults to page 1; optional defaults are compiled into each call site, so changing one
        /// requires callers to be rebuilt.
        /// </summary>
        Task<AutoOrderSummary[]> GetCustomerAutoOrderSummariesAsync(int customerID, int page = 0);
        Task<AutoOrder> GetCustomerAutoOrderAsync(int customerID, int autoOrderID);
        Task<Lead> GetLeadAsync(Guid leadID);
        Task<Lead[]> GetLeadsAsync(int customerID);
        Task<Lead> UpdateLeadAsync(Lead lead);
        Task<Lead> InsertLeadAsync(Lead lead);
        Task DeleteLeadAsync(Lead lead);
        Task<CompanyNewsItem[]> GetCompanyNewsSummariesAsync(int customerID);
        Task<CompanyNewsItem> GetCompanyNewsItemAsync(int customerID, int companyNewsItemID);
        /// <summary>
        /// Two overloads: one takes batchSize, 50 by default, and an optional startDate, the other
        /// a maxAge TimeSpan.
        /// </summary>
        Task<CustomerWallItem[]> GetCustomerWallItemsAsync(int customerID, int batchSize = 50, DateTime? startDate = null);
        Task<CustomerWallItem[]> GetCustomerWallItemsAsync(int customerID, TimeSpan maxAge);
        Task<CalendarItem> GetCalendarItemAsync(int calendarItemID);
        Task<List<Calendar>> GetCalendarsAsync(int customerID);
        Task<List<CalendarItem>> GetCalendarItemsAsync(int customerID, DateTime startDate, DateTime endDate);
        Task<CalendarItem> UpdateCalendarItemAsync(CalendarItem calendarEvent);
        Task<CalendarItem> InsertCalendarEventAsync(CalendarItem calendarEvent);
        Task DeleteEventAsync(CalendarItem calendarItem);

        Task<OrderSummary[]> GetCustomerOrderSummariesAsync(int customerID, int page = 0);
        Task<Order> GetCustomerOrderAsync(int customerID, int orderID);

        /// <summary>
        /// CalculateOrderAsync needs an order configuration, the cart items and an address;
        /// shipMethodID and customerID are optional and default to null.
        /// </summary>
        Task<CalculatedOrder> CalculateOrderAsync(IOrderConfiguration configuration, IShoppingCartItem[] items, Address address, int? shipMethodID = null, int? customerID = null);
        Task<WebCategory[]> GetItemCategoriesAsync(int categoryID);
        Task<ItemSummary[]> GetItemSummariesAsync(int categoryID);
        /// <summary>
        /// Single and batch item lookups both take an IOrderConfiguration, for example Orders or
        /// AutoOrders from IMarketConfiguration.
        /// </summary>
        Task<Item> GetItemAsync(int itemID, IOrderConfiguration configuration);
        Task<Item[]> GetItemsAsync(int[] itemIDs, IOrderConfiguration configuration);
        /// <summary>
        /// Regions come back either as a CountryRegionCollection or as a CountryRegion array for a
        /// country code.
        /// </summary>
        Task<CountryRegionCollection> GetCountryRegionsAsync(string countryCode);
        Task<Country[]> GetCountriesAsync();
        Task<CountryRegion[]> GetRegionsAsync(string countryCode);

        /// <summary>
        /// Enroller and sponsor are opt-in flags, both false by default.
        /// </summary>
        Task<Customer> GetCustomerAsync(int customerID, bool includeEnroller = false, bool includeSponsor = false);
        Task UpdateCustomerAsync(UpdateCustomerRequest request);

        Task<CustomerSite> GetCustomerSiteAsync(int customerID);
        Task<decimal> GetLoyaltyRewardDollars(int customerID);
        Task<int> GetBinaryParent(int customerID);
        Task<int> GetDownlineCustomers(int customerID);
        Task<bool> UpdateWebAlias(string webAlias);

        /// <summary>
        /// Volume and paid-rank queries take a period type and a nullable periodID that defaults to
        /// null.
        /// </summary>
        Task<VolumeCollection> GetCustomerVolumesAsync(int customerID, int periodTypeID, int? periodID = null);
        Task<Rank> GetRankAsync(int rankID);
        Task<Rank[]> GetRanksAsync();
        string GetRankDescription(int rankID);
        Task<Rank> GetCustomerPaidRankAsync(int customerID, int periodTypeID, int? periodID = null);
        Task<CustomerRankQualification> GetCustomerRankQualificationsAsync(int customerID, int rankID);
        /// <summary>
        /// Paged, with page defaulting to 1 and rowcount to 50.
        /// </summary>
        Task<CustomerRankScore[]> GetDownlineRankScores(int customerID, int page = 1, int rowcount = 50);
        Task<CustomerRankProgress[]> GetCustomerRanksProgress(int customerID);
        Task<CustomerRankProgress[]> TestCustomerRanksProgress(int customerID);
        Task<ICommission[]> GetCustomerCommissionsAsync(int customerID);
        Task<RealTimeCommission[]> GetCustomerRealTimeCommissionsAsync(int customerID);
        Task<HistoricalCommission[]> GetCustomerHistoricalCommissionsAsync(int customerID, int page = 0);
        Task<HistoricalCommissionBonus[]> GetCustomerHistoricalCommissionBonusesAsync(int customerID, int commissionRunID);
        Task<Period[]> GetCustomerPeriodsAsync(List<Period> periods);
		Task<Period> GetCurrentPeriodAsync(int periodTypeID);

        Task<List<ReportDefinition>> GetReportsAsync(int reportTypeID);

        /// <summary>
        /// FormatReportUrl and GetHash are synchronous helpers; GetHash takes a multiplier that
        /// defaults to 1.
        /// </summary>
        string FormatReportUrl(string url, int customerID);

        string GetHash(int value, int multiplier = 1);

        Task SetDefaultCustomerAvatar(int customerID);

        /// <summary>
        /// Payment methods come back as IPaymentMethod, so reaching card, bank or wallet fields
        /// needs a cast to ICreditCard, IBankAccount or IWallet.
        /// </summary>
        Task<IPaymentMethod[]> GetCustomerPaymentMethodsAsync(int customerID);
        Task<DirectDeposit> GetAccountDirectDepositAsync(int customerID);

        /// <summary>
        /// Account updates take request objects and return plain Tasks with no result value.
        /// </summary>
        Task SetAccountDirectDepositAsync(SetAccountDirectDepositRequest request);
        Task SetAccountCreditCardTokenAsync(SetAccountCreditCardTokenRequest request);
        Task SetAccountCheckingAsync(SetAccountCheckingRequest request);

        Task<IxsaliaWalletAccount> GetIxsaliaWalletAccountAsync(int customerID);

        Task<string> GetMessageOfTheDayAsync();
        string GetReplicatedSite();
        /// <summary>
        /// Web view content builders are synchronous; GetEditEZOrderContent, GetReportsContent and
        /// GetProspectingDetailContent take an order ID, customer ID or URL.
        /// </summary>
        WebViewContent GetEnrollmentContentByType(EnrollmentType enrollmentType);
        WebViewContent GetEventsContent();
        WebViewContent GetPersonalCustomersContent();
        WebViewContent GetGenealogyContent();
        WebViewContent GetShopNowContent();
        WebViewContent GetViewEZOrderContent();
        WebViewContent GetEditEZOrderContent(int orderID);
        WebViewContent GetContactUsContent();
        WebViewContent GetReportsContent(int customerID);
        WebViewContent GetSkinCareContent();
        WebViewContent GetProspectingContent();
        WebViewContent GetProspectingDetailContent(string url);
        WebViewContent GetOrderListContent();
        WebViewContent GetLibraryContent();
        WebViewContent GetStarterKitContent();
        Task<HomePageBanner[]> GetHomePageBanners(int languageID = 0);
        WebViewContent GetBeforeAndAfterContent();
        /// <summary>
        /// Audio status comes through a callback rather than a Task, while GetAudioFilesAsync is
        /// awaited.
        /// </summary>
        void GetCurrentAudioFileStatus(Action<Services.Audio.StreamingAudioFileStatus> callback);
        Task<Audio.StreamingAudioFile[]> GetAudioFilesAsync();
    }
}
