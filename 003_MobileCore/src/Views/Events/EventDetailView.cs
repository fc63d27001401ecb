/*
 * Shows one calendar event held by an EventViewModel. The constructor sets a loading layout and an
 * edit toolbar item that opens EventEditView on the same view model. Each authenticated appearance
 * loads the event again and rebuilds the whole content from the view model, so changes made in the
 * editor show on return. Load errors go to OnInitializingError.
 */
using System;
using Mobile.Core.Models;
using Mobile.Core.Resources;
using Mobile.Core.ViewModels.Events;
using Xamarin.Forms;

namespace Mobile.Core.Views.Events
{
    /// <summary>
    /// Shows one calendar event, read again from the server each time the page appears, with an
    /// edit action that opens EventEditView for it.
    /// </summary>
    public class EventDetailView : AuthenticatedContentPage
    {
        /// <summary>
        /// Repeat type IDs start at 1: ID 1 maps to index 0 (RepeatNever), and ID 6 maps to index 5
        /// (RepeatYearly).
        /// </summary>
        private static readonly string[] RepeatLabels =
        {
            Labels.RepeatNever, Labels.RepeatDaily, Labels.RepeatWeekly, Labels.RepeatBiweekly, Labels.RepeatMonthly, Labels.RepeatYearly
        };

        /// <summary>
        /// The tapped item of the events list: a CalendarItem.
        /// </summary>
        public EventDetailView(object data) : this(new EventViewModel(data as CalendarItem))
        {
        }

        public EventDetailView(EventViewModel viewModel)
        {
            // The same view model is later passed to EventEditView, so the editor works on this
            // instance.
            ViewModel = viewModel;
            ViewModel.Page = this;
            BindingContext = ViewModel;
            Title = ViewModel.Title;
            Content = new LoadingLayout();

            ToolbarItems.Add(new ToolbarItem
            {
                Text = Labels.EditEvent,
                Order = ToolbarItemOrder.Primary,
                Command = new Command(async () => await App.Navigation.PushAsync(new EventEditView(ViewModel)))
            });
        }

        public EventViewModel ViewModel { get; private set; }

        protected override async void OnAuthenticatedAppearing()
        {
            base.OnAuthenticatedAppearing();
            try
            {
                // The load runs on every appearance, not once, so BuildUi always works from fresh
                // data.
                await ViewModel.LoadAsync();
                BuildUi();
            }
            catch (Exception e)
            {
                OnInitializingError(e);
            }
        }

        private void BuildUi()
        {
            // All-day events show the long date only ("D"); timed events show the full date with
            // short time ("f").
            var format = ViewModel.AllDay ? "D" : "f";
            // An ID outside 1 to RepeatLabels.Length gives an empty repeat text instead of an
            // index error.
            var repeat = ViewModel.CalendarItemRepeatTypeID;
            // The title is set again because the loaded title can differ from the one shown at
            // construction.
            Title = ViewModel.Title;
            Content = new ScrollView
            {
                Content = new StackLayout
                {
                    Padding = App.Layouts.Margin,
                    Spacing = App.Layouts.Margin,
                    Children =
                    {
                        App.Controls.PrimaryContentLabel(ViewModel.Title, 2, true),
                        App.Controls.SecondaryContentLabel(Labels.Start + ": " + ViewModel.StartDate.ToString(format)),
                        App.Controls.SecondaryContentLabel(Labels.End + ": " + ViewModel.EndDate.ToString(format)),
                        App.Controls.SecondaryContentLabel(Labels.RepeatType + ": " + (repeat >= 1 && repeat <= RepeatLabels.Length ? RepeatLabels[repeat - 1] : string.Empty)),
                        App.Controls.SecondaryContentLabel(ViewModel.Location),
                        App.Controls.TertiaryContentLabel(ViewModel.Description, 10, true)
                    }
                }
            };
        }
    }
}
