using System.Threading.Tasks;

namespace Mobile.Core.Services
{
    /// <summary>
    /// The avatar calls, handed on to the API's image service and the data service.
    /// </summary>
    public static class TeltaLorService
    {
        public static Task<bool> SetCustomerAvatar(byte[] bytes)
        {
            return App.ExigoMobileApi.ImageService.SetAvatar(bytes);
        }

        public static Task SetDefaultCustomerAvatar(int customerID)
        {
            return App.DataService.SetDefaultCustomerAvatar(customerID);
        }
    }
}
