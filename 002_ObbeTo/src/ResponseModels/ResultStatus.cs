/*
 * Outcome of a response, where an unset value reads as Success (0).
 */
namespace ObbeTo.ResponseModels
{
    public enum ResultStatus
    {
        Success,
        Failure
    }
}
