/*
 * Wraps a ListPicker in a borderless Frame with a small upper-case caption, laid out side by side
 * rather than stacked. The picker and caption bind to this control's own properties through
 * BindingContext = this. That way ItemsSource, SelectedValue and IsEnabled set on the wrapper
 * reach the picker, and a choice made in the picker flows back through the two-way SelectedValue.
 * App.Colors must be set before construction.
 */
using System.Collections;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Mobile.Core.Controls
{
    /// <summary>
    /// The FloatLabelPicker of ListPickerItems: a ListPicker with its placeholder as a caption.
    /// SelectedValue is two-way.
    /// </summary>
    public class FloatLabelPicker : Frame
    {
        public static readonly BindableProperty PlaceholderProperty = BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(FloatLabelPicker), null);
        /// <summary>
        /// Registered as IEnumerable, but the ItemsSource getter casts to
        /// IList&lt;ListPickerItem&gt;, so a value of any other type makes reading the property
        /// throw.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(FloatLabelPicker), null);
        public static readonly BindableProperty SelectedValueProperty = BindableProperty.Create(nameof(SelectedValue), typeof(object), typeof(FloatLabelPicker), null, BindingMode.TwoWay);

        public FloatLabelPicker()
        {
            Padding = 0;
            BackgroundColor = Color.Transparent;
            HasShadow = false;

            var picker = new ListPicker
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                TextColor = App.Colors.Text,
                BackgroundColor = App.Colors.TextInputBackground,
                BindingContext = this,
            }
            .Bind(ListPicker.ItemsSourceProperty, nameof(ItemsSource))
            .Bind(ListPicker.SelectedValueProperty, nameof(SelectedValue))
            .Bind(IsEnabledProperty, nameof(IsEnabled));

            // A null placeholder gives an empty caption; otherwise the placeholder is shown
            // upper-cased.
            var label = new Label { FontSize = 10, TextColor = App.Colors.Primary, BindingContext = this }
                .Bind(Label.TextProperty, nameof(Placeholder), value => value != null ? value.ToString().ToUpper() : "");

            // Horizontal, so the caption sits to the left of the picker, which expands to fill the
            // row's height.
            var stackLayout = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0, Padding = 0 };
            stackLayout.Children.Add(label);
            stackLayout.Children.Add(picker);
            Content = stackLayout;
        }

        public string Placeholder
        {
            get { return (string)GetValue(PlaceholderProperty); }
            set { SetValue(PlaceholderProperty, value); }
        }

        public IList<ListPickerItem> ItemsSource
        {
            get { return (IList<ListPickerItem>)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public object SelectedValue
        {
            get { return GetValue(SelectedValueProperty); }
            set { SetValue(SelectedValueProperty, value); }
        }
    }
}
