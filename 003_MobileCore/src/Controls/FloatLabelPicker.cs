/*
 * A floating-label picker control: a frame holding a horizontal stack of an uppercase caption
 * label and a ListPicker whose bindings point back at this control's own bindable properties.
 * Items, selection, text color and enabled state reach the inner picker through those bindings,
 * and the selection properties default to two-way binding on this control. After each picker index
 * change and each size allocation, the label fades in and rises above the picker when something is
 * selected, or fades out and returns to the picker's position when nothing is. Outside code can
 * subscribe to the inner picker's index changes through the forwarded event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms;

namespace Mobile.Core.Controls
{
    public class FloatLabelPicker<T> : Frame
    {
        private readonly Label _label;
        private readonly ListPicker<T> _picker;

        public FloatLabelPicker()
        {
            BackgroundColor = Color.Transparent;
            HasShadow = false;
            
            // Setting BindingContext to this control makes every Bind path below resolve against
            // this control's properties, so the inner picker mirrors them.
            _picker = new ListPicker<T>
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent,
                TextColor = App.Colors.Text,
                BindingContext = this,
            }
            .Bind(ListPicker<T>.ItemsSourceProperty, nameof(ItemsSource))
            .Bind(Picker.SelectedIndexProperty, nameof(SelectedIndex))
            .Bind(ListPicker<T>.SelectedItemProperty, nameof(SelectedItem))
            .Bind(ListPicker<T>.SelectedValueProperty, nameof(SelectedValue))
            .Bind(ListPicker<T>.TextColorProperty, nameof(TextColor))
            .Bind(IsEnabledProperty, nameof(IsEnabled));
            // The same handler also runs from OnSizeAllocated, so the label position is refreshed
            // both on selection and on layout.
            _picker.SelectedIndexChanged += OnFloatLabelSelectedIndexChanged;
            _picker.BackgroundColor = App.Colors.TextInputBackground;
            
            // The caption shows the placeholder in upper case, and a null placeholder shows as an
            // empty string.
            _label = new Label { FontSize = 10, TextColor = App.Colors.Primary, BindingContext = this }
                .Bind(Label.TextProperty, nameof(Placeholder), value => value != null ? value.ToString().ToUpper() : "");

            var stackLayout = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0, Padding = 0 };
            stackLayout.Children.Add(_label);
            stackLayout.Children.Add(_picker);
            Content = stackLayout;
            // Set last: a padding change lays the frame out, which runs the label animation, so
            // the label and picker must exist by then.
            Padding = 0;
        }

        public static BindableProperty PlaceholderProperty = BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(FloatLabelPicker<T>), null);
        public string Placeholder
        {
            get { return (string)GetValue(PlaceholderProperty); }
            set
            {
                // The ordinal comparison means an unchanged value causes neither a store nor the
                // extra change notification.
                if (string.Equals(Placeholder, value, StringComparison.Ordinal))
                    return;
                SetValue(PlaceholderProperty, value);
                OnPropertyChanged(nameof(Placeholder));
            }
        }

        /// <summary>
        /// The property is registered as IEnumerable, but the getter casts to
        /// IList&lt;ListItem&lt;T&gt;&gt;, so any value stored here must implement that interface.
        /// </summary>
        public static BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(FloatLabelPicker<T>), null);
        public IList<ListItem<T>> ItemsSource
        {
            get { return (IList<ListItem<T>>)GetValue (ItemsSourceProperty); }
            set
            {
                if (Equals (ItemsSource, value))
                    return;
                SetValue (ItemsSourceProperty, value);
                OnPropertyChanged(nameof(ItemsSource));
            }
        }

        /// <summary>
        /// The default of -1 means nothing is selected, which keeps the label faded out.
        /// </summary>
        public static BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(FloatLabelPicker<T>), -1, defaultBindingMode: BindingMode.TwoWay);
        public int SelectedIndex
        {
            get { return (int)GetValue (SelectedIndexProperty); }
            set
            {
                if (Equals (SelectedIndex, value))
                    return;
                SetValue (SelectedIndexProperty, value);
                OnPropertyChanged(nameof(SelectedIndex));
            }
        }

        public static BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(FloatLabelPicker<T>), null, defaultBindingMode: BindingMode.TwoWay);
        public object SelectedItem
        {
            get { return GetValue (SelectedItemProperty); }
            set
            {
                if (Equals (SelectedItem, value))
                    return;
                SetValue (SelectedItemProperty, value);
                OnPropertyChanged(nameof(SelectedItem));
            }
        }

        public static BindableProperty SelectedValueProperty = BindableProperty.Create(nameof(SelectedValue), typeof(T), typeof(FloatLabelPicker<T>), default(T), defaultBindingMode: BindingMode.TwoWay);
        public T SelectedValue
        {
            get { return (T)GetValue(SelectedValueProperty); }
            set
            {
                if (Equals(SelectedValue, value))
                    return;
                SetValue(SelectedValueProperty, value);
                OnPropertyChanged(nameof(SelectedValue));
            }
        }

        /// <summary>
        /// This uses the generic Create overload with a property selector, and the default is the
        /// app's text color.
        /// </summary>
        public static BindableProperty TextColorProperty = BindableProperty.Create<FloatLabelPicker<T>, Color>(o => o.TextColor, App.Colors.Text);
        public Color TextColor
        {
            get { return (Color)GetValue(TextColorProperty); }
            set
            {
                if (Equals(TextColor, value))
                    return;
                SetValue(TextColorProperty, value);
                OnPropertyChanged(nameof(TextColor));
            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // This runs after layout because the label targets the picker's X and Y, which are set
            // by layout; the sender is passed as null.
            OnFloatLabelSelectedIndexChanged(null, new EventArgs());
        }

        /// <summary>
        /// The fade is not awaited, so it runs alongside the 200 ms translation. For example, with
        /// a selection and the picker at Y 20, the label moves to Y 8 on iOS or Android (offset 12)
        /// and to Y 10 on Windows Phone (offset 10).
        /// </summary>
        protected virtual async void OnFloatLabelSelectedIndexChanged(object sender, EventArgs e)
        {
            var picker = _picker;
            var label = _label;
            if (SelectedIndex != -1)
            {
                label.FadeTo(1, 200, Easing.SinOut);
                await label.TranslateTo(picker.X, picker.Y - Device.OnPlatform(12, 12, 10), 200, Easing.SinOut);
            }
            else
            {
                label.FadeTo(0, 200, Easing.SinIn);
                await label.TranslateTo(picker.X, picker.Y, 200, Easing.SinIn);
            }
        }

        /// <summary>
        /// Handlers are attached to and removed from the inner picker's event, so the sender they
        /// receive is the picker.
        /// </summary>
        public event EventHandler SelectedIndexChanged
        {
            add { _picker.SelectedIndexChanged += value; }
            remove { _picker.SelectedIndexChanged -= value; }
        }
    }
}
