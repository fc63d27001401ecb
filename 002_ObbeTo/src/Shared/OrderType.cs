/*
 * Order sources with explicit values, including negative ones and one value that two names share.
 */
namespace ObbeTo.Shared
{
    public enum OrderType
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
        /// <summary>
        /// Other1 has the same value as ChildOrder, 13, so a stored 13 compares equal to both
        /// names.
        /// </summary>
        Other1 = 13,
        /// <summary>
        /// The values from -1 to -3 lie outside the 0–13 range used by the named sources.
        /// </summary>
        Other2 = -1,
        Other3 = -2,
        Other4 = -3,
    }
}
