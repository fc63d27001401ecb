/*
 * Enumerations for the web service layer; most rely on implicit numbering from zero, so member
 * order sets each value and reordering changes the numbers.
 */
namespace TeltaLor.WebService
{
    public enum AccountCreditCardType
    {
        Primary,
        Secondary,
    }

    public enum AccountWalletType
    {
        Primary,
        Secondary,
    }

    public enum AutoOrderStatusType
    {
        Active,
        Inactive,
        Deleted,
    }

    public enum BankAccountType
    {
        CheckingPersonal,
        CheckingBusiness,
        SavingsPersonal,
        SavingsBusiness,
    }

    public enum DepositAccountType
    {
        Checking,
        Saving,
        Business,
        Personal
    }

    /// <summary>
    /// Unknown is the zero default, so an unset Gender reads as Unknown.
    /// </summary>
    public enum Gender
    {
        Unknown,
        Male,
        Female
    }
    public enum NewsCompanySettings
    {
        AccessAllUsers,
        AccessByDepartment,
        AccessNotAvailable,
    }

    public enum NewsWebSettings
    {
        AccessAvailable,
        AccessNotAvailable,
    }

    /// <summary>
    /// Positions match the OrderStatuses constants, 0 for Incomplete through 10 for
    /// PendingInventory.
    /// </summary>
    public enum OrderStatusType
    {
        Incomplete,
        Pending,
        CCDeclined,
        ACHDeclined,
        Canceled,
        CCPending,
        ACHPending,
        Accepted,
        Printed,
        Shipped,
        PendingInventory
    }

    /// <summary>
    /// Implicit values run 0 to 13 and match OrderTypes; Other1 is explicitly 13, the same value as
    /// ChildOrder, so the two compare equal and ToString on 13 may print either name.
    /// </summary>
    public enum OrderType
    {
        Default,
        CustomerService,
        ShoppingCart,
        WebWizard,
        AutoOrder,
        Import,
        BackOrder,
        ReplacementOrder,
        ReturnOrder,
        WebAutoOrder,
        TicketSystem,
        APIOrder,
        BackOrderParent,
        ChildOrder,
        Other1 = 13,
        /// <summary>
        /// The remaining members are negative, outside the 0 to 13 range above.
        /// </summary>
        Other2 = -1,
        Other3 = -2,
        Other4 = -3
    }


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
        /// Other100 takes the implicit value 7, not 100.
        /// </summary>
        Other100
    }

    public enum ResultStatus
    {
        Success,
        Failure
    }

    /// <summary>
    /// SSN is 0 and EIN is 1; each OtherTypeN has the value N minus 1, e.g. OtherType3 is 2 and
    /// OtherType20 is 19.
    /// </summary>
    public enum TaxIDType
    {
        SSN,
        EIN,
        OtherType3,
        OtherType4,
        OtherType5,
        OtherType6,
        OtherType7,
        OtherType8,
        OtherType9,
        OtherType10,
        OtherType11,
        OtherType12,
        OtherType13,
        OtherType14,
        OtherType15,
        OtherType16,
        OtherType17,
        OtherType18,
        OtherType19,
        OtherType20
    }
}
