/*
 * Platform hook to read the current culture and apply the locale.
 */
using System.Globalization;

namespace Mobile.Core
{
    public interface ILocalize
    {
        CultureInfo GetCurrentCultureInfo();
        void SetLocale();
    }
}
