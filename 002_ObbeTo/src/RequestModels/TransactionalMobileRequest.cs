/*
 * Wraps a list of ApiRequest objects, such as the charge requests, in one request.
 */
using System.Collections.Generic;

namespace ObbeTo.RequestModels
{
    public class TransactionalMobileRequest
    {

        public TransactionalMobileRequest()
        {
            // The list starts empty so callers can add to it at once.
            this.TransactionRequests = new List<ApiRequest>();
        }

        public List<ApiRequest> TransactionRequests { get; set; }
    }

    
}
