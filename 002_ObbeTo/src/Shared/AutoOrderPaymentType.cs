namespace ObbeTo.Shared
{
    /// <summary>
    /// How an auto order is paid. Numbering starts at 1, so the zero default matches no named type.
    /// </summary>
    public enum AutoOrderPaymentType
    {
        PrimaryCreditCard = 1,
        SecondaryCreditCard = 2,
        CheckingAccount = 3,
        WillSendPayment = 4,
        BankDraft = 5,
        PrimaryWalletAccount = 6,
        SecondaryWalletAccount = 7
    }
}
