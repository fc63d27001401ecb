/*
 * Builds the screen that creates or edits a calendar event, binding every input by property name
 * to an EventViewModel that is also the page's BindingContext. The constructor shows only a
 * loading placeholder; each time the authenticated page appears, the Save toolbar item is
 * re-registered and the whole form is rebuilt, replacing that placeholder. Save and delete are
 * wired to the view model's DoneCommand and DeleteCommand, with delete shown as an inline button
 * on iOS and as a secondary toolbar item elsewhere. Changing the start date pushes the end date
 * forward so the end never precedes the start.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Xamarin.Forms;
using Mobile.Core.ViewModels.Events;
using Mobile.Core.Controls;
using Mobile.Core.Resources;
using Mobile.Core.Converters;

namespace Mobile.Core.Views.Events
{
    internal class EventEditView : AuthenticatedContentPage
    {
        private EventViewModel _viewModel;
        private EventViewModel ViewModel
        {
            // Falls back to a fresh view model only if null was passed to the constructor, and
            // stores it so later calls return the same instance.
            get { return _viewModel = _viewModel ?? new EventViewModel(); }
        }

        /// <summary>
        /// The chained constructor's body runs first and sets Title to EditEvent, then this body
        /// replaces it with NewEvent.
        /// </summary>
        public EventEditView() : this(new EventViewModel())
        {
            Title = Labels.NewEvent;
        }

        public EventEditView(EventViewModel viewModel)
        {
            _viewModel = viewModel;
            BindingContext = ViewModel;
            Title = Labels.EditEvent;
            Padding = 0;
            // Gives the view model a reference back to this page before any UI exists.
            ViewModel.Page = this;
            // Placeholder content; BuildUi replaces it once the authenticated page appears.
            Content = new LoadingLayout();
        }

        /// <summary>
        /// Runs on every appearance, so both steps must tolerate being repeated: the Save item is
        /// removed before re-adding, and the content is rebuilt from scratch.
        /// </summary>
        protected override void OnAuthenticatedAppearing()
        {
            base.OnAuthenticatedAppearing();
            RegisterDoneToolbarItem();
            BuildUi();
        }

        private void RegisterDoneToolbarItem()
        {
            // Matches by display text, so only an item whose text equals Labels.Save is found and
            // removed, which keeps repeated appearances from stacking Save buttons.
            var doneToolbarItem = ToolbarItems.FirstOrDefault(c => c.Text == Labels.Save);

            if (doneToolbarItem != null)
                ToolbarItems.Remove(doneToolbarItem);

            // CommandParameter passes this page to DoneCommand; the icon is set only for the
            // Android argument of OnPlatform, leaving iOS and Windows Phone with the text label.
            var saveToolbarItem = new ToolbarItem
            {
                Text = Labels.Save,
                Order = ToolbarItemOrder.Primary,
                Icon = Device.OnPlatform<string>(null, "toolbar_check.png", null),
                CommandParameter = this
            };
            saveToolbarItem.SetBinding(MenuItem.CommandProperty, ("DoneCommand"));
            ToolbarItems.Add(saveToolbarItem);
        }

        private void BuildUi()
        {
            var scrollView = new ScrollView
            {
                Padding = new Thickness(0, App.Layouts.Margin, 0, 0),
                BackgroundColor = Color.White,
                IsClippedToBounds = true,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var layout = new StackLayout
            {
                Padding = 0,
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = App.Layouts.Margin,
                Children =
                {
                    EventTitleEntry(),
                    EventDescriptionEntry(),
                    EventLocationEntry(),
                    EventAllDaySwitch,
                    EventRepeatType(),
                    EventTime()
                }
            };

            // On iOS the delete button sits at the end of the rebuilt form; other platforms get a
            // toolbar item, added only when none with that text exists, because BuildUi repeats on
            // each appearance.
            if (Device.OS == TargetPlatform.iOS)
            {
                var deleteButton = App.Controls.IosDeleteButton(Labels.DeleteEvent);
                deleteButton.Bind(Button.CommandProperty, "DeleteCommand");

                layout.Children.Add(deleteButton);
            }
            else if (ToolbarItems.All(c => c.Text != Labels.DeleteEvent))
            {
                var deleteToolbarItem = new ToolbarItem { Text = Labels.DeleteEvent, Order = ToolbarItemOrder.Secondary };
                deleteToolbarItem.SetBinding(MenuItem.CommandProperty, "DeleteCommand");
                ToolbarItems.Add(deleteToolbarItem);
            }

            scrollView.Content = layout;
            Content = scrollView;
        }
         
        private FloatLabelEntry EventTitleEntry()
        {
            var entry = new FloatLabelEntry {Placeholder = Labels.EventTitle, Keyboard = Keyboard.Chat};
            entry.SetBinding(FloatLabelEntry.TextProperty, "Title");

            return entry;
        }

        private FloatLabelEntry EventDescriptionEntry()
        {
            var entry = new FloatLabelEntry {Placeholder = Labels.EventDescription, Keyboard = Keyboard.Chat};
            entry.SetBinding(FloatLabelEntry.TextProperty, "Description");

            return entry;
        }

        private FloatLabelEntry EventLocationEntry()
        {
            var entry = new FloatLabelEntry { Placeholder = Labels.EventLocation, Keyboard = Keyboard.Chat };
            entry.SetBinding(FloatLabelEntry.TextProperty, "Location");

            return entry;
        }

        private StackLayout EventAllDaySwitch()
        {
            var switchToggle = new Switch().Bind(Switch.IsToggledProperty, "AllDay");

            return new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    () => App.Controls.PrimaryContentLabel(Labels.AllDay),
                    switchToggle
                }
            };
        }

        private StackLayout EventTime()
        {
            var eventTimeStackLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical
            };

            var startStackLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal
            };

            // Although inside EventTime, this sets the page's own Padding, replacing the 0 from
            // the constructor: 10 left and right, 5 bottom, and 20 top on iOS only.
            Padding = new Thickness(10, Device.OnPlatform(20, 0, 0), 10, 5);

            var startDayPicker = new DatePicker
            {
                Format = "ddd, MMMM d, yyyy",
                HorizontalOptions = LayoutOptions.FillAndExpand
            }.Bind(DatePicker.DateProperty, "StartDay");

            // Dates before 1 Jan 1971 count as unset; for example, a default 0001-01-01 StartDate
            // becomes today.
            startDayPicker.Date = ViewModel.StartDate < new DateTime(1971, 1, 1) ? DateTime.Now.Date : ViewModel.StartDate;

            // Replaces the two-way binding from Bind with a one-way-to-source one, so the date
            // chosen above is written into StartDay and later picks flow only from picker to view
            // model.
            startDayPicker.SetBinding(DatePicker.DateProperty, new Binding("StartDay", BindingMode.OneWayToSource));

            // Fires for every picker property change, not just Date; if the start moves to the
            // 10th while the end is the 8th, EndDay becomes the 10th.
            startDayPicker.PropertyChanged += (sender, e) =>
            {
                if (ViewModel.EndDay < ViewModel.StartDay)
                {
                    ViewModel.EndDay = ViewModel.StartDay;
                }
            };

            // The inverted converter hides the time pickers while AllDay is true, leaving only the
            // date pickers.
            var startTimePicker = new TimePicker()
                .Bind(TimePicker.TimeProperty, "StartTime")
                .Bind(IsVisibleProperty, "AllDay", converter: new InvertedBooleanConverter());

            startStackLayout.Children.Add(startDayPicker);
            startStackLayout.Children.Add(startTimePicker);

            var endStackLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal
            };

            var endDayPicker = new DatePicker
            {
                Format = "ddd, MMMM d, yyyy",
                MinimumDate = DateTime.Today,
                HorizontalOptions = LayoutOptions.FillAndExpand
            }.Bind(DatePicker.DateProperty, "EndDay");

            // Same pre-1971 fallback as the start picker, reading EndDate.
            endDayPicker.Date = ViewModel.EndDate < new DateTime(1971, 1, 1) ? DateTime.Now.Date : ViewModel.EndDate;

            // Overrides the Today minimum above, so the earliest selectable end day tracks
            // StartDay instead.
            endDayPicker.SetBinding(DatePicker.MinimumDateProperty, new Binding("StartDay", BindingMode.TwoWay));

            var endTimePicker = new TimePicker()
                .Bind(TimePicker.TimeProperty, "EndTime")
                .Bind(IsVisibleProperty, "AllDay", converter: new InvertedBooleanConverter());

            endStackLayout.Children.Add(endDayPicker);
            endStackLayout.Children.Add(endTimePicker);

            eventTimeStackLayout.Children.Add(() => App.Controls.PrimaryContentLabel(Labels.Start + ":"));
            eventTimeStackLayout.Children.Add(startStackLayout);
            eventTimeStackLayout.Children.Add(() => App.Controls.PrimaryContentLabel(Labels.End + ":"));
            eventTimeStackLayout.Children.Add(endStackLayout);

            return eventTimeStackLayout;
        }

        private StackLayout EventRepeatType()
        {
            var stackLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal
            };

            var picker = new ListPicker {WidthRequest = 120};
            // The numeric keys 1 to 6 are the values written to CalendarItemRepeatTypeID through
            // SelectedValue.
            var items = new List<ListPickerItem>
            {
                new ListPickerItem(1, Labels.RepeatNever),
                new ListPickerItem(2, Labels.RepeatDaily),
                new ListPickerItem(3, Labels.RepeatWeekly),
                new ListPickerItem(4, Labels.RepeatBiweekly),
                new ListPickerItem(5, Labels.RepeatMonthly),
                new ListPickerItem(6, Labels.RepeatYearly),
            };

            picker.ItemsSource = items;
            picker.Bind(ListPicker.SelectedValueProperty, "CalendarItemRepeatTypeID");
            stackLayout.Children.Add(() =>
            {
                View label = App.Controls.PrimaryContentLabel(Labels.RepeatType);
                // Centres the label against the fixed-width picker in the horizontal row.
                label.VerticalOptions = LayoutOptions.Center;
                return label;
            });
            stackLayout.Children.Add(picker);
            return stackLayout;
        }
    }
}
