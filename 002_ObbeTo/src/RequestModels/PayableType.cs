/*
 * Ways a payable amount can be disbursed, numbered 0 through 7.
 */
namespace ObbeTo.RequestModels
{
    public enum PayableType
    {
        Check,
        WireTransfer,
        PaymentCard,
        DirectDeposit,
        OnHold,
        BankWire,
        DebitCardHold,
        /// <summary>
        /// Despite its name, Other100 has the implicit value 7, not 100.
        /// </summary>
        Other100
    }
}
