/*
 * Loads the signed-in customer's wall in pages of RowCount items and appends each page to
 * WallItems. Each request starts from the entry date of the last item received so far. A normal
 * load drives IsBusy and a page load drives IsPaginationBusy, both set and cleared on the main
 * thread. When a page comes back with fewer than RowCount items, the model stops receiving
 * CellAppearing messages from wall item cells.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Mobile.Core.Models;
using Mobile.Core.Settings;
using Xamarin.Forms;

namespace Mobile.Core.ViewModels
{
    public class CustomerWallListViewModel : ViewModel
    {
        /// <summary>
        /// Page size sent with each request; a page of exactly this many items keeps the
        /// CellAppearing subscription.
        /// </summary>
        public int RowCount = 25;

        private List<CustomerWallItem> _wallItems;
        private DateTime _startDate;
        private int _lastID;

        private bool _isPaginationBusy;

        public CustomerWallListViewModel()
        {
            WallItems = new List<CustomerWallItem>();
            // The first request is made from the end of today; later requests start from the last
            // item's EntryDate.
            StartDate = DateTimeExtensions.EndOfDay(DateTime.Now);
        }

        public List<CustomerWallItem> WallItems
        {
            get { return _wallItems; }
            set
            {
                if (Equals(_wallItems, value)) return;
                _wallItems = value;
                OnPropertyChanged("WallItems");
            }
        }
        public DateTime StartDate
        {
            get { return _startDate; }
            set
            {
                if (Equals(_startDate, value)) return;
                _startDate = value;
                OnPropertyChanged("StartDate");
            }
        }
        public int LastID
        {
            get { return _lastID; }
            set
            {
                if (_lastID == value) return;
                _lastID = value;
                OnPropertyChanged();
            }
        }

        public bool IsPaginationBusy
        {
            get { return _isPaginationBusy; }
            set
            {
                if (_isPaginationBusy == value) return;
                _isPaginationBusy = value;
                // Raises both the IsPaginationBusyChanged event and the property change, so
                // listeners of either kind see the flag.
                OnIsPaginationBusyChanged();
                OnPropertyChanged();
            }
        }

        public event EventHandler IsPaginationBusyChanged;

        protected virtual void OnIsPaginationBusyChanged()
        {
            EventHandler handler = IsPaginationBusyChanged;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        public async Task GetCustomerWallItemsAsync(bool isPagination = false)
        {
            // The busy flag is posted to the main thread, not set inline, so it may change after
            // the request has already started.
            Device.BeginInvokeOnMainThread(() =>
            {
                if (isPagination)
                {
                    IsPaginationBusy = true;
                }
                else
                {
                    IsBusy = true;
                }
            });

            // Fetch errors are not caught here; they reach the caller after the busy flag is
            // cleared.
            try
            {
                var items = (await App.DataService.GetCustomerWallItemsAsync(App.Identity.CustomerID, RowCount, StartDate)).ToList();
                if (items.Count > 0)
                {
                    // Example: if the last of 25 items has EntryDate T and ID 812, the next call
                    // requests from T and LastID becomes 812; an empty page leaves both unchanged.
                    StartDate = items.Last().EntryDate;
                    LastID = items.Last().CustomerWallItemID;
                }

                // Each fetch adds its page to WallItems.
                WallItems = WallItems.Concat(items).ToList();

                // Example: 12 items with RowCount 25 unsubscribes; exactly 25 keeps the
                // subscription.
                if (items.Count != RowCount)
                {
                    Xamarin.Forms.MessagingCenter.Unsubscribe<Views.CustomerWallListItemCell, int>(this, "CellAppearing");
                }

                if (items.Count == RowCount)
                {
                    App.DataService.GetCustomerWallItemsAsync(App.Identity.CustomerID, RowCount, StartDate);
                }
            }
            finally
            {
                // Cleared whether or not the fetch succeeded.
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (isPagination)
                    {
                        IsPaginationBusy = false;
                    }
                    else
                    {
                        IsBusy = false;
                    }
                });
            }

        }
    }
}
