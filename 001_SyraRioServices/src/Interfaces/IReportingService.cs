using System.Threading.Tasks;
using ObbeTo.ResponseModels;

namespace SyraRio.Interfaces
{
    /// <summary>
    /// Calls of ReportingService; see that class for paths and fallbacks.
    /// </summary>
    public interface IReportingService
    {
        Task<ReportDefinitionReply[]> GetReports(int reportTypeId);
    }
}
