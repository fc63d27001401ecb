/*
 * Integer order type IDs 1 through 13; the same numbers appear in TeltaLor.WebService.OrderType,
 * where RecurringOrder corresponds to AutoOrder at 4 and WebRecurringOrder to WebAutoOrder at 9.
 */
namespace Mobile.Core
{
    public static class OrderTypes
    {
        public const int CustomerService = 1;
        public const int ShoppingCart = 2;
        public const int WebWizard = 3;
        public const int RecurringOrder = 4;
        public const int Import = 5;
        public const int BackOrder = 6;
        public const int ReplacementOrder = 7;
        public const int ReturnOrder = 8;
        public const int WebRecurringOrder = 9;
        public const int TicketSystem = 10;
        public const int APIOrder = 11;
        public const int BackOrderParentNoShip = 12;
        public const int ChildOrder = 13;
    }
}
