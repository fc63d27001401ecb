using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Mobile.Core.Views;
using Lead = ObbeTo.Shared.Lead;

namespace Mobile.Core.ViewModels
{
    /// <summary>
    /// The current member's leads sorted by first name, with a client-side name filter that keeps a
    /// snapshot of the full list.
    /// </summary>
    public class LeadListViewModel : ViewModel
    {
        public ObservableCollection<LeadViewModel> Leads
        {
            get { return _leads; }
            set
            {
                if (Equals(_leads, value))
                {
                    return;
                }
                _leads = value;
                OnPropertyChanged("Leads");
            }
        }
        private ObservableCollection<LeadViewModel> _leads = new ObservableCollection<LeadViewModel>();

        public async Task GetLeads()
        {
            IsBusy = true;
            try
            {
                var identity = App.Identity;
                var leads = await App.DataService.GetLeadsAsync(identity.CustomerID);
                // The collection is cleared first, so calling this again lists every lead once.
                Leads.Clear();
                if (leads.Length > 0)
                {
                    foreach (var lead in leads.OrderBy(x => x.FirstName))
                    {
                        Leads.Add(lead.ToLeadViewModel());
                    }
                }
            }
            catch (Exception e)
            {
                await this.SetDataError(e);
            }
            // Reached on both success and error, because the exception is caught above.
            IsBusy = false;
        }

        private ObservableCollection<LeadViewModel> _unFilteredLeads;
        private string currentSearch = "";
        public void FilterLeads(string searchString)
        {
            currentSearch = searchString;
            if (_unFilteredLeads == null)
            {
                // The snapshot is taken on the first filter and reused afterwards, so Leads must
                // be fully loaded before any search.
                _unFilteredLeads = new ObservableCollection<LeadViewModel>(Leads);
            }
            // Only the names are lowercased, so the search string must be lowercase to match. A
            // null first or last name throws here.
            var result = _unFilteredLeads.Where(i => i.FirstName.ToLower().Contains(currentSearch) || i.LastName.ToLower().Contains(currentSearch)).ToList();
            // When nothing matches, the previous list stays on screen.
            if (result.Any())
            {
                Leads = new ObservableCollection<LeadViewModel>(result);
            }
        }

        public void ResetFilter()
        {
            currentSearch = "";
            // Equal counts are taken to mean that no filter is active.
            if (_unFilteredLeads != null && Leads.Count != _unFilteredLeads.Count)
            {
                Leads = new ObservableCollection<LeadViewModel>(_unFilteredLeads);
            }
        }

        public void AddLead(LeadViewModel lead)
        {
            // Once a snapshot exists the lead goes into it, which is re-sorted and re-filtered, so
            // it shows only if it matches the search (every lead matches an empty one).
            if (_unFilteredLeads != null)
            {
                _unFilteredLeads.Add(lead);
                _unFilteredLeads = new ObservableCollection<LeadViewModel>(_unFilteredLeads.OrderBy(c => c.FirstName));
                FilterLeads(currentSearch);
            }
            else
            {
                Leads.Add(lead);
                Leads = new ObservableCollection<LeadViewModel>(Leads.OrderBy(c => c.FirstName));
            }
            OnPropertyChanged("Leads");
        }

        public void RemoveLead(LeadViewModel lead)
        {
            // Matches on LeadID, so a different instance with the same ID is still removed. It is
            // removed from the filter snapshot too, so a later search or reset does not bring it back.
            _unFilteredLeads?.Remove(_unFilteredLeads.FirstOrDefault(i => i.LeadID == lead.LeadID));
            var leadInList = Leads.FirstOrDefault(i => i.LeadID == lead.LeadID);
            if (leadInList != null)
            {
                Leads.Remove(leadInList);
                OnPropertyChanged("Leads");
            }
        }

        public async Task ViewDetails(LeadViewModel lead)
        {
            await App.Navigation.PushAsync(new LeadDetailView(lead.LeadID), false);

        }

        private ICommand _tapCommand;
        public ICommand TapCommand
        {
            get { return _tapCommand ?? (_tapCommand = new Xamarin.Forms.Command(async data =>
            {
                await App.Navigation.PushAsync(new ContactListView());
            })); }
        }

        internal void UpdateLead(LeadViewModel lead)
        {
            var leadInList = Leads.FirstOrDefault(i => i.LeadID == lead.LeadID);
            // Re-added at the end, so the list is no longer sorted by first name. If no lead
            // matches, Remove(null) has no effect and the lead is still added.
            Leads.Remove(leadInList);
            Leads.Add(lead);
            OnPropertyChanged("Leads");
        }
    }
}
