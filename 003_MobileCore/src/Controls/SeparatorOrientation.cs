/*
 * Two separator directions; Vertical is zero and so the default value.
 */
namespace Mobile.Core.Controls
{
    public enum SeparatorOrientation
    {
        Vertical,
        Horizontal
    }
}
