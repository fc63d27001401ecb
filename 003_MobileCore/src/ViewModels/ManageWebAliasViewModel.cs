/*
 * Shows and edits the signed-in customer's web alias together with the replicated site address
 * from the data service. SetWebAlias fills both from current data. DoneCommand rejects an empty
 * alias, sends the new one and then rereads the site address, staying on the page either way.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Mobile.Core.Views;
using Xamarin.Forms;
using Labels = Mobile.Core.Resources.Labels;

namespace Mobile.Core.ViewModels
{
    public class ManageWebAliasViewModel : ViewModel
    {
        private string _webAlias;
        private string _webAlias_URL;
        ICommand _doneCommand;

        public string WebAlias
        {
            get { return _webAlias; }
            set
            {
                if (_webAlias == value)
                {
                    return;
                }
                _webAlias = value;
                OnPropertyChanged();
            }
        }

        public string WebAlias_URL
        {
            get { return _webAlias_URL; }
            set
            {
                if (_webAlias_URL == value)
                {
                    return;
                }
                _webAlias_URL = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The alias is read from the identity and the URL from App.DataService.GetReplicatedSite.
        /// </summary>
        public void SetWebAlias()
        {
            WebAlias = App.Identity.WebAlias;
            WebAlias_URL = App.DataService.GetReplicatedSite();
        }

        /// <summary>
        /// Returns the service task without refreshing WebAlias_URL; DoneCommand does that refresh
        /// after its own update call.
        /// </summary>
        public Task UpdateWebAlias()
        {
            return App.DataService.UpdateWebAlias(WebAlias);
        }

        public ICommand DoneCommand
        {
            get
            {
                return _doneCommand ?? (_doneCommand = new Command<ManageWebAliasView>(
                          async (ManageWebAliasView view) =>
                          {
                              // A null or empty alias shows an alert and sends nothing.
                              if (String.IsNullOrEmpty(WebAlias))
                              {
                                  await view.DisplayAlert(Labels.Error, "No WebAlias has been entered", Labels.OK);
                              }
                              else
                              {
                                  try
                                  {
                                      await App.DataService.UpdateWebAlias(WebAlias);
                                      // The URL is reread only after the update finished without
                                      // error, so a failed update leaves the old URL shown.
                                      WebAlias_URL = App.DataService.GetReplicatedSite();
                                  }
                                  catch (Exception e)
                                  {
                                      // Failures are logged and alerted, and the typed alias stays
                                      // in place.
                                      view.LogWithAlert(e, Labels.Error_SaveAddress);
                                  }

                              }
                          }));
            }
        }
    }
}
