/*
 * Card payment method with billing address and read-only ExpirationDate and IsExpired; members
 * shared with both bases, like IsComplete, need one implementation.
 */
using System;

namespace Mobile.Core.Models
{
    public interface ICreditCard : IPaymentMethod, IAutoOrderPaymentMethod
    {
        CreditCardType Type { get; set; }

        string NameOnCard { get; set; }
        string CardNumber { get; set; }
        int ExpirationMonth { get; set; }
        int ExpirationYear { get; set; }

        string CVV { get; set; }

        int[] AutoOrderIDs { get; set; }

        Address BillingAddress { get; set; }

        DateTime ExpirationDate { get; }
        bool IsExpired { get; }
    }
}
