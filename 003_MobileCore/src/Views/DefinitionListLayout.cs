using Xamarin.Forms;

namespace Mobile.Core.Views
{
    /// <summary>
    /// A horizontal row pairing a fixed-width label with a value; spacing and padding are zeroed so
    /// only the label's width separates them.
    /// </summary>
    public class DefinitionListLayout : StackLayout
    {
        public Label Label;
        public Label Value;

        public DefinitionListLayout()
        {
            Orientation = StackOrientation.Horizontal;
            HorizontalOptions = LayoutOptions.FillAndExpand;
            VerticalOptions = LayoutOptions.Fill;
            Spacing = 0;
            Padding = new Thickness(0);

            // The 100-unit width keeps values aligned across stacked rows; "LABEL" shows until a
            // caller sets Text.
            Children.Add(Label = new Label()
            {
                Text = "LABEL",
                WidthRequest = 100
            });

            Children.Add(Value = new Label());
        }

        /// <summary>
        /// A row of a label and its value, as the order pages show them.
        /// </summary>
        internal static DefinitionListLayout Row(string label, string value)
        {
            var row = new DefinitionListLayout();
            row.Label.Text = label;
            row.Value.Text = value;
            return row;
        }

        /// <summary>
        /// A row of a label and a value bound to the page's view model.
        /// </summary>
        internal static DefinitionListLayout Row(string label, BindingBase value)
        {
            var row = new DefinitionListLayout();
            row.Label.Text = label;
            row.Value.SetBinding(Label.TextProperty, value);
            return row;
        }
    }
}
