/*
 * Lists payment or delivery intervals; the values run from Weekly as 0 through EveryTwelveWeeks as
 * 10.
 */
namespace ObbeTo.RequestModels
{
    public enum FrequencyType
    {
        Weekly,
        BiWeekly,
        Monthly,
        BiMonthly,
        Quarterly,
        SemiYearly,
        Yearly,
        /// <summary>
        /// The four-week-based intervals come after Yearly, so they take values 7 to 10.
        /// </summary>
        EveryFourWeeks,
        EverySixWeeks,
        EveryEightWeeks,
        EveryTwelveWeeks
    }
}
