/*
 * Declares the commission queries: volumes, rank qualifications, real-time commissions and their
 * bonus detail, subscriptions, paid history with its bonuses, and current earnings.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObbeTo.ResponseModels;

namespace SyraRio.Interfaces
{
    /// <summary>
    /// Calls of CommissionsService; see that class for paths and fallbacks.
    /// </summary>
    public interface ICommissionsService
    {
        Task<GetVolumesReply> GetVolumes(int periodType, int? periodId, int? customerId);
        /// <summary>
        /// periodId and rankGroupId default to null, so callers may leave them out.
        /// </summary>
        Task<GetRankQualificationsReply> GetRankQualifications(int customerId, int periodType, int rankId, string cultureCode, int? periodId = null, int? rankGroupId = null);
        Task<GetRealTimeComissionsReply> GetRealTimeComissions();
        Task<GetRealTimeCommissionDetailReply> GetRealTimeCommissionDetail(int periodType, int periodId, int bonusId);
        Task<CustomerSubscriptionReply[]> GetCustomerSubscriptions();
        /// <summary>
        /// page defaults to 0, the first page.
        /// </summary>
        Task<HistoricalCommissionReply[]> GetCustomerHistoricalCommissions(int page = 0);
        Task<Dictionary<string, decimal>> GetCurrentEarnings();
        /// <summary>
        /// commissionRunId is the CommissionRunID of a HistoricalCommissionReply from
        /// GetCustomerHistoricalCommissions.
        /// </summary>
        Task<HistoricalCommissionsBonusReply[]> GetCustomerHistoricalCommissionBonuses(int commissionRunId);
    }
}
