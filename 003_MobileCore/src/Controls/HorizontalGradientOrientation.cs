/*
 * Gradient direction choices, with Down as the default zero value.
 */
namespace Mobile.Core.Controls
{
    public enum HorizontalGradientOrientation 
    {
        Down = 0,
        Up = 1,
    }
}
