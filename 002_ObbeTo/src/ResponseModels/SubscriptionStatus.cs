/*
 * Subscription lookup states, where NotFound is 0 and so is the default.
 */
namespace ObbeTo.ResponseModels
{
    public enum SubscriptionStatus
    {
        NotFound,
        Active,
        Expired,
        Cancelled
    }
}
