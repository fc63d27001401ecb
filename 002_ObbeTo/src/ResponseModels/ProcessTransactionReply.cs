/*
 * Holds its own Result alongside an array of nested per-transaction ApiResponse replies.
 */
namespace ObbeTo.ResponseModels
{
    public class ProcessTransactionReply: ApiResponse
    {
        public ApiResponse[] TransactionResponses { get; set; }
    }
}
