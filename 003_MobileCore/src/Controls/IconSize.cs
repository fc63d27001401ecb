/*
 * Icon sizes carrying the numeric values 40 and 24, readable by casting to int.
 */
namespace Mobile.Core.Controls
{
    public enum IconSize
    {
        Full = 40,
        Half = 24
    }
}
