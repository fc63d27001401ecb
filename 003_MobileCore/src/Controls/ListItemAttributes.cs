/*
 * Flag set for list items; None is zero and values combine bitwise.
 */
using System;

namespace Mobile.Core.Controls
{
    [Flags]
    public enum ListItemAttributes
    {
        None = 0,
        LeftAlignSecondaryIcons = 1 << 0, // 1
    }
}
