/*
 * Loads the details of one commission: the paid rank for the commission's period, then the list of
 * bonuses. `Commission` must be set before `GetCommissionsDetailsAsync` runs, because both loaders
 * read it. The derived historical and real-time views are plain type casts of `Commission`. Each
 * loader raises its own busy flag and event, and sends its errors to `SetDataError`. A failure in
 * the paid-rank step therefore does not stop the bonus step from running.
 */
using System;
using System.Threading.Tasks;
using Mobile.Core.Models;
using CommissionBonus = ObbeTo.Shared.CommissionBonus;

namespace Mobile.Core.ViewModels
{
    public class CommissionsDetailViewModel : ViewModel
    {
        private ICommission _commission;
        private Rank _paidRank;
        private CommissionBonus[] _bonuses;
        private bool _isPaidRankBusy;
        private bool _isHistoricalCommissionBonusesBusy;

        /// <summary>
        /// Starting values give bindings a non-null rank and an empty bonus array before any data
        /// loads.
        /// </summary>
        public CommissionsDetailViewModel()
        {
            PaidRank = Rank.Default;
            Bonuses = new CommissionBonus[] { };
        }

        public ICommission Commission
        {
            get
            {
                return _commission;
            }
            set
            {
                if (Equals(_commission, value))
                    return;

                _commission = value;
                // The four cast-based properties have no setters of their own, so they are raised
                // here whenever the underlying commission changes.
                OnPropertyChanged("HistoricalCommission");
                OnPropertyChanged("IsHistoricalCommission");
                OnPropertyChanged("RealTimeCommission");
                OnPropertyChanged("IsRealTimeCommission");
                OnPropertyChanged();
            }
        }

        public Rank PaidRank
        {
            get
            {
                return _paidRank;
            }
            set
            {
                if (Equals(_paidRank, value))
                    return;

                _paidRank = value;
                OnPropertyChanged();
            }
        }

        public CommissionBonus[] Bonuses
        {
            get
            {
                return _bonuses;
            }
            set
            {
                if (Equals(_bonuses, value))
                    return;

                _bonuses = value;
                OnPropertyChanged();
            }
        }

        public HistoricalCommission HistoricalCommission { get { return Commission as HistoricalCommission; } }
        public bool IsHistoricalCommission { get { return HistoricalCommission != null; } }

        public RealTimeCommission RealTimeCommission { get { return Commission as RealTimeCommission; } }
        public bool IsRealTimeCommission { get { return RealTimeCommission != null; } }

        public bool IsPaidRankBusy
        {
            get
            {
                return _isPaidRankBusy;
            }
            set
            {
                if (_isPaidRankBusy == value)
                    return;

                _isPaidRankBusy = value;
                // The typed event fires before `PropertyChanged`, so event subscribers see the new
                // value first.
                OnIsPaidRankBusyChanged();
                OnPropertyChanged();
            }
        }
        public event EventHandler IsPaidRankBusyChanged;
        protected virtual void OnIsPaidRankBusyChanged()
        {
            // Copying the delegate to a local means an unsubscribe between the null check and the
            // call cannot leave a null handler.
            var handler = IsPaidRankBusyChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        public bool IsHistoricalCommissionBonusesBusy
        {
            get
            {
                return _isHistoricalCommissionBonusesBusy;
            }
            set
            {
                if (_isHistoricalCommissionBonusesBusy == value)
                    return;

                _isHistoricalCommissionBonusesBusy = value;
                OnIsHistoricalCommissionBonusesBusyChanged();
                OnPropertyChanged();
            }
        }
        public event EventHandler IsHistoricalCommissionBonusesBusyChanged;
        protected virtual void OnIsHistoricalCommissionBonusesBusyChanged()
        {
            var handler = IsHistoricalCommissionBonusesBusyChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        
        /// <summary>
        /// The two loads run one after the other, not in parallel, and `IsBusy` spans both. Each
        /// helper catches its own exceptions, so a failed paid-rank call still lets the bonus load
        /// run.
        /// </summary>
        public async Task GetCommissionsDetailsAsync()
        {
            IsBusy = true;

            await GetPaidRank(App.Identity);
            await GetHistoricalCommissionBonuses(App.Identity);

            IsBusy = false;
        }

        private async Task GetHistoricalCommissionBonuses(Identity identity)
        {
            IsHistoricalCommissionBonusesBusy = true;

            try
            {

                // A real-time commission already carries its bonuses, so no service call is made.
                // Any other commission is treated as historical and fetched by its run id.
                if (IsRealTimeCommission)
                {
                    Bonuses = RealTimeCommission.Bonuses;
                }
                else
                {
                    Bonuses = await App.DataService.GetCustomerHistoricalCommissionBonusesAsync(identity.CustomerID, HistoricalCommission.CommissionRunID);
                }
            }
            catch (Exception e)
            {
                // On failure `Bonuses` keeps its previous value, which is the empty array if
                // nothing has loaded yet.
                await SetDataError(e);
            }

            // This reset sits after the try/catch rather than in a finally. It runs after success
            // and after a handled error.
            IsHistoricalCommissionBonusesBusy = false;
        }

        private async Task GetPaidRank(Identity identity)
        {
            IsPaidRankBusy = true;

            try
            {
                // The paid rank is keyed by customer plus the commission period's type id and
                // period id. It dereferences `Commission.Period`, so `Commission` must already be
                // set.
                PaidRank = await App.DataService.GetCustomerPaidRankAsync(identity.CustomerID, Commission.Period.PeriodTypeID, Commission.Period.PeriodID);
            }
            catch (Exception e)
            {
                await SetDataError(e);
            }

            IsPaidRankBusy = false;
        }

    }
}
