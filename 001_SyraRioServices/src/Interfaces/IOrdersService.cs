/*
 * Declares order calls: price an order, create an order or auto order, change either status, and
 * read one order or a page of summaries.
 */
using System;
using System.Threading.Tasks;
using ObbeTo.RequestModels;
using ObbeTo.ResponseModels;

namespace SyraRio.Interfaces
{
    /// <summary>
    /// Calls of OrdersService; see that class for paths and fallbacks.
    /// </summary>
    public interface IOrdersService
    {
        Task<CalculateOrderReply> CalculateOrder(CalculateOrderMobileRequest input);
        Task<CreateOrderReply> CreateOrder(CreateOrderMobileRequest input);
        /// <summary>
        /// The request extends CreateOrderMobileRequest with Frequency, StartDate and Description.
        /// </summary>
        Task<CreateAutoOrderReply> CreateAutoOrder(CreateAutoOrderMobileRequest input);
        Task<ApiResult> ChangeAutoOrderStatus(ChangeAutoOrderStatusMobileRequest input);
        Task<ApiResult> ChangeOrderStatus(ChangeOrderStatusMobileRequest input);
        Task<OrderReply> GetCustomerOrder(int orderId);
        /// <summary>
        /// Both arguments are optional: page defaults to 0 and startDate to null.
        /// </summary>
        Task<OrderSummaryReply[]> GetCustomerOrderSummaries(int page = 0, DateTime? startDate = null);
    }
}
