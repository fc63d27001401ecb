/*
 * Integer customer type IDs numbered 1 to 6; no type uses 0, so a zero value matches none.
 */
namespace Mobile.Core
{
    public static class CustomerTypes
    {
        public const int RetailCustomer = 1;
        public const int PreferredCustomer = 2;
        public const int PreferredCustomerG = 3;
        public const int IndependentExecutive = 4;
        public const int Vendor = 5;
        public const int Employee = 6;
    }
}
