/*
 * Shows a loading layout until the view model's first fetch of commissions ends, then replaces it
 * with a list bound to Commissions. The list's LoadMoreCommand is the view model's
 * NextPageCommand, so paging is driven from the list. If the fetch left IsDataError set, the list
 * is never built and the loading layout stays. Tapping a row pushes a CommissionsDetailView for
 * that commission.
 */
using System;
using Mobile.Core.Controls;
using Mobile.Core.Converters;
using Mobile.Core.Models;
using Mobile.Core.Resources;
using Mobile.Core.ViewModels;
using Xamarin.Forms;

namespace Mobile.Core.Views
{
    /// <summary>
    /// The member's commissions: the running periods' first, then the paid runs, a page more each
    /// time the last row comes into view. A tap opens the commission.
    /// </summary>
    public class CommissionsListView : AuthenticatedContentPage<CommissionsListViewModel>
    {
        public CommissionsListView()
        {
            Title = Labels.Commissions;
            // This is a placeholder until OnInitializing sets the real content.
            Content = new LoadingLayout();
        }

        protected override async void OnInitializing()
        {
            base.OnInitializing();

            await ViewModel.GetCommissionsAsync();

            // On a data error the method stops here, so the page keeps showing the loading layout.
            if (ViewModel.IsDataError)
                return;

            // RecycleElement reuses cells as rows scroll, so each cell's content must come only
            // from its bindings.
            var list = new LazyListView(ListViewCachingStrategy.RecycleElement)
            {
                ItemTemplate = new DataTemplate(() =>
                {
                    var cell = new TextCell();
                    cell.SetBinding(TextCell.TextProperty, "Period.PeriodDescription");
                    cell.SetBinding(TextCell.DetailProperty, new Binding("Total", converter: new CurrencySignConverter()));
                    return cell;
                }),
                LoadMoreCommand = ViewModel.NextPageCommand
            };
            list.SetBinding(ListView.ItemsSourceProperty, "Commissions");
            // A tapped item that is not an ICommission is ignored, but the selection is cleared
            // either way, so the same row can be tapped again.
            list.ItemTapped += async (sender, e) =>
            {
                var commission = e.Item as ICommission;
                if (commission != null)
                {
                    try
                    {
                        await App.Navigation.PushAsync(new CommissionsDetailView(commission));
                    }
                    catch (Exception ex)
                    {
                        // A failed navigation is logged and alerted here rather than escaping the
                        // async handler.
                        this.LogWithAlert(ex, Labels.Error_LoadingListFailed);
                    }
                }

                ((ListView)sender).SelectedItem = null;
            };

            Content = list;
        }
    }
}
