using Xamarin.Forms;

namespace Mobile.Core.Helpers
{
    public static class InputHelper
    {
        /// <summary>
        /// Countries whose postal codes are digits only get the numeric keyboard.
        /// </summary>
        public static Keyboard GetZipCodeKeyboard(string countryCode)
        {
            switch (countryCode)
            {
                case CountryCodes.UnitedStates:
                case CountryCodes.Mexico:
                    return Keyboard.Numeric;
                default:
                    return Keyboard.Default;
            }
        }
    }
}
