/*
 * Three line styles; Solid is zero and so the default value.
 */
namespace Mobile.Core.Controls
{
    public enum StrokeType
    {
        Solid,
        Dotted,
        Dashed
    }
}
