/*
 * Pairs a subscription id with its description; plain data with no behavior.
 */
namespace ObbeTo.ResponseModels
{
    public class CustomerSubscriptionReply
    {
        public int SubscriptionId { get; set; }
        public string SubscriptionDescription { get; set; }
    }
}
