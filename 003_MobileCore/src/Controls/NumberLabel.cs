/*
 * Label whose font family is chosen per platform: iOS, Android, Windows Phone.
 */
using Xamarin.Forms;

namespace Mobile.Core.Controls
{
    public class NumberLabel : Label
    {
        public NumberLabel()
        {
            FontFamily = Device.OnPlatform("Tungsten-Medium", "TungstenMedium", "Tungsten-Medium");
        }

    }
}
