/*
 * Order type codes; ChildOrder and Other1 share 13, so the value 13 matches both names, and Other2
 * to Other4 take -1 to -3.
 */
namespace Mobile.Core.Models
{
    public enum ExigoOrderType
    {
        Default = 0,
        CustomerService = 1,
        ShoppingCart = 2,
        WebWizard = 3,
        AutoOrder = 4,
        Import = 5,
        BackOrder = 6,
        ReplacementOrder = 7,
        ReturnOrder = 8,
        WebAutoOrder = 9,
        TicketSystem = 10,
        APIOrder = 11,
        BackOrderParent = 12,
        ChildOrder = 13,
        Other1 = 13,
        Other2 = -1,
        Other3 = -2,
        Other4 = -3
    }
}
