/*
 * Same members as the ResultStatus in ResponseModels; files that import both namespaces must
 * qualify the name.
 */
namespace ObbeTo.Shared
{
    public enum ResultStatus
    {
        Success,
        Failure
    }
}
