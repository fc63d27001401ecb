/*
 * Drives a month-by-month event calendar for the signed-in customer. SelectedMonth and
 * SelectedYear choose the month, and changing either runs UpdateOptions, which recomputes whether
 * stepping back or forward stays within MinDate and MaxDate and then raises Refresh.
 * GetEventsAsync fetches that month's calendar items and lets ExpandRepeatEvents append generated
 * copies of recurring ones. It then keeps only the month's items and publishes them as Events,
 * grouped into CalendarDay entries by day. TapCommand and ViewDetails push an event detail page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Threading.Tasks;
using Mobile.Core.Models;
using Mobile.Core.ViewModels.Events;
using Xamarin.Forms;
using Mobile.Core.Views;
using Mobile.Core.Views.Events;

namespace Mobile.Core.ViewModels
{
    public class EventListViewModel : ViewModel
    {
        /// <summary>
        /// Starts as an empty list rather than null, so bindings see an empty calendar before the
        /// first fetch.
        /// </summary>
        private List<CalendarDay> _events = new List<CalendarDay>();
        private readonly ICommand _tapCommand;
        public event EventHandler Refresh;
        /// <summary>
        /// The navigation bounds that UpdateOptions reads. The constructor sets them before its
        /// first UpdateOptions call, and this class never changes them afterwards.
        /// </summary>
        public DateTime MinDate, MaxDate;

        private bool _isPreviousMonthAvailable;
        private bool _isNextMonthAvailable;
        /// <summary>
        /// Initialised to the current month and year, so the constructor's setter calls normally
        /// see equal values and raise nothing.
        /// </summary>
        private int _selectedMonth = DateTime.Now.Month;
        private int _selectedYear = DateTime.Now.Year;
        public EventListViewModel()
        {
            SelectedMonth = DateTime.Now.Month;
            SelectedYear = DateTime.Now.Year;
            // The window is fixed at the moment of construction, so an instance kept past a year
            // change still uses the old window.
            MinDate = DateTime.Now.AddYears(-1).BeginningOfYear();
            MaxDate = DateTime.Now.AddYears(1).EndOfYear();
     

            // Called explicitly because the setters above usually raise nothing. It must come
            // after MinDate and MaxDate are set; otherwise both comparisons would run against
            // DateTime.MinValue, allowing back and refusing forward.
            UpdateOptions();

            // Created once. Its command parameter is passed unchanged to the EventDetailView
            // constructor.
            _tapCommand = new Xamarin.Forms.Command(async data =>
            {
                await App.Navigation.PushAsync(new EventDetailView(data));
            });
        }

        public ICommand TapCommand
        {
            get { return _tapCommand; }
        }

        /// <summary>
        /// UpdateOptions raises this after every selection change, whether or not the availability
        /// flags changed.
        /// </summary>
        protected virtual void OnRefreshReceived(EventArgs e)
        {
            EventHandler handler = Refresh;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public List<CalendarDay> Events
        {
            get
            {
                return _events;
            }
            set
            {
                // Compares references, so assigning a new list with the same content still
                // notifies. Both "Events" and "Items" are announced, so bindings to either name
                // refresh.
                if (_events != value)
                {
                    _events = value;
                    OnPropertyChanged("Events");
                    OnPropertyChanged("Items");
                }
            }
        }
        /// <summary>
        /// Only UpdateOptions sets this; it is meant for enabling a back control.
        /// </summary>
        public bool IsPreviousMonthAvailable
        {
            get
            {
                return _isPreviousMonthAvailable;
            }
            set
            {
                if (_isPreviousMonthAvailable != value)
                {
                    _isPreviousMonthAvailable = value;
                    OnPropertyChanged("IsPreviousMonthAvailable");
                }
            }
        }

        /// <summary>
        /// Only UpdateOptions sets this; it is meant for enabling a forward control.
        /// </summary>
        public bool IsNextMonthAvailable
        {
            get
            {
                return _isNextMonthAvailable;
            }
            set
            {
                if (_isNextMonthAvailable != value)
                {
                    _isNextMonthAvailable = value;
                    OnPropertyChanged("IsNextMonthAvailable");
                }
            }
        }

        /// <summary>
        /// Must stay within 1 to 12. Each change is announced, and the override below then runs
        /// UpdateOptions.
        /// </summary>
        public int SelectedMonth
        {
            get
            {
                return _selectedMonth;
            }
            set
            {
                if (_selectedMonth != value)
                {
                    _selectedMonth = value;
                    OnPropertyChanged("SelectedMonth");
                }
            }
        }
        public int SelectedYear
        {
            get
            {
                return _selectedYear;
            }
            set
            {
                if (_selectedYear != value)
                {
                    _selectedYear = value;
                    OnPropertyChanged("SelectedYear");
                }
            }
        }

        /// <summary>
        /// Every announced SelectedMonth or SelectedYear change recomputes the flags and raises
        /// Refresh. The month-step methods announce the year through base.OnPropertyChanged to skip
        /// this step and get a single Refresh.
        /// </summary>
        protected override void OnPropertyChanged(string name)
        {
            base.OnPropertyChanged(name);
            if (name == "SelectedMonth" || name == "SelectedYear")
            {
                UpdateOptions();
            }
        }

        private void UpdateOptions()
        {
            // Day 1 of the selected month. The DateTime constructor throws
            // ArgumentOutOfRangeException here if SelectedMonth was set outside 1 to 12, and that
            // throw surfaces from the setter.
            var currentMonth = new DateTime(SelectedYear, SelectedMonth, 1);
            // Back is allowed while the first of the prior month is on or after MinDate. Forward
            // is allowed only while the first of the next month is strictly earlier than MaxDate.
            IsPreviousMonthAvailable = currentMonth.AddMonths(-1) >= MinDate;
            IsNextMonthAvailable = currentMonth.AddMonths(1) < MaxDate;
            OnRefreshReceived(new EventArgs());
        }
        public async Task GotoPreviousMonth()
        {
            // On a year change the year is set and announced without UpdateOptions, so only the
            // month's setter raises Refresh, once, for the month moved to; January 2024 becomes
            // December 2023 with no load of January 2023.
            if (SelectedMonth == 1)
            {
                _selectedYear -= 1;
                base.OnPropertyChanged("SelectedYear");
                SelectedMonth = 12;
            }
            else
            {
                // Within a year only the month changes, and its setter alone raises one Refresh.
                SelectedMonth -= 1;
            }
        }

        public async Task GotoNextMonth()
        {
            // December rolls over to January of the next year in the same way: the year is
            // announced through the base method, so only the month's setter raises Refresh.
            if (SelectedMonth == 12)
            {
                _selectedYear += 1;
                base.OnPropertyChanged("SelectedYear");
                SelectedMonth = 1;
            }
            else
            {
                SelectedMonth += 1;
            }
        }

        public async Task GetEventsAsync()
        {
            var identity = App.Identity;
            // The fetch covers the selected calendar month from its first day. startDateMonth is
            // also the key the month filter below compares against.
            DateTime startDateMonth = new DateTime(SelectedYear, SelectedMonth, 1).BeginningOfMonth();
            DateTime finalDateMonth = startDateMonth.EndOfMonth();

            try
            {
                // A failure here or in the expansion goes to the catch, which hands the exception
                // to SetDataError and leaves Events unchanged.
                var events = await App.DataService.GetCalendarItemsAsync(identity.CustomerID, startDateMonth, finalDateMonth);
                // Expansion runs before filtering and ordering, so generated copies are sorted and
                // grouped with the fetched items. OrderBy puts undated items first, and GroupBy
                // keeps keys in the order it first sees them, so days come out ascending.
                await this.ExpandRepeatEvents(events, startDateMonth);
                // Items without a StartDate are grouped under default(DateTime) instead of being
                // dropped; repeating events fetched from an earlier month show only their repeats.
                Events = events
                    .Where(e => !e.StartDate.HasValue || e.StartDate.Value.BeginningOfMonth() == startDateMonth)
                    .OrderBy(e => e.StartDate)
                    .GroupBy(c => c.StartDate.HasValue ? c.StartDate.Value.BeginningOfDay() : new DateTime(), (day, items) => new CalendarDay
                    {
                        Day = day,
                        Events = items.ToList()
                    }).ToList();
             
            }
            catch (Exception ex)
            {
                await this.SetDataError(ex);
            }
        }

        /// <summary>
        /// Appends generated occurrences of recurring events to the list passed in. The fetched
        /// originals are kept, so the expansion adds only the extra days. Items with no start or
        /// end date are never expanded. currentMonth is the month fetched, read before the fetch.
        /// </summary>
        private async Task ExpandRepeatEvents(List<CalendarItem> events, DateTime currentMonth)
        {
            // Copies are collected here and appended at the end, because adding to events while
            // the foreach enumerates it would throw InvalidOperationException.
            var calendarItems = new List<CalendarItem>();
            foreach (var calendarItem in events)
            {
                if (!calendarItem.StartDate.HasValue)
                {
                    continue;
                }
                if (!calendarItem.EndDate.HasValue)
                {
                    continue;
                }

                // A daily item that spans several dates gets one copy per extra day. A single-day
                // daily item adds nothing, so only the fetched original remains.
                if (calendarItem.CalendarItemRepeatTypeID == (int)CalendarItemRepeatType.Daily && calendarItem.StartDate.Value.Date != calendarItem.EndDate.Value.Date)
                {
                    // Example: a start on the 3rd at 09:00 and an end on the 6th give 3, so copies
                    // start on the 4th, 5th and 6th at 09:00, and each keeps the original EndDate.
                    var repeatedEventDays = (calendarItem.EndDate.Value.Date - calendarItem.StartDate.Value.Date).Days;
                    for (int j = 1; j <= repeatedEventDays; j++)
                    {
                        var ci = new CalendarItem
                        {
                            CalendarItemID = calendarItem.CalendarItemID,
                            Title = calendarItem.Title,
                            CustomerID = calendarItem.CustomerID,
                            StartDate = calendarItem.StartDate,
                            EndDate = calendarItem.EndDate
                        };
                        if (ci.StartDate.HasValue)
                        {
                            ci.StartDate = ci.StartDate.Value.AddDays(j);
                        }
                        calendarItems.Add(ci);
                    }
                }
                else if (calendarItem.CalendarItemRepeatTypeID == (int) CalendarItemRepeatType.Weekly)
                {
                    // Weekly items that start on or before the first of the month fill each day
                    // of the month.
                    if (calendarItem.StartDate.Value <= currentMonth.BeginningOfMonth())
                    {
                        // The day number of EndOfMonth sets the copy count. For a month whose
                        // EndOfMonth falls on the 30th, copies are dated the 1st to the 30th at
                        // midnight.
                        var daysInMonth = currentMonth.EndOfMonth().Day;
                        for (int j = 1; j <= daysInMonth; j++)
                        {
                            var ci = new CalendarItem
                            {
                                CalendarItemID = calendarItem.CalendarItemID,
                                Title = calendarItem.Title,
                                CustomerID = calendarItem.CustomerID,
                                StartDate = calendarItem.StartDate,
                                EndDate = calendarItem.EndDate
                            };
                            if (ci.StartDate.HasValue)
                            {
                                ci.StartDate = new DateTime(currentMonth.Year, currentMonth.Month, j);
                            }
                            calendarItems.Add(ci);
                        }
                    }
                    else
                    {
                        // Example: a start on the 10th at 18:00, in a month whose EndOfMonth is
                        // the 30th, gives 20 copies dated the 11th to the 30th at 18:00.
                        var repeatedEventMonthDays = (currentMonth.EndOfMonth().Day - calendarItem.StartDate.Value.Day);
                        for (int j = 1; j <= repeatedEventMonthDays; j++)
                        {
                            var ci = new CalendarItem
                            {
                                CalendarItemID = calendarItem.CalendarItemID,
                                Title = calendarItem.Title,
                                CustomerID = calendarItem.CustomerID,
                                StartDate = calendarItem.StartDate,
                                EndDate = calendarItem.EndDate
                            };
                            if (ci.StartDate.HasValue)
                            {
                                ci.StartDate = ci.StartDate.Value.AddDays(j);
                            }
                            calendarItems.Add(ci);
                        }
                    }
                }
                else if (calendarItem.CalendarItemRepeatTypeID == (int)CalendarItemRepeatType.SemiWeekly)
                {
                    // Occurrences step 7 days from the original's date part, so every copy starts
                    // at midnight. Stepping begins at the original date even when that lies many
                    // weeks before the month.
                    for (var day = calendarItem.StartDate.Value.Date; day <= currentMonth.EndOfMonth(); day = day.AddDays(7))
                    {
                        // The window reaches 7 days before the 1st, so an occurrence in the
                        // previous month's last week can still add span days that fall inside this
                        // month.
                        if (day >= currentMonth.BeginningOfMonth().AddDays(-7))
                        {                            
                            var ci = new CalendarItem
                            {
                                CalendarItemID = calendarItem.CalendarItemID,
                                Title = calendarItem.Title,
                                CustomerID = calendarItem.CustomerID,
                                StartDate = calendarItem.StartDate,
                                EndDate = calendarItem.EndDate
                            };
                            if (ci.StartDate.HasValue)
                            {
                                ci.StartDate = day;
                            }               
                                
                            // The original is already in the fetched list, and occurrences before
                            // the 1st only feed the span copies below.
                            if (day != calendarItem.StartDate.Value.Date && day >= currentMonth.BeginningOfMonth())
                            {
                                calendarItems.Add(ci);                                
                            }
                            
                            // A multi-day item has its remaining days filled for each occurrence
                            // in the window, including the original's own date.
                            if (calendarItem.StartDate.Value.Date != calendarItem.EndDate.Value.Date)
                            {
                                var repeatedEventDays = (calendarItem.EndDate.Value.Date - calendarItem.StartDate.Value.Date).Days;
                                // Example: an occurrence on Jan 29 with a 3-day span gives Jan 30,
                                // Jan 31 and Feb 1, and when February is fetched only Feb 1 is
                                // kept.
                                for (int j = 1; j <= repeatedEventDays; j++)
                                {
                                    var newCi = new CalendarItem
                                    {
                                        CalendarItemID = ci.CalendarItemID,
                                        Title = ci.Title,
                                        CustomerID = ci.CustomerID,
                                        StartDate = ci.StartDate,
                                        EndDate = ci.EndDate
                                    };
                                    if (newCi.StartDate.HasValue)
                                    {
                                        newCi.StartDate = newCi.StartDate.Value.AddDays(j);
                                    }
                                    //Let's not add any day that is in the previous month. Just because the event is + 2 days and occurs on the last week of the previous month. 
                                    if (newCi.StartDate.HasValue && newCi.StartDate.Value.Date >= currentMonth.BeginningOfMonth())
                                    {
                                        calendarItems.Add(newCi);
                                    }
                                }
                            }
                        }
                    }      
                }
                else if (calendarItem.CalendarItemRepeatTypeID == (int)CalendarItemRepeatType.Monthly)
                {
                    // Same scheme as the branch above, but with a 14-day step and a 14-day
                    // look-back window.
                    for (var day = calendarItem.StartDate.Value.Date; day <= currentMonth.EndOfMonth(); day = day.AddDays(14))
                    {
                        if (day >= currentMonth.BeginningOfMonth().AddDays(-14))
                        {                            
                            var ci = new CalendarItem
                            {
                                CalendarItemID = calendarItem.CalendarItemID,
                                Title = calendarItem.Title,
                                CustomerID = calendarItem.CustomerID,
                                StartDate = calendarItem.StartDate,
                                EndDate = calendarItem.EndDate
                            };
                            if (ci.StartDate.HasValue)
                            {
                                ci.StartDate = day;
                            }               
                                
                            // As above, the original and occurrences before the 1st are not added
                            // themselves.
                            if (day != calendarItem.StartDate.Value.Date && day >= currentMonth.BeginningOfMonth())
                            {
                                calendarItems.Add(ci);                                
                            }
                            
                            if (calendarItem.StartDate.Value.Date != calendarItem.EndDate.Value.Date)
                            {
                                var repeatedEventDays = (calendarItem.EndDate.Value.Date - calendarItem.StartDate.Value.Date).Days;
                                for (int j = 1; j <= repeatedEventDays; j++)
                                {
                                    var newCi = new CalendarItem
                                    {
                                        CalendarItemID = ci.CalendarItemID,
                                        Title = ci.Title,
                                        CustomerID = ci.CustomerID,
                                        StartDate = ci.StartDate,
                                        EndDate = ci.EndDate
                                    };
                                    if (newCi.StartDate.HasValue)
                                    {
                                        newCi.StartDate = newCi.StartDate.Value.AddDays(j);
                                    }
                                    //Let's not add any day that is in the previous month. Just because the event is + 2 days and occurs on the last week of the previous month. 
                                    if (newCi.StartDate.HasValue && newCi.StartDate.Value.Date >= currentMonth.BeginningOfMonth())
                                    {
                                        calendarItems.Add(newCi);
                                    }
                                }
                            }
                        }
                    }                   
                }
                else if (calendarItem.CalendarItemRepeatTypeID == (int)CalendarItemRepeatType.BiMonthly)
                {
                    // Exactly one copy per fetched month. This copy carries CalendarID and
                    // Description as well, while its span copies below carry only the ID, title,
                    // customer and dates.
                    var ci = new CalendarItem
                    {
                        CalendarItemID = calendarItem.CalendarItemID,
                        CustomerID = calendarItem.CustomerID,
                        CalendarID = calendarItem.CalendarID,
                        Title = calendarItem.Title,
                        Description = calendarItem.Description,
                        StartDate = calendarItem.StartDate,
                        EndDate = calendarItem.EndDate
                    };
                    if (ci.StartDate.HasValue)
                    {
                        // Example: an original on the 31st fetched for February 2024 lands on the
                        // 29th, and fetched for April on the 30th; the time of day is dropped.
                        ci.StartDate = new DateTime(currentMonth.Year, currentMonth.Month, Math.Min(calendarItem.StartDate.Value.Day, DateTime.DaysInMonth(currentMonth.Year, currentMonth.Month)));
                    }

                    // In the original's own month only the span copies are added, because the
                    // original is already listed.
                    if (calendarItem.StartDate.Value.BeginningOfMonth() != currentMonth.BeginningOfMonth())
                    {
                        calendarItems.Add(ci);
                    }

                    if (calendarItem.StartDate.Value.Date != calendarItem.EndDate.Value.Date)
                    {
                        var repeatedEventDays = (calendarItem.EndDate.Value.Date - calendarItem.StartDate.Value.Date).Days;
                        for (int j = 1; j <= repeatedEventDays; j++)
                        {
                            var newCi = new CalendarItem
                            {
                                CalendarItemID = ci.CalendarItemID,
                                Title = ci.Title,
                                CustomerID = ci.CustomerID,
                                StartDate = ci.StartDate,
                                EndDate = ci.EndDate
                            };
                            if (newCi.StartDate.HasValue)
                            {
                                newCi.StartDate = newCi.StartDate.Value.AddDays(j);
                            }
                            // Span copies are not checked against the month here; any that run
                            // past the month's end are dropped by the month filter in
                            // GetEventsAsync.
                            calendarItems.Add(newCi);
                        }
                    }
                }
                else if (calendarItem.CalendarItemRepeatTypeID == (int)CalendarItemRepeatType.Yearly)
                {
                    // Expands only in the original's own month of the year, however many years
                    // have passed.
                    if (calendarItem.EndDate.HasValue
                        && calendarItem.StartDate.Value.Month == currentMonth.Month)
                    {
                        var ci = new CalendarItem
                        {
                            CalendarItemID = calendarItem.CalendarItemID,
                            CustomerID = calendarItem.CustomerID,
                            CalendarID = calendarItem.CalendarID,
                            Title = calendarItem.Title,
                            Description = calendarItem.Description,
                            StartDate = calendarItem.StartDate,
                            EndDate = calendarItem.EndDate
                        };
                        if (ci.StartDate.HasValue)
                        {
                            // Example: a Feb 29, 2024 original fetched for February 2025 lands on
                            // Feb 28, 2025 at midnight.
                            ci.StartDate = new DateTime(currentMonth.Year, calendarItem.StartDate.Value.Month, Math.Min(calendarItem.StartDate.Value.Day, DateTime.DaysInMonth(currentMonth.Year, calendarItem.StartDate.Value.Month)));
                        }

                        // In the original's own year the original is already listed, so only its
                        // span copies are added.
                        if (calendarItem.StartDate.Value.Year != currentMonth.Year)
                        {
                            calendarItems.Add(ci);
                        }
                        if (calendarItem.StartDate.Value.Date != calendarItem.EndDate.Value.Date)
                        {
                            var repeatedEventDays = (calendarItem.EndDate.Value.Date - calendarItem.StartDate.Value.Date).Days;
                            for (int j = 1; j <= repeatedEventDays; j++)
                            {
                                var newCi = new CalendarItem
                                {
                                    CalendarItemID = ci.CalendarItemID,
                                    Title = ci.Title,
                                    CustomerID = ci.CustomerID,
                                    StartDate = ci.StartDate,
                                    EndDate = ci.EndDate
                                };
                                if (newCi.StartDate.HasValue)
                                {
                                    newCi.StartDate = newCi.StartDate.Value.AddDays(j);
                                }
                                // Like the other span copies, these are filtered to the month only
                                // later, in GetEventsAsync.
                                calendarItems.Add(newCi);
                            }
                        }
                    }
                }
            }
            events.AddRange(calendarItems);
        }

        /// <summary>
        /// Takes a view model the caller has already built, while TapCommand passes its raw command
        /// parameter instead.
        /// </summary>
        public async Task ViewDetails(EventViewModel eventView)
        {
            await App.Navigation.PushAsync(new EventDetailView(eventView));
        }
    }

}
