/*
 * Wraps an Entry in a borderless Frame with a small upper-case caption stacked above it. The inner
 * Entry and the caption both take this control as their BindingContext. That way Text,
 * Placeholder, Keyboard and IsEnabled set on the wrapper flow into them, and typing flows back out
 * through the two-way Text. Colors are read from App.Colors when the control is built, so
 * App.Colors must be set before any instance is made.
 */
using Xamarin.Forms;

namespace Mobile.Core.Controls
{
    /// <summary>
    /// An entry whose placeholder stays above it as a small caption. Text is two-way.
    /// </summary>
    public class FloatLabelEntry : Frame
    {
        private readonly Entry _entry;

        /// <summary>
        /// Two-way by default, so a page that binds Text gets the user's typing without asking for
        /// it.
        /// </summary>
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(FloatLabelEntry), null, BindingMode.TwoWay);
        public static readonly BindableProperty PlaceholderProperty = BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(FloatLabelEntry), null);
        public static readonly BindableProperty KeyboardProperty = BindableProperty.Create(nameof(Keyboard), typeof(Keyboard), typeof(FloatLabelEntry), Keyboard.Default);

        public FloatLabelEntry()
        {
            Padding = 0;
            BackgroundColor = Color.Transparent;
            HasShadow = false;

            _entry = new Entry
            {
                TextColor = App.Colors.Text,
                BackgroundColor = App.Colors.TextInputBackground,
                BindingContext = this,
            }
            .Bind(Entry.TextProperty, nameof(Text))
            .Bind(Entry.PlaceholderProperty, nameof(Placeholder))
            .Bind(InputView.KeyboardProperty, nameof(Keyboard))
            .Bind(IsEnabledProperty, nameof(IsEnabled));

            // The caption shows the Placeholder upper-cased, so "First name" becomes "FIRST NAME";
            // a null placeholder gives an empty caption instead of throwing.
            var label = new Label { FontSize = 10, TextColor = App.Colors.Primary, BindingContext = this }
                .Bind(Label.TextProperty, nameof(Placeholder), value => value != null ? value.ToString().ToUpper() : "");

            var stackLayout = new StackLayout { Spacing = 0, Padding = 0 };
            stackLayout.Children.Add(label);
            stackLayout.Children.Add(_entry);
            Content = stackLayout;
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public string Placeholder
        {
            get { return (string)GetValue(PlaceholderProperty); }
            set { SetValue(PlaceholderProperty, value); }
        }

        public Keyboard Keyboard
        {
            get { return (Keyboard)GetValue(KeyboardProperty); }
            set { SetValue(KeyboardProperty, value); }
        }
    }
}
