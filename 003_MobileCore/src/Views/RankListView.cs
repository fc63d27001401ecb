/*
 * Lists a member's progress toward each rank, fetched for the customer id passed in and shown in
 * RankListItemCell rows once a loading placeholder gives way.
 */
using System;
using Mobile.Core.Resources;
using Xamarin.Forms;

namespace Mobile.Core.Views
{
    /// <summary>
    /// A member's progress towards each rank; firstName, which may be empty, names whose it is.
    /// </summary>
    public class RankListView : AuthenticatedContentPage
    {
        private readonly int _customerID;

        public RankListView(int customerID, string firstName)
        {
            _customerID = customerID;
            // A null or empty name gives the RanksProgress label alone; otherwise the title is the
            // name, a colon and a space, then the label.
            Title = string.IsNullOrEmpty(firstName) ? Labels.RanksProgress : firstName + ": " + Labels.RanksProgress;
            Content = new LoadingLayout();
        }

        protected override async void OnInitializing()
        {
            base.OnInitializing();
            try
            {
                // The ListView is built only after the await completes, so Content stays the
                // loading layout until the data arrives or the error handler runs.
                Content = new ListView
                {
                    HasUnevenRows = true,
                    ItemTemplate = new DataTemplate(typeof(RankListItemCell)),
                    ItemsSource = await App.DataService.GetCustomerRanksProgress(_customerID)
                };
            }
            catch (Exception ex)
            {
                OnInitializingError(ex);
            }
        }
    }
}
