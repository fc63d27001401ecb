/*
 * Subscription lookup states, with NotFound as zero, and subscription product IDs.
 */
namespace Mobile.Core
{
    public enum SubscriptionStatus
    {
        NotFound,
        Active,
        Expired,
        Cancelled
    }

    public static class Subscriptions
    {
        public const int MyIxsaliaPro = 1;
    }
}
