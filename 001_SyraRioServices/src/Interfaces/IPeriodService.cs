using System.Threading.Tasks;
using ObbeTo.Shared;

namespace SyraRio.Interfaces
{
    /// <summary>
    /// Calls of PeriodService; see that class for paths and fallbacks.
    /// </summary>
    public interface IPeriodService
    {
        Task<Period[]> GetCustomerPeriods(int[] periodIDs, int[] periodTypeIds);
        Task<Period> GetCurrentPeriod(int periodTypeId);
    }
}
