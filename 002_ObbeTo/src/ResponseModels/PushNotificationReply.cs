/*
 * Identifies a customer and a company by their int ids.
 */
namespace ObbeTo.ResponseModels
{
    public class PushNotificationReply
    {
        public int CustomerID { get; set; }
        public int CompanyID { get; set; }
    }
}
