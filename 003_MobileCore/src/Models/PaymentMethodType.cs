/*
 * Payment slots numbered 0 to 7 by position; IsNew(true) tags the three New slots.
 */
namespace Mobile.Core.Models
{
    public enum PaymentMethodType
    {
        PrimaryCreditCard,
        SecondaryCreditCard,

        [IsNew(true)]
        NewCreditCard,

        PrimaryBankAccount,

        [IsNew(true)]
        NewBankAccount,

        PrimaryWallet,
        SecondaryWallet,

        [IsNew(true)]
        NewWallet,
    }
}
