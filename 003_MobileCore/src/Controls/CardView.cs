/*
 * A BoxView whose Color starts as white; callers may change it.
 */
using Xamarin.Forms;

namespace Mobile.Core.Controls
{
    public class CardView : BoxView
    {
        public CardView()
        {
            this.Color = Color.White;
        }
    }
}
