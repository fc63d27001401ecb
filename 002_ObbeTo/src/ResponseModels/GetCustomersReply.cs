/*
 * Holds customer records and a separate RecordCount not tied to the array.
 */
namespace ObbeTo.ResponseModels
{
    public class GetCustomersReply
    {
        public CustomerReply[] Customers { get; set; }
        public int RecordCount { get; set; }
    }
}
