/*
 * Builds new Xamarin.Forms labels, buttons, entries, pickers, separators, spacers and spinners,
 * styled from the shared App font, color and layout settings and from the Labels and DateTimes
 * resources. The class holds no state, so each call returns a fresh control that the caller places
 * and binds. Convenience methods funnel into shared builders: the email, phone, numeric and URL
 * entries go through Entry, the tiny buttons through TinyButton, the birth and auto-order pickers
 * through DatePicker, and the one-argument separators through their two-argument overloads.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Mobile.Core.Resources;
using Xamarin.Forms;

namespace Mobile.Core.Controls
{
    public class ControlFactory
    {
        /// <summary>
        /// Null text becomes an empty label, and any object is shown through its ToString. The same
        /// App.Fonts entry supplies both the size and the attributes. Tail truncation keeps the
        /// item on a single line.
        /// </summary>
        public Label ListItemLabel(object text = null)
        {
            text = text ?? string.Empty;

            var textLabel = new Label
            {
                Text = text.ToString(),
                FontSize = App.Fonts.Lead,
                FontAttributes = App.Fonts.Lead,
                TextColor = App.Colors.Text,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Fill,
                LineBreakMode = LineBreakMode.TailTruncation
            };

            return textLabel;
        }

        /// <summary>
        /// Word wrap is chosen when multiline is true or lines is above 1; otherwise the text
        /// truncates at the tail. A fixed height is requested only when lines is above 1. So
        /// multiline with lines left at 1 wraps with no fixed height, and the label grows with its
        /// text.
        /// </summary>
        public Label PrimaryContentLabel(object text = null, int lines = 1, bool multiline = false)
        {
            text = text ?? string.Empty;

            var primaryContentLabel = new Label
            {
                Text = text.ToString(),
                FontSize = App.Fonts.Body,
                FontAttributes = App.Fonts.Body,
                TextColor = App.Colors.Text,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Fill,
                LineBreakMode = multiline || lines > 1 ? LineBreakMode.WordWrap : LineBreakMode.TailTruncation
            };

            // The height comes from the label's own font size times the requested line count, via
            // CalculateLineHeight. With lines at 3, the label reserves three lines of body text
            // even when the text is shorter.
            if (lines > 1)
                primaryContentLabel.HeightRequest = GlobalUtilities.CalculateLineHeight(primaryContentLabel.FontSize,
                    lines);

            return primaryContentLabel;
        }

        /// <summary>
        /// Uses the same wrap and height rules as PrimaryContentLabel, but with the small font and
        /// the muted color.
        /// </summary>
        public Label SecondaryContentLabel(object text = null, int lines = 1, bool multiline = false)
        {
            text = text ?? string.Empty;

            var secondaryContentLabel = new Label
            {
                Text = text.ToString(),
                FontSize = App.Fonts.Small,
                FontAttributes = App.Fonts.Small,
                TextColor = App.Colors.Muted,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Fill,
                LineBreakMode = multiline || lines > 1 ? LineBreakMode.WordWrap : LineBreakMode.TailTruncation
            };

            if (lines > 1)
                secondaryContentLabel.HeightRequest = GlobalUtilities.CalculateLineHeight(secondaryContentLabel.FontSize,
                    lines);

            return secondaryContentLabel;
        }

        /// <summary>
        /// Matches SecondaryContentLabel except that it starts and expands horizontally instead of
        /// filling, so it keeps to the left of its row.
        /// </summary>
        public Label TertiaryContentLabel(object text = null, int lines = 1, bool multiline = false)
        {
            text = text ?? string.Empty;

            var tertiaryContentLabel = new Label
            {
                Text = text.ToString(),
                FontSize = App.Fonts.Small,
                FontAttributes = App.Fonts.Small,
                TextColor = App.Colors.Muted,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Fill,
                LineBreakMode = multiline || lines > 1 ? LineBreakMode.WordWrap : LineBreakMode.TailTruncation
            };

            if (lines > 1)
                tertiaryContentLabel.HeightRequest = GlobalUtilities.CalculateLineHeight(tertiaryContentLabel.FontSize,
                    lines);

            return tertiaryContentLabel;
        }

        /// <summary>
        /// Always word-wraps. maxLines only fixes the requested height, and only when it is above
        /// 1; at the default of 1 the height is left to the layout.
        /// </summary>
        public Label MultilineLabel(object text = null, int maxLines = 1)
        {
            text = text ?? string.Empty;

            var multilineLabel = new Label
            {
                Text = text.ToString(),
                FontSize = App.Fonts.Small,
                FontAttributes = App.Fonts.Small,
                TextColor = App.Colors.Text,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Fill,
                LineBreakMode = LineBreakMode.WordWrap
            };

            if (maxLines > 1)
                multilineLabel.HeightRequest = GlobalUtilities.CalculateLineHeight(multilineLabel.FontSize, maxLines);

            return multilineLabel;
        }

        /// <summary>
        /// The text is uppercased with the invariant culture, so the result does not depend on the
        /// device language. The height is fixed to one line of the heading font.
        /// </summary>
        public Label SubheaderLabel(object text = null)
        {
            text = text ?? string.Empty;

            var subheaderLabel = new Label
            {
                Text = text.ToString().ToUpperInvariant(),
                FontSize = App.Fonts.Heading6,
                FontAttributes = App.Fonts.Heading6,
                TextColor = App.Colors.Text
            };

            subheaderLabel.HeightRequest = GlobalUtilities.CalculateLineHeight(subheaderLabel.FontSize, 1);

            return subheaderLabel;
        }

        /// <summary>
        /// Wraps SubheaderLabel in a stack padded by the app margin on every side. Spacing 0 stops
        /// the stack from adding gaps of its own.
        /// </summary>
        public Layout<View> Subheader(object text = null)
        {
            text = text ?? string.Empty;

            var headerLayout = new StackLayout
            {
                Padding = new Thickness(App.Layouts.Margin),
                Spacing = 0,
                Children =
                {
                    SubheaderLabel(text)
                }
            };

            return headerLayout;
        }

        /// <summary>
        /// Returns a layout that draws a translucent black copy of the label one unit right and one
        /// unit down, behind the label itself.
        /// </summary>
        public Layout<View> DropShadowLabel<T>(T label) where T : Label
        {
            // The layout height is copied from the label's HeightRequest at call time, so set that
            // height before calling if the shadow must not be clipped.
            var layout = new RelativeLayout
            {
                HeightRequest = label.HeightRequest
            };

            // Creating the copy through Activator needs T to have a public parameterless
            // constructor, or this call throws.
            var dropShadow = Activator.CreateInstance<T>();
            // Making the original label the binding context lets the two bindings below track
            // later changes to its Text and IsVisible, so the shadow stays in step.
            dropShadow.BindingContext = label;
            dropShadow.Text = label.Text;
            dropShadow.FontSize = label.FontSize;
            dropShadow.FontFamily = label.FontFamily;
            dropShadow.FontAttributes = label.FontAttributes;
            dropShadow.IsVisible = label.IsVisible;
            dropShadow.HorizontalTextAlignment = label.HorizontalTextAlignment;
            dropShadow.VerticalTextAlignment = label.VerticalTextAlignment;
            dropShadow.HorizontalOptions = label.HorizontalOptions;
            dropShadow.VerticalOptions = label.VerticalOptions;
            dropShadow.WidthRequest = label.WidthRequest;
            dropShadow.HeightRequest = label.HeightRequest;
            dropShadow.TextColor = Color.Black;
            dropShadow.Opacity = 0.5;
            dropShadow.LineBreakMode = label.LineBreakMode;

            dropShadow.SetBinding(Label.TextProperty, "Text");
            dropShadow.SetBinding(VisualElement.IsVisibleProperty, "IsVisible");

            // Children added later are drawn on top, so the shadow must be added before the label
            // to sit underneath it.
            layout.Children.Add(dropShadow, Constraint.Constant(1), Constraint.Constant(1));
            layout.Children.Add(label, Constraint.Constant(0), Constraint.Constant(0));

            return layout;
        }

        /// <summary>
        /// ".png" is appended whenever the string does not already contain ".png" anywhere in it.
        /// The string must then parse as an absolute URI, or the Uri constructor throws. A null
        /// source gives an image with no URI.
        /// </summary>
        public Image ExternalImage(string source = null)
        {
            if (source != null && !source.Contains(".png"))
                source += ".png";

            var externalImage = new Image
            {
                Source = new UriImageSource
                {
                    Uri = source != null ? new Uri(source) : null,
                    CachingEnabled = true,
                    CacheValidity = new TimeSpan(7, 0, 0, 0)
                },
                Aspect = Aspect.AspectFill
            };

            return externalImage;
        }

        /// <summary>
        /// Uses the same ".png" rule as ExternalImage. The string is turned into an ImageSource by
        /// the Xamarin.Forms implicit conversion from string.
        /// </summary>
        public Image BackgroundImage(string source = null)
        {
            if (source != null && !source.Contains(".png"))
                source += ".png";

            var backgroundImage = new Image
            {
                Source = source,
                Aspect = Aspect.AspectFill
            };

            return backgroundImage;
        }

        /// <summary>
        /// Filled in the primary color, with white uppercase text and square corners, and centered
        /// instead of stretched.
        /// </summary>
        public Button PrimaryButton(string text = null)
        {
            var button = new Button
            {
                Text = (text ?? string.Empty).ToUpperInvariant(),
                FontSize = App.Fonts.Button.FontSize,
                BackgroundColor = App.Colors.Primary,
                BorderRadius = 0,
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.Center
            };

            return button;
        }

        /// <summary>
        /// Has no background fill: only the text carries the primary color, which sets it apart
        /// from PrimaryButton while keeping the same size and uppercase text.
        /// </summary>
        public Button SecondaryButton(string text = null)
        {
            var button = new Button
            {
                Text = (text ?? string.Empty).ToUpperInvariant(),
                FontSize = App.Fonts.Button.FontSize,
                BackgroundColor = Color.Transparent,
                BorderRadius = 0,
                TextColor = App.Colors.Primary
            };

            return button;
        }

        public Button TinyPrimaryButton(string text = null)
        {
            return TinyButton(text ?? string.Empty, App.Colors.Primary, Color.White);
        }

        public Button TinySecondaryButton(string text = null)
        {
            return TinyButton(text ?? string.Empty, App.Colors.Divider, App.Colors.Text);
        }

        /// <summary>
        /// Fixed at 32 high with a font size of 10. A width of 65 is forced only when running on
        /// iOS; on other platforms the button sizes to its text.
        /// </summary>
        private Button TinyButton(string text, Color backgroundColor, Color textColor)
        {
            var button = new Button
            {
                Text = text.ToUpperInvariant(),
                BackgroundColor = backgroundColor,
                TextColor = textColor,
                HeightRequest = 32,
                FontSize = 10,
                BorderRadius = 2
            };

            if (Device.OS == TargetPlatform.iOS)
                button.WidthRequest = 65;

            return button;
        }

        /// <summary>
        /// Unlike the other buttons, this text is not uppercased. The danger color marks it as
        /// destructive, and it stretches across the available width.
        /// </summary>
        public Button IosDeleteButton(string text = null)
        {
            var button = new Button
            {
                Text = text ?? string.Empty,
                FontSize = App.Fonts.Button.FontSize,
                BackgroundColor = Color.Transparent,
                TextColor = App.Colors.Danger,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            return button;
        }

        /// <summary>
        /// With no keyboard given, the Chat keyboard is used. The typed helpers below pass their
        /// own keyboard plus a placeholder from the Labels resources when none is supplied.
        /// </summary>
        public FloatLabelEntry Entry(string placeholder = null, Keyboard keyboard = null)
        {
            var entry = new FloatLabelEntry
            {
                Placeholder = placeholder ?? string.Empty,
                Keyboard = keyboard ?? Keyboard.Chat
            };

            return entry;
        }

        public FloatLabelEntry EmailEntry(string placeholder = null)
        {
            return Entry(placeholder ?? Labels.Email, Keyboard.Email);
        }

        public FloatLabelEntry PhoneEntry(string placeholder = null)
        {
            return Entry(placeholder ?? Labels.PhoneNumber, Keyboard.Telephone);
        }

        public FloatLabelEntry NumericEntry(string placeholder = null)
        {
            return Entry(placeholder ?? Labels.Quantity, Keyboard.Numeric);
        }

        public FloatLabelEntry UrlEntry(string placeholder = null)
        {
            return Entry(placeholder ?? Labels.Url, Keyboard.Url);
        }

        public SearchBar SearchEntry(string placeholder = null)
        {
            var searchBar = new SearchBar
            {
                Placeholder = placeholder ?? Labels.Search,
                CancelButtonColor = App.Colors.Muted
            };

            return searchBar;
        }

        /// <summary>
        /// With no bounds given, the range runs from the start of the year a hundred years ago to
        /// the start of the year a hundred years ahead.
        /// </summary>
        public DatePicker DatePicker(DateTime? minDate = null, DateTime? maxDate = null, string format = "")
        {
            minDate = minDate ?? DateTime.Now.BeginningOfYear().AddYears(-100);
            maxDate = maxDate ?? DateTime.Now.BeginningOfYear().AddYears(100);

            // The default format drops the first three characters and the last one of
            // MonthDayYearFormat. A string shaped like {0:MM/dd/yyyy} therefore yields MM/dd/yyyy.
            // The stored format must be at least four characters long, or Substring throws.
            format = (!string.IsNullOrEmpty(format)) ? format : DateTimes.MonthDayYearFormat.Substring(3, DateTimes.MonthDayYearFormat.Length - 4);

            var datePicker = new DatePicker
            {
                Format = format,
                MinimumDate = minDate.Value,
                MaximumDate = maxDate.Value
            };

            return datePicker;
        }

        /// <summary>
        /// The latest selectable date is the start of today eighteen years back, so anyone younger
        /// cannot be picked. The earliest is the start of the year a hundred years ago.
        /// </summary>
        public DatePicker BirthDatePicker()
        {
            var _18YearsAgo = DateTime.Now.BeginningOfDay().AddYears(-18);

            var minDate = DateTime.Now.BeginningOfYear().AddYears(-100);

            return DatePicker(minDate, _18YearsAgo);
        }

        /// <summary>
        /// Limits the choice to dates from the start of today up to three months ahead.
        /// </summary>
        public DatePicker AutoOrderStartDatePicker()
        {
            var today = DateTime.Now.BeginningOfDay();
            var _3MonthsFromNow = DateTime.Now.BeginningOfDay().AddMonths(3);

            return DatePicker(today, _3MonthsFromNow);
        }

        public TimePicker TimePicker(string format = "")
        {
            // Trims TimeFormat in the same way as the date format: three leading characters and
            // one trailing character are removed.
            format = (!string.IsNullOrEmpty(format)) ? format : DateTimes.TimeFormat.Substring(3, DateTimes.TimeFormat.Length - 4);

            var timePicker = new TimePicker
            {
                Format = format
            };

            return timePicker;
        }

        public FloatLabelPicker Picker(string placeholder = null)
        {
            var picker = new FloatLabelPicker
            {
                Placeholder = placeholder ?? string.Empty
            };

            return picker;
        }

        /// <summary>
        /// A new DateTimeFormatInfo uses invariant culture month names, so the names do not follow
        /// the device culture. Each item pairs a name with its month number, 1 to 12.
        /// </summary>
        public FloatLabelPicker MonthsPicker(string placeholder = null)
        {
            var picker = new FloatLabelPicker
            {
                Placeholder = placeholder ?? string.Empty,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ItemsSource = Enumerable.Range(1, 12).Select(month => new ListPickerItem
                {
                    Description = new DateTimeFormatInfo().GetMonthName(month),
                    Value = month
                }).ToList()
            };

            return picker;
        }

        /// <summary>
        /// startYear 0 means the current year. The list runs from startYear to startYear +
        /// yearCount inclusive, ascending when the count is positive and descending when it is
        /// negative. So yearCount 5 lists six years, yearCount -2 lists three years counting down,
        /// and 0 lists only the start year.
        /// </summary>
        public FloatLabelPicker YearsPicker(string placeholder = null, int startYear = 0, int yearCount = 0)
        {
            var years = new List<int>();

            if (startYear == 0)
                startYear = DateTime.Now.Year;

            var endYear = startYear + yearCount;

            if (startYear == endYear)
                years.Add(startYear);
            else if (startYear < endYear)
                for (var i = startYear; i <= endYear; i++)
                    years.Add(i);
            else
                for (var i = startYear; i >= endYear; i--)
                    years.Add(i);

            var picker = new FloatLabelPicker
            {
                Placeholder = placeholder ?? string.Empty,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ItemsSource = years.Select(year =>
                new ListPickerItem
                {
                    Description = year.ToString(),
                    Value = year
                })
                .ToList()
            };

            return picker;
        }

        /// <summary>
        /// The items run from minimum to maximum, including maximum when a step lands on it, and
        /// each value is kept as a decimal. The defaults give 30 items, 1 to 30, formatted with N0.
        /// The loop ends only when step is positive.
        /// </summary>
        public ListPicker ItemQuantityPicker(decimal minimum = 1, decimal maximum = 30, decimal step = 1, string format = "N0")
        {
            var picker = new ListPicker
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            var items = new List<ListPickerItem>();

            for (var i = minimum; i <= maximum; i = i + step)
                items.Add(new ListPickerItem
                {
                    Description = i.ToString(format),
                    Value = i
                });

            picker.ItemsSource = items;

            return picker;
        }

        /// <summary>
        /// A single spacing value is split evenly, so 10 gives 5 before and 5 after.
        /// </summary>
        public Separator Separator(double spacing = 0)
        {
            if (!spacing.Equals(0))
                return Separator(spacing * 0.5, spacing * 0.5);

            return Separator(0, 0);
        }

        public Separator Separator(double spaceBefore, double spaceAfter)
        {
            var separator = new Separator
            {
                Thickness = 1,
                SpacingBefore = spaceBefore,
                SpacingAfter = spaceAfter,
                Color = App.Colors.Divider,
                BackgroundColor = Color.Transparent
            };

            return separator;
        }

        public Separator ListItemSeparator(double spacing = 0)
        {
            if (!spacing.Equals(0))
                return ListItemSeparator(spacing * 0.5, spacing * 0.5);

            return ListItemSeparator(0, 0);
        }

        /// <summary>
        /// Starts from a plain zero-spacing separator, then aligns it to the end and clears its
        /// left-side spacing before applying the requested spacing.
        /// </summary>
        public Separator ListItemSeparator(double spaceBefore, double spaceAfter)
        {
            var separator = Separator();

            separator.HorizontalOptions = LayoutOptions.End;
            separator.SpacingBefore = spaceBefore;
            separator.SpacingAfter = spaceAfter;
            separator.SpacingLeftSide = 0;

            return separator;
        }

        public BoxView HorizontalSpacer()
        {
            return HorizontalSpacer(App.Layouts.Margin);
        }

        /// <summary>
        /// The spacer is one unit wide and transparent, so it only takes up vertical space of the
        /// given height. The parameterless overload uses the app margin.
        /// </summary>
        public BoxView HorizontalSpacer(double height)
        {
            var hSpacer = new BoxView
            {
                Color = Color.Transparent,
                WidthRequest = 1,
                HeightRequest = height
            };

            return hSpacer;
        }

        public BoxView VerticalSpacer()
        {
            return VerticalSpacer(App.Layouts.Margin);
        }

        /// <summary>
        /// The mirror of HorizontalSpacer: one unit tall, taking up horizontal space of the given
        /// width.
        /// </summary>
        public BoxView VerticalSpacer(double width)
        {
            var vSpacer = new BoxView
            {
                Color = Color.Transparent,
                WidthRequest = width,
                HeightRequest = 1
            };

            return vSpacer;
        }

        /// <summary>
        /// Starts hidden and stopped. The caller must set IsRunning and IsVisible, directly or
        /// through bindings against the given binding context, to show it.
        /// </summary>
        public ActivityIndicator ActivityIndicator(object bindingContext = null)
        {
            var spinner = new ActivityIndicator
            {
                BindingContext = bindingContext,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 50,
                HeightRequest = 50,
                Color = Color.White,
                IsRunning = false,
                IsVisible = false
            };

            return spinner;
        }

        /// <summary>
        /// Sized to the body font size so it lines up with a line of body text, and left-aligned.
        /// Like ActivityIndicator, it starts hidden and stopped.
        /// </summary>
        public ActivityIndicator LabelActivityIndicator(object bindingContext = null)
        {
            var spinner = new ActivityIndicator
            {
                BindingContext = bindingContext,
                HorizontalOptions = LayoutOptions.Start,
                WidthRequest = App.Fonts.Body,
                HeightRequest = App.Fonts.Body,
                IsRunning = false,
                IsVisible = false
            };

            return spinner;
        }

    }
}
