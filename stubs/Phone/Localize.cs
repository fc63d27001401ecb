// Stands in for the phone's language setting (ILocalize): the culture PHONE_CULTURE names, else this
// machine's.
using System;
using System.Globalization;
using Mobile.Core;

namespace Phone
{
    public class Localize : ILocalize
    {
        public CultureInfo GetCurrentCultureInfo()
        {
            var name = Environment.GetEnvironmentVariable("PHONE_CULTURE");
            return string.IsNullOrEmpty(name) ? CultureInfo.CurrentUICulture : new CultureInfo(name);
        }

        public void SetLocale()
        {
            var culture = GetCurrentCultureInfo();
            CultureInfo.DefaultThreadCurrentCulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;
        }
    }
}
