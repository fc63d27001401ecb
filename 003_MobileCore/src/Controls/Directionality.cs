/*
 * Combinable direction flags; HorizontalMask and VerticalMask isolate the left/right and up/down
 * bits.
 */
using System;

namespace Mobile.Core.Controls
{
    [Flags]
    public enum Directionality
    {
        None = 0,
        Left = 0x1,
        Right = 0x2,
        Up = 0x10,
        Down = 0x20,
        HorizontalMask = 0x0F,
        VerticalMask = 0xF0
    }
}
