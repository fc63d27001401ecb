/*
 * Holds a frequency type's numeric ID paired with its description text.
 */
namespace ObbeTo.ResponseModels
{
    public class AutoOrderFrequencyType
    {
        public int AutoOrderFrequencyTypeID { get; set; }
        public string AutoOrderFrequencyTypeDescription { get; set; }
    }
}
