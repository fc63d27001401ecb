using System.Threading.Tasks;
using ObbeTo.ResponseModels;
using ObbeTo.Shared;

namespace SyraRio.Interfaces
{
    /// <summary>
    /// Calls of RanksService; see that class for paths and fallbacks.
    /// </summary>
    public interface IRanksService
    {
        Task<Rank> GetRank(int rankId);
        Task<Rank[]> GetRanks();
        Task<CustomerRankScoreReply[]> GetDownlineRankScores(int customerId, int periodTypeId, int periodId, int rowCount);
        Task<CustomerRankProgressReply[]> GetCustomerRanksProgress(int customerId, int periodTypeId, int periodId);
    }
}
