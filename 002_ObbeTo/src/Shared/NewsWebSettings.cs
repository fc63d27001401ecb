/*
 * Web news access, where AccessAvailable is 0 and therefore the default.
 */
namespace ObbeTo.Shared
{
    public enum NewsWebSettings
    {
        AccessAvailable,
        AccessNotAvailable,
    }
}
