/*
 * Screen size and per-axis dots per inch, plus conversion of physical inches into size requests.
 */
namespace Mobile.Core
{
    public interface IDisplay
    {
        int Height { get; }
        int Width { get; }
        double Xdpi { get; }
        double Ydpi { get; }
        double WidthRequestInInches(double inches);
        double HeightRequestInInches(double inches);
    }
}
