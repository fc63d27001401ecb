using System.Threading.Tasks;
using ObbeTo.ResponseModels;

namespace SyraRio.Interfaces
{
    /// <summary>
    /// Calls of RegionsService; see that class for paths and fallbacks.
    /// </summary>
    public interface IRegionsService
    {
        Task<RegionsReply[]> GetRegions(string countryCode);
        Task<CountryReply[]> GetCountries();
    }
}
