/*
 * Lifecycle states of a recurring order, Active being 0.
 */
namespace ObbeTo.Shared
{
    public enum AutoOrderStatusType
    {
        Active,
        Inactive,
        Deleted,
    }
}
