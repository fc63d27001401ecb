/*
 * Integer recurrence frequency IDs 1 through 11; numeric order does not follow interval length,
 * e.g. BiMonthly is 7 while Monthly is 3.
 */
namespace Mobile.Core
{
    public static class FrequencyTypes
    {
        public const int Weekly = 1;
        public const int EveryTwoWeeks = 2;
        public const int Monthly = 3;
        public const int Quarterly = 4;
        public const int TwiceaYear = 5;
        public const int Yearly = 6;
        public const int BiMonthly = 7;
        public const int Every4Weeks = 8;
        public const int Every6Weeks = 9;
        public const int Every8Weeks = 10;
        public const int Every12Weeks = 11;
    }
}
