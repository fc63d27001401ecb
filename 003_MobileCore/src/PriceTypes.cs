/*
 * Integer price type IDs 1 to 5; zero matches no price type.
 */
namespace Mobile.Core
{
    public static class PriceTypes
    {
        public const int Retail = 1;
        public const int PreferredCustomer = 2;
        public const int Wholesale = 3;
        public const int Employee = 4;
        public const int Vendor = 5;
    }
}
