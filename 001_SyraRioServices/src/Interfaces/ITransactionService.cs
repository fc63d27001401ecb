using System.Threading.Tasks;
using ObbeTo.RequestModels;
using ObbeTo.ResponseModels;

namespace SyraRio.Interfaces
{
    /// <summary>
    /// Calls of TransactionService; see that class for paths and fallbacks.
    /// </summary>
    public interface ITransactionService
    {
        Task<ProcessTransactionReply> ProcessTransaction(TransactionalMobileRequest input);
    }
}
