/*
 * Shows a loading layout, subscribes to "LeadAdded" messages, then fetches the leads and swaps in
 * the shared searchable list bound to Leads. Search text goes lower-cased to FilterLeads, and a
 * cleared box calls ResetFilter. Tapping a lead asks the view model to show its details.
 */
using System;
using Mobile.Core.ViewModels;
using Xamarin.Forms;
using Mobile.Core.Resources;

namespace Mobile.Core.Views
{
    /// <summary>
    /// The member's leads with a name search; a tap opens the lead, the toolbar imports phone
    /// contacts, and each "LeadAdded" message puts the new lead into the list.
    /// </summary>
    public class LeadListView : AuthenticatedContentPage<LeadListViewModel>
    {
        public LeadListView()
        {
            Title = Labels.Leads;
            Content = new LoadingLayout();
            // The Add item runs the view model's TapCommand.
            ToolbarItems.Add(new ToolbarItem { Text = Labels.Add, Icon = "toolbar_add.png", Command = ViewModel.TapCommand });
        }

        protected override async void OnInitializing()
        {
            base.OnInitializing();

            // The subscription is made before the load, so each lead that a LeadViewModel
            // announces is passed to AddLead.
            MessagingCenter.Subscribe<LeadViewModel>(this, "LeadAdded", lead => ViewModel.AddLead(lead));

            try
            {
                await ViewModel.GetLeads();
                await OnInitializingSuccessAsync();
            }
            catch (Exception e)
            {
                OnInitializingError(e);
            }
        }

        protected override System.Threading.Tasks.Task OnInitializingSuccessAsync()
        {
            Content = ContactListView.SearchableList("Leads", ViewModel.FilterLeads, ViewModel.ResetFilter, async (sender, e) =>
            {
                var lead = e.Item as LeadViewModel;
                if (lead != null)
                {
                    try
                    {
                        // A failure to open the details is logged and alerted, and the selection
                        // is still cleared afterwards.
                        await ViewModel.ViewDetails(lead);
                    }
                    catch (Exception ex)
                    {
                        this.LogWithAlert(ex, Labels.Error_LoadingListFailed);
                    }
                }

                ((ListView)sender).SelectedItem = null;
            });

            return base.OnInitializingSuccessAsync();
        }
    }
}
