
/*
 * Plain request classes for lookups, each holding two integer inputs such as customer IDs, a
 * placement ID or a grace period.
 */
namespace Mobile.Core.Models
{
	// Custom Compression Lookups
	public class GetBottomTreeNodeRequest
	{
		public int TopCustomerID { get; set; }
		public int PlacementID { get; set; }
	}
	public class GetCustomerWaitingRoomRequest
	{
		public int CustomerID { get; set; }
		public int GracePeriod { get; set; }
	}
	public class GetUplineRequest
	{
		public int TopCustomerID { get; set; }
		public int BottomCustomerID { get; set; }
	}
}
