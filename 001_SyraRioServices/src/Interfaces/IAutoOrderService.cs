using System.Collections.Generic;
using System.Threading.Tasks;
using ObbeTo.ResponseModels;

namespace SyraRio.Interfaces
{
    /// <summary>
    /// Calls of AutoOrderService; see that class for paths and fallbacks.
    /// </summary>
    public interface IAutoOrderService
    {
        Task<IEnumerable<AutoOrderSummary>> GetAutoOrderSummaries(int page = 0);
        Task<AutoOrderReply> GetCustomerAutoOrder(int autoOrderId);
    }
}
