/*
 * Pairs an arbitrary value with a display description. The parameterless constructor leaves both
 * null.
 */
namespace Mobile.Core.Controls
{
    public class ListPickerItem
    {
        public ListPickerItem()
        {
        }

        public ListPickerItem(object value, string description)
        {
            Value = value;
            Description = description;
        }

        public object Value { get; set; }
        public string Description { get; set; }
    }
}
