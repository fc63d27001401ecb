/*
 * Has no access modifier, so it is internal, and names a point account by ID and customer ID.
 */
namespace ObbeTo.RequestModels
{
    class GetPointAccountRequest
    {
        public int PointAccountID { get; set; }
        public int CustomerID { get; set; }
    }
}
