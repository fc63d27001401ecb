using System.Windows.Input;
using Mobile.Core.Views;
using Xamarin.Forms;

namespace Mobile.Core.ViewModels
{
    /// <summary>
    /// The order just placed; a new order starts over in the shop, on a new navigation stack.
    /// </summary>
    public class OrderCompleteViewModel : ViewModel
    {
        private ICommand _createNewOrderClicked;

        public int OrderID { get; set; }

        public ICommand CreateNewOrderClicked
        {
            get
            {
                return _createNewOrderClicked ?? (_createNewOrderClicked = new Command(() =>
                {
                    App.MasterPage.Detail = new NavigationPage(new ItemCategoryListView());
                    App.Navigation = App.MasterPage.Detail.Navigation;
                }));
            }
        }
    }
}
