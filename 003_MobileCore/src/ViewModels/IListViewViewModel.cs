/*
 * OnListItemTapped matches ItemTapped's handler signature, so it can attach directly to a
 * ListView.
 */
using System;
using Xamarin.Forms;

namespace Mobile.Core.ViewModels
{
    public interface IListViewViewModel
    {
        event EventHandler<ItemTappedEventArgs> ListItemTapped;
        void OnListItemTapped(object sender, ItemTappedEventArgs e);
        DataTemplate GetListViewDataTemplate();
    }
}
