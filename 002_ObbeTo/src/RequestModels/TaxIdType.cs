/*
 * Tax identifier kinds, with Ssn as 0 and Ein as 1.
 */
namespace ObbeTo.RequestModels
{
    public enum TaxIdType
    {
        Ssn,
        Ein,
        /// <summary>
        /// Each OtherTypeN holds the value N minus 1; OtherType3 is 2 and OtherType20 is 19.
        /// </summary>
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
