/*
 * Abstract base for requests that TransactionalMobileRequest can hold in its list.
 */
namespace ObbeTo.RequestModels
{
    public abstract class ApiRequest
    {

        protected ApiRequest()
        {
        }
    }
}
