using System.Threading.Tasks;
using ObbeTo.ResponseModels;

namespace SyraRio.Interfaces
{
    /// <summary>
    /// Calls of LoginService; see that class for paths and fallbacks.
    /// </summary>
    public interface ILoginService
    {
        Task<LoginReply> Login(string username, string password);
        Task<int> GetId();
        Task<bool> DeAuth(string token);
        Task<JwtExpirationReply> JwtExpiration(string token);
        Task<bool> IsCompatible(string version, string operatingSystem);
    }
}
