/*
 * Implements IApiManager as one authenticated HttpClient, fixed to a base URL and bearer token at
 * construction, plus a set of service objects that all send their requests through it. Each
 * service is built on first access to its property and kept in a field, so later reads return that
 * same object. Services never get their own client, so the base address and authorization header
 * set in the constructor apply to every one of them.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;

using SyraRio.Interfaces;
using SyraRio.Services;

namespace SyraRio
{
    /// <summary>
    /// Callers hold one instance and reach each area of the API through its property, never
    /// constructing services directly.
    /// </summary>
    public class SolneniaMobileApi : IApiManager
    {
        /// <summary>
        /// Created once in the constructor and passed to each service; it is the only state the
        /// services share through this class.
        /// </summary>
        private readonly HttpClient _client;
        /// <summary>
        /// These fields start null and are filled only by the matching property getter, so a
        /// service that is never read is never created.
        /// </summary>
        private IAccountService _accountService;
        private IAutoOrderService _autoOrderService;
        private ICommissionsService _commissionsService;
        private ICompanyService _companyService;
        private ICustomerService _customerService;
        private IEventsService _eventsService;
        private IItemsService _itemsService;
        private ILeadsService _leadsService;
        private ILoginService _loginService;
        private IOrdersService _ordersService;
        private IPaymentService _paymentService;
        private IPeriodService _periodService;
        private IRanksService _ranksService;
        private IRegionsService _regionsService;
        private IReportingService _reportingService;
        private ITransactionService _transactionService;
        private IImageService _imageService;
        private IPushNotificationService _pushNotificationService;

        /// <summary>
        /// new Uri throws for a null or non-absolute baseUrl, so a bad address fails here rather
        /// than on the first request.
        /// </summary>
        public SolneniaMobileApi(string authToken,
                               string baseUrl)
        {
            _client = new HttpClient { BaseAddress = new Uri(baseUrl) };
            // The token is fixed for the life of this instance; every service shares these default
            // headers, so a new token means building a new SolneniaMobileApi.
            _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", authToken);
        }

        public IAccountService AccountService
        {
            // The first read finds the field null, so the right side of ?? creates the service,
            // stores it, and the assignment's value is returned; later reads return the stored
            // object without creating another.
            get { return _accountService ?? (_accountService = new AccountService(_client)); }
        }

        public IAutoOrderService AutoOrderService
        {
            get { return _autoOrderService ?? (_autoOrderService = new AutoOrderService(_client)); }
        }

        public ICommissionsService CommissionsService
        {
            get { return _commissionsService ?? (_commissionsService = new CommissionsService(_client)); }
        }

        public ICompanyService CompanyService
        {
            get { return _companyService ?? (_companyService = new CompanyService(_client)); }
        }

        public ICustomerService CustomerService
        {
            get { return _customerService ?? (_customerService = new CustomerService(_client)); }
        }

        public IEventsService EventsService
        {
            get { return _eventsService ?? (_eventsService = new EventsService(_client)); }
        }

        public IItemsService ItemsService
        {
            get { return _itemsService ?? (_itemsService = new ItemsService(_client)); }
        }

        public ILeadsService LeadsService
        {
            get { return _leadsService ?? (_leadsService = new LeadsService(_client)); }
        }

        public ILoginService LoginService
        {
            get { return _loginService ?? (_loginService = new LoginService(_client)); }
        }

        public IOrdersService OrdersService
        {
            get { return _ordersService ?? (_ordersService = new OrdersService(_client)); }
        }

        public IPaymentService PaymentService
        {
            get { return _paymentService ?? (_paymentService = new PaymentService(_client)); }
        }

        public IPeriodService PeriodService
        {
            get { return _periodService ?? (_periodService = new PeriodService(_client)); }
        }

        public IRanksService RanksService
        {
            get { return _ranksService ?? (_ranksService = new RanksService(_client)); }
        }

        public IRegionsService RegionsService
        {
            get { return _regionsService ?? (_regionsService = new RegionsService(_client)); }
        }

        public IReportingService ReportingService
        {
            get { return _reportingService ?? (_reportingService = new ReportingService(_client)); }
        }

        public ITransactionService TransactionService
        {
            get { return _transactionService ?? (_transactionService = new TransactionService(_client)); }
        }

        public IImageService ImageService
        {
            get { return _imageService ?? (_imageService = new ImageService(_client)); }
        }

        public IPushNotificationService PushNotificationService
        {
            // The same lazy pattern as the other getters, so a push notification service exists
            // only once this property has been read.
            get { return _pushNotificationService ?? (_pushNotificationService = new PushNotificationService(_client)); }
        }
    }
}
