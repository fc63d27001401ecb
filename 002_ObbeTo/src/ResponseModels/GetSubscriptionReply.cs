/*
 * Reports a subscription's status and its start and expiry dates.
 */
using System;

namespace ObbeTo.ResponseModels
{
    public class GetSubscriptionReply
    {
        public SubscriptionStatus Status { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime ExpireDate { get; set; }
    }
}
