using Xamarin.Forms;

namespace Mobile.Core.Views
{
    public interface INavigationListItem
    {
        //Navigation item name
        string Name { get; set; }

        //Navigation item description
        string Description { get; set; }

        //Indicates whether content page associated with the navigation list item
        //needs to be pushed modall or normal
        bool IsModal { get; set; }

        //View indicator; a view that if not provided will default to
        //a regular ViewCell
        View Indicator { get; set; }
    }
}
