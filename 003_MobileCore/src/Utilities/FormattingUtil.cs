/*
 * Picks the number format for a currency code from a fixed list of providers that is built on
 * first access and then reused. Matching ignores case. When no provider has the code, the provider
 * whose CurrencyCode is "*" is used, and an exception is thrown if neither exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mobile.Core.Settings;
using Mobile.Core.ViewModels;
using Mobile.Core.Repositories;
using Xamarin.Forms;
using Mobile.Core.Helpers;
using Mobile.Core.Models;

namespace Mobile.Core.Utilities
{
    public static class FormattingUtil
    {
        #region Currency Functions
        private static IEnumerable<ICurrencyFormat> _currencyFormatProviders;
        public static IEnumerable<ICurrencyFormat> CurrencyFormatProviders
        {
            get
            {
                // List order matters: lookups take the first match, so an earlier provider wins if
                // two share a code.
                if (_currencyFormatProviders == null) _currencyFormatProviders = new List<ICurrencyFormat>()
                {
                    new DefaultCurrencyFormatProvider(),
                    new CANCurrencyFormatProvider(),
                    new COPCurrencyFormatProvider(),
                    new MXPCurrencyFormatProvider(),
                    new MYRCurrencyFormatProvider(),
                    new NZDCurrencyFormatProvider(),
                    new PENCurrencyFormatProvider(),
                    new USDCurrencyFormatProvider(),
                    new HKDCurrencyFormatProvider()
                };

                return _currencyFormatProviders;
            }
        }

        public static IFormatProvider GetCurrencyFormatProvider(string currencyCode)
        {
            // For example, "usd" matches a provider whose code is "USD"; a null currencyCode
            // throws on ToLowerInvariant.
            var currencyFormatProvider = CurrencyFormatProviders.FirstOrDefault(c => c.CurrencyCode.ToLowerInvariant().Equals(currencyCode.ToLowerInvariant()));

            if (currencyFormatProvider == null)
            {
                currencyFormatProvider = CurrencyFormatProviders.FirstOrDefault(c => c.CurrencyCode.Equals("*"));
            }

            if (currencyFormatProvider != null)
            {
                return currencyFormatProvider.NumberFormatInfo;
            }

            throw new Exception("No currency formatters found. At least one class implementing ICurrencyFormat needed.");
        }
        #endregion
    }
}
