/*
 * Integer point account IDs 1 to 6, one per currency; each suffix matches a CurrencyCodes value in
 * uppercase.
 */
namespace Mobile.Core
{
    public static class PointAccounts
    {
        public const int LoyaltyRewardDollarsUSD = 1;
        public const int LoyaltyRewardDollarsMXP = 2;
        public const int LoyaltyRewardDollarsCOP = 3;
        public const int LoyaltyRewardDollarsCAD = 4;
        public const int LoyaltyRewardDollarsNZD = 5;
        public const int LoyaltyRewardDollarsPEN = 6;
    }
}
