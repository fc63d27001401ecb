/*
 * Gives derived replies a Result that starts as Failure with an empty error array, so success must
 * be set explicitly.
 */
namespace ObbeTo.ResponseModels
{
    public abstract class ApiResponse
    {
        protected ApiResponse()
        {
            Result = new ApiResult
            {
                Status = ResultStatus.Failure,
                Errors = new string[]{ }
            };
        }
        public ApiResult Result { get; set; }
    }
}
