/*
 * Contract for responses exposing a settable ApiResult as Result.
 */
using ApiResult = ObbeTo.ResponseModels.ApiResult;

namespace TeltaLor.WebService
{
    public interface IApiResponse
    {
        ApiResult Result { set; get; }
    }
}
