/*
 * Names four positions for an image relative to neighboring content.
 */
namespace Mobile.Core.Controls
{
    public enum ImageOrientation
    {
        ImageToLeft,
        ImageOnTop,
        ImageToRight,
        ImageOnBottom
    }
}
