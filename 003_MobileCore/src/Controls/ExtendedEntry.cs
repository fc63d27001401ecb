using Xamarin.Forms;

namespace Mobile.Core.Controls
{
    /// <summary>
    /// An entry with the extra looks and keyboard behaviour that the platform renderer applies.
    /// </summary>
    public class ExtendedEntry : Entry
    {
        public bool AllowAutoCorrect { get; set; } = true;
        public AutocapitalizationType AutocapitalizationType { get; set; }
        public KeyboardAction KeyboardAction { get; set; }
        public Color BorderBottomColor { get; set; }
        public double BorderBottomWidth { get; set; }
        public double PaddingBottom { get; set; }
    }
}
