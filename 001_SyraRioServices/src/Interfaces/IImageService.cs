using System.Collections.Generic;
using System.Threading.Tasks;
using ObbeTo.ResponseModels;

namespace SyraRio.Interfaces
{
    /// <summary>
    /// Calls of ImageService; see that class for paths and fallbacks.
    /// </summary>
    public interface IImageService
    {
        Task<bool> SetAvatar(byte[] bytes);
        Task<IEnumerable<Banner>> GetBanners(string countryCode, int languageID = 0);
    }
}
