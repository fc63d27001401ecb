/*
 * Declares the customer calls: profile read and update, replicated site read and change, wall
 * items, billing, one subscription, and the binary parent id.
 */
using System.Threading.Tasks;
using ObbeTo.RequestModels;
using ObbeTo.ResponseModels;

namespace SyraRio.Interfaces
{
    /// <summary>
    /// Calls of CustomerService; see that class for paths and fallbacks.
    /// </summary>
    public interface ICustomerService
    {
        /// <summary>
        /// customerId defaults to null, so callers may leave it out.
        /// </summary>
        Task<GetCustomersReply> GetCustomers(int? customerId = null);
        /// <summary>
        /// Both setters return only a bool, so a failure reason does not reach the caller.
        /// </summary>
        Task<bool> UpdateCustomer(UpdateCustomerMobileRequest input);
        Task<GetCustomerSiteReply> GetCustomerSite();
        Task<bool> SetCustomerSite(SetCustomerSiteMobileRequest input);
        Task<GetCustomerWallReply> GetCustomerWallItems();
        Task<GetCustomerBillingReply> GetCustomerBilling();
        Task<GetSubscriptionReply> GetSubscription(int subscriptionId);
        Task<int> GetBinaryParent();
    }
}
