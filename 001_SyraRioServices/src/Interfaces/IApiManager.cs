/*
 * Exposes one service per area of the API as 18 read-only properties, so callers reach every
 * remote call through a single object.
 */
namespace SyraRio.Interfaces
{
    /// <summary>
    /// Hands out one service per area of the API; SolneniaMobileApi builds them over one client.
    /// </summary>
    public interface IApiManager
    {
        /// <summary>
        /// Every member is get-only, so code holding an IApiManager can read the services but
        /// cannot replace them.
        /// </summary>
        IAccountService AccountService { get; }
        IAutoOrderService AutoOrderService { get; }
        ICommissionsService CommissionsService { get; }
        ICompanyService CompanyService { get; }
        ICustomerService CustomerService { get; }
        IEventsService EventsService { get; }
        IItemsService ItemsService { get; }
        ILeadsService LeadsService { get; }
        ILoginService LoginService { get; }
        IOrdersService OrdersService { get; }
        IPaymentService PaymentService { get; }
        IPeriodService PeriodService { get; }
        IRanksService RanksService { get; }
        IRegionsService RegionsService { get; }
        IReportingService ReportingService { get; }
        ITransactionService TransactionService { get; }
        IImageService ImageService { get; }
        IPushNotificationService PushNotificationService { get; }
    }
}
