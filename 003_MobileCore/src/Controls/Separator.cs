/*
 * Draws a horizontal line as a BoxView filling the width, and turns the ContentView's Padding into
 * the space around it; Color and Thickness pass straight through to the line.
 */
using Xamarin.Forms;

namespace Mobile.Core.Controls
{
    /// <summary>
    /// A thin line with space before and after it (and optionally on its left).
    /// </summary>
    public class Separator : ContentView
    {
        private readonly BoxView _line;

        public Separator()
        {
            _line = new BoxView { HeightRequest = 1, HorizontalOptions = LayoutOptions.FillAndExpand };
            Content = _line;
        }

        public Color Color
        {
            get { return _line.Color; }
            set { _line.Color = value; }
        }

        public double Thickness
        {
            get { return _line.HeightRequest; }
            set { _line.HeightRequest = value; }
        }

        public double SpacingBefore
        {
            get { return Padding.Top; }
            // Thickness is an immutable struct, so each spacing setter builds a new Padding from
            // the current other sides. Setting SpacingBefore to 8 and then SpacingAfter to 4 gives
            // (0, 8, 0, 4).
            set { Padding = new Thickness(Padding.Left, value, Padding.Right, Padding.Bottom); }
        }

        public double SpacingAfter
        {
            get { return Padding.Bottom; }
            set { Padding = new Thickness(Padding.Left, Padding.Top, Padding.Right, value); }
        }

        public double SpacingLeftSide
        {
            get { return Padding.Left; }
            set { Padding = new Thickness(value, Padding.Top, Padding.Right, Padding.Bottom); }
        }
    }
}
