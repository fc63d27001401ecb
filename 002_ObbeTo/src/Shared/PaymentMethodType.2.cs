namespace ObbeTo.Shared
{
    /// <summary>
    /// IsNew marks kinds entered fresh rather than stored; values are implicit from zero.
    /// </summary>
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
        NewWallet
    }
}
