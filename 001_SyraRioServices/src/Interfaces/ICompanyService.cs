using System.Threading.Tasks;
using ObbeTo.ResponseModels;

namespace SyraRio.Interfaces
{
    /// <summary>
    /// Calls of CompanyService; see that class for paths and fallbacks.
    /// </summary>
    public interface ICompanyService
    {
        Task<GetCompanyNewsReply> GetCompanyNews();
        Task<GetCompanyNewsItemReply> GetCompanyNewsItem(int newsId);
        Task<GetRandomMessageReply> GetRandomMessage();
    }
}
