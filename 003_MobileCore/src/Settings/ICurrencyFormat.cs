/*
 * Currency formatting settings that mirror NumberFormatInfo fields, alongside a NumberFormatInfo
 * itself. Group sizes of {3} with a comma separator turn 1234567 into 1,234,567.
 */
using System.Globalization;

namespace Mobile.Core.Settings
{
    public interface ICurrencyFormat
    {
        string CurrencyCode { get; set; }

        string NegativeSign { get; set; }

        string CurrencySymbol { get; set; }

        int[] CurrencyGroupSizes { get; set; }

        string CurrencyGroupSeparator { get; set; }

        string CurrencyDecimalSeparator { get; set; }

        int CurrencyDecimalDigits { get; set; }

        int CurrencyPositivePattern { get; set; }

        int CurrencyNegativePattern { get; set; }

        NumberFormatInfo NumberFormatInfo { get; set; }
    }
}
