/*
 * Holds a customer's id and first and last name, without an ApiResult.
 */
namespace ObbeTo.ResponseModels
{
    public class AuthenticateCustomerReply
    {
        public int CustomerId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
    }
}
