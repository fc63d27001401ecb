/*
 * Base status flags for a payment method plus its PaymentMethodType slot.
 */
namespace Mobile.Core.Models
{
    public interface IPaymentMethod
    {
        bool IsComplete { get; }
        bool IsValid { get; }
        bool IsTestPaymentMethod { get; }
        bool IsPartiallyComplete { get; }
        PaymentMethodType PaymentMethodType { get; }
    }
}
