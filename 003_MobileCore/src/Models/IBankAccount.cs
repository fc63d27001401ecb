/*
 * Bank account payment method; IsComplete, IsValid and AutoOrderIDs appear in both bases, and one
 * implementing member serves each.
 */
namespace Mobile.Core.Models
{
    public interface IBankAccount : IPaymentMethod, IAutoOrderPaymentMethod
    {
        BankAccountType Type { get; set; }

        string NameOnAccount { get; set; }
        string BankName { get; set; }
        string AccountNumber { get; set; }
        string RoutingNumber { get; set; }

        Address BillingAddress { get; set; }

        int[] AutoOrderIDs { get; set; }
    }
}
