/*
 * Currency format providers: a base class holds dollar-style settings in plain properties and
 * builds a NumberFormatInfo from them on first read, and each subclass sets its currency code in
 * its constructor and, for a few, a different symbol or separators. Subclass constructors run
 * after the base one, so their assignments replace the defaults before anything is built. The
 * number group and decimal settings copy the currency ones, so plain-number formats group and
 * separate decimals the same way as currency.
 */
using System.Globalization;
using Mobile.Core.Settings;

namespace Mobile.Core.Utilities
{
    /// <summary>
    /// Dollar-style formatting ("$1,234.56", negatives in brackets); CurrencyCode "*" makes it the
    /// fallback of FormattingUtil. The others change only what differs.
    /// </summary>
    public class DefaultCurrencyFormatProvider : ICurrencyFormat
    {
        /// <summary>
        /// Cached result of the NumberFormatInfo getter; null until the first read, or after null
        /// is assigned, which makes the next read rebuild it.
        /// </summary>
        private NumberFormatInfo _numberFormatInfo;

        public DefaultCurrencyFormatProvider()
        {
            CurrencyCode = "*";
            NegativeSign = "-";
            CurrencySymbol = "$";
            // A single size of 3 repeats across the whole integer part: 1234567 groups as
            // 1,234,567.
            CurrencyGroupSizes = new[] { 3 };
            CurrencyGroupSeparator = ",";
            CurrencyDecimalSeparator = ".";
            CurrencyDecimalDigits = 2;
            // In .NET, pattern 0 puts the symbol right before the digits with no space, and
            // negative pattern 0 wraps the amount in brackets, as in ($5.00). NegativeSign is not
            // used there and only appears in number formats such as "N".
            CurrencyPositivePattern = 0;
            CurrencyNegativePattern = 0;
        }

        public string CurrencyCode { get; set; }
        public string NegativeSign { get; set; }
        public string CurrencySymbol { get; set; }
        public int[] CurrencyGroupSizes { get; set; }
        public string CurrencyGroupSeparator { get; set; }
        public string CurrencyDecimalSeparator { get; set; }
        public int CurrencyDecimalDigits { get; set; }
        public int CurrencyPositivePattern { get; set; }
        public int CurrencyNegativePattern { get; set; }

        /// <summary>
        /// Built from the members above on first use, unless one is assigned.
        /// </summary>
        public NumberFormatInfo NumberFormatInfo
        {
            get
            {
                // Properties changed after the first read no longer reach the cached instance.
                // NumberFormatInfo's setters validate, so a null symbol or separator or an empty
                // decimal separator throws here on first read, not when it is assigned.
                return _numberFormatInfo ?? (_numberFormatInfo = new NumberFormatInfo
                {
                    NegativeSign = NegativeSign,
                    CurrencySymbol = CurrencySymbol,
                    CurrencyGroupSizes = CurrencyGroupSizes,
                    CurrencyGroupSeparator = CurrencyGroupSeparator,
                    CurrencyDecimalSeparator = CurrencyDecimalSeparator,
                    CurrencyDecimalDigits = CurrencyDecimalDigits,
                    CurrencyPositivePattern = CurrencyPositivePattern,
                    CurrencyNegativePattern = CurrencyNegativePattern,
                    NumberGroupSizes = CurrencyGroupSizes,
                    NumberGroupSeparator = CurrencyGroupSeparator,
                    NumberDecimalSeparator = CurrencyDecimalSeparator,
                });
            }
            // An assigned instance is returned as is, and the individual properties no longer
            // affect it.
            set { _numberFormatInfo = value; }
        }
    }

    /// <summary>
    /// This provider and the next three change only CurrencyCode, so their output matches the
    /// base's, including the "$" symbol.
    /// </summary>
    public class USDCurrencyFormatProvider : DefaultCurrencyFormatProvider
    {
        public USDCurrencyFormatProvider() { CurrencyCode = CurrencyCodes.DollarsUS; }
    }

    public class CANCurrencyFormatProvider : DefaultCurrencyFormatProvider
    {
        public CANCurrencyFormatProvider() { CurrencyCode = CurrencyCodes.DollarsCAN; }
    }

    public class NZDCurrencyFormatProvider : DefaultCurrencyFormatProvider
    {
        public NZDCurrencyFormatProvider() { CurrencyCode = CurrencyCodes.NewZealandDollar; }
    }

    public class MXPCurrencyFormatProvider : DefaultCurrencyFormatProvider
    {
        public MXPCurrencyFormatProvider() { CurrencyCode = CurrencyCodes.PesosMEX; }
    }

    public class HKDCurrencyFormatProvider : DefaultCurrencyFormatProvider
    {
        /// <summary>
        /// Because pattern 0 adds no space, 1234.56 shows as HK$1,234.56.
        /// </summary>
        public HKDCurrencyFormatProvider() { CurrencyCode = CurrencyCodes.DollarsHK; CurrencySymbol = "HK$"; }
    }

    public class MYRCurrencyFormatProvider : DefaultCurrencyFormatProvider
    {
        /// <summary>
        /// With no space added, 1234.56 shows as RM1,234.56.
        /// </summary>
        public MYRCurrencyFormatProvider() { CurrencyCode = CurrencyCodes.RinggitMalaysia; CurrencySymbol = "RM"; }
    }

    public class PENCurrencyFormatProvider : DefaultCurrencyFormatProvider
    {
        /// <summary>
        /// The symbol carries its own trailing space because the pattern adds none, giving "S/
        /// 1,234.56", or "(S/ 1,234.56)" when negative.
        /// </summary>
        public PENCurrencyFormatProvider() { CurrencyCode = CurrencyCodes.PeruvianNuevoSol; CurrencySymbol = "S/ "; }
    }

    /// <summary>
    /// Colombian pesos group with dots and separate decimals with a comma: "$1.234,56".
    /// </summary>
    public class COPCurrencyFormatProvider : DefaultCurrencyFormatProvider
    {
        /// <summary>
        /// The getter copies both separators into the number separators as well, so plain numbers
        /// also read 1.234,56.
        /// </summary>
        public COPCurrencyFormatProvider()
        {
            CurrencyCode = CurrencyCodes.ColombianPeso;
            CurrencyGroupSeparator = ".";
            CurrencyDecimalSeparator = ",";
        }
    }
}
