/*
 * Plain data classes: a subscription's ID and description, extended for one customer with start
 * and expiration dates and an expired flag.
 */
using System;

namespace Mobile.Core.Models
{
	public class CustomerSubscription : Subscription
	{
		public int CustomerID { get; set; }
		public DateTime StartDate { get; set; }
		public DateTime ExpirationDate { get; set; }
		public bool IsExpired { get; set; }
	}

	public class Subscription
	{
		public int SubscriptionID { get; set; }
		public string SubscriptionDescription { get; set; }
	}
}
