using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Mobile.Core.Models;
using Mobile.Core.Resources;
using Mobile.Core.Views.Events;
using Xamarin.Forms;

namespace Mobile.Core.ViewModels.Events
{
    /// <summary>
    /// One calendar event as the detail and edit pages show it. The editor sets the days and the
    /// times apart; DoneCommand joins them into StartDate and EndDate and inserts or updates the
    /// event, DeleteCommand deletes it.
    /// </summary>
    public class EventViewModel : ViewModel
    {
        private static readonly DateTime FirstDay = new DateTime(1971, 1, 1);

        private string _title, _description, _location;
        private bool _allDay;
        private DateTime _startDay, _endDay;
        private TimeSpan _startTime, _endTime;
        private int _calendarItemRepeatTypeID = (int)CalendarItemRepeatType.Never;
        private ICommand _doneCommand, _deleteCommand;

        public EventViewModel() : this(null)
        {
        }

        public EventViewModel(CalendarItem item)
        {
            Load(item ?? new CalendarItem { CalendarItemRepeatTypeID = (int)CalendarItemRepeatType.Never });
        }

        public int CalendarItemID { get; private set; }
        public int CalendarID { get; private set; }
        public int CustomerID { get; private set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }

        public string Title { get { return _title; } set { Set(ref _title, value); } }
        public string Description { get { return _description; } set { Set(ref _description, value); } }
        public string Location { get { return _location; } set { Set(ref _location, value); } }
        public bool AllDay { get { return _allDay; } set { Set(ref _allDay, value); } }
        public DateTime StartDay { get { return _startDay; } set { Set(ref _startDay, value); } }
        public DateTime EndDay { get { return _endDay; } set { Set(ref _endDay, value); } }
        public TimeSpan StartTime { get { return _startTime; } set { Set(ref _startTime, value); } }
        public TimeSpan EndTime { get { return _endTime; } set { Set(ref _endTime, value); } }
        public int CalendarItemRepeatTypeID { get { return _calendarItemRepeatTypeID; } set { Set(ref _calendarItemRepeatTypeID, value); } }

        /// <summary>
        /// Takes the values of a stored event; a new one (no dates) starts and ends today.
        /// </summary>
        public void Load(CalendarItem item)
        {
            CalendarItemID = item.CalendarItemID;
            CalendarID = item.CalendarID;
            CustomerID = item.CustomerID;
            StartDate = item.StartDate ?? default(DateTime);
            EndDate = item.EndDate ?? StartDate;
            Title = item.Title;
            Description = item.Description;
            Location = item.Location;
            AllDay = item.AllDay;
            CalendarItemRepeatTypeID = item.CalendarItemRepeatTypeID;
            StartDay = StartDate < FirstDay ? DateTime.Today : StartDate.Date;
            EndDay = EndDate < FirstDay ? DateTime.Today : EndDate.Date;
            StartTime = StartDate.TimeOfDay;
            EndTime = EndDate.TimeOfDay;
        }

        /// <summary>
        /// Reads the stored event again, so an occurrence of a repeating event shows the event
        /// itself with all its fields.
        /// </summary>
        public async Task LoadAsync()
        {
            if (CalendarItemID != 0)
            {
                Load(await App.DataService.GetCalendarItemAsync(CalendarItemID));
            }
        }

        public ICommand DoneCommand
        {
            get
            {
                return _doneCommand ?? (_doneCommand = new Command<Page>(async view =>
                {
                    // The editor keeps the end day on or after the start day; an end time before
                    // the start time is moved up to the start the same way.
                    StartDate = StartDay.Date + (AllDay ? TimeSpan.Zero : StartTime);
                    EndDate = EndDay.Date + (AllDay ? TimeSpan.Zero : EndTime);
                    if (EndDate < StartDate)
                    {
                        EndDate = StartDate;
                    }

                    try
                    {
                        var item = ToCalendarItem();
                        Load(CalendarItemID == 0
                            ? await App.DataService.InsertCalendarEventAsync(item)
                            : await App.DataService.UpdateCalendarItemAsync(item));
                        await App.Navigation.PopAsync();
                    }
                    catch (Exception e)
                    {
                        (view ?? Page).LogWithAlert(e, string.Format(Labels.Alert_GenericErrorBodyWithExceptionFormat, e.Message));
                    }
                }));
            }
        }

        /// <summary>
        /// Deletes the event and leaves its edit page, and the detail page under it, for the list.
        /// </summary>
        public ICommand DeleteCommand
        {
            get
            {
                return _deleteCommand ?? (_deleteCommand = new Command(async () =>
                {
                    try
                    {
                        await App.DataService.DeleteEventAsync(ToCalendarItem());
                        var detail = App.Navigation.NavigationStack.Reverse().Skip(1).FirstOrDefault() as EventDetailView;
                        if (detail != null)
                        {
                            App.Navigation.RemovePage(detail);
                        }
                        await App.Navigation.PopAsync();
                    }
                    catch (Exception e)
                    {
                        Page.LogWithAlert(e, string.Format(Labels.Alert_GenericErrorBodyWithExceptionFormat, e.Message));
                    }
                }));
            }
        }

        private CalendarItem ToCalendarItem()
        {
            return new CalendarItem
            {
                CalendarItemID = CalendarItemID,
                CalendarID = CalendarID,
                CustomerID = CustomerID != 0 ? CustomerID : App.Identity.CustomerID,
                Title = Title,
                Description = Description,
                Location = Location,
                AllDay = AllDay,
                StartDate = StartDate,
                EndDate = EndDate,
                CalendarItemRepeatTypeID = CalendarItemRepeatTypeID
            };
        }

        private void Set<T>(ref T field, T value, [CallerMemberName] string name = null)
        {
            if (Equals(field, value)) return;
            field = value;
            OnPropertyChanged(name);
        }
    }
}
