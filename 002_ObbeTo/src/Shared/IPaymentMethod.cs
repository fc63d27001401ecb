/*
 * Lets code check a payment method's readiness and kind without knowing its concrete type.
 */
namespace ObbeTo.Shared
{
    public interface IPaymentMethod
    {
        bool IsComplete { get; }
        bool IsValid { get; }
        PaymentMethodType PaymentMethodType { get;  }
    }
}
