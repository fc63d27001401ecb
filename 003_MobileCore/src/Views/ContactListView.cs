using System;
using Mobile.Core.ViewModels;
using Xamarin.Forms;
using Mobile.Core.Resources;

namespace Mobile.Core.Views
{
    /// <summary>
    /// The phone's contacts with a name search; a tap selects or deselects a contact, and Done
    /// saves the selected ones as leads.
    /// </summary>
    public class ContactListView : AuthenticatedContentPage<ContactListViewModel>
    {
        public ContactListView()
        {
            Title = Labels.Contacts;
            Content = new LoadingLayout();
            ToolbarItems.Add(new ToolbarItem { Text = Labels.Done, Icon = "toolbar_check.png", Command = ViewModel.DoneCommand });
        }

        protected override async void OnInitializing()
        {
            base.OnInitializing();

            try
            {
                await ViewModel.GetContactsAsync();
                await OnInitializingSuccessAsync();
            }
            catch (Exception e)
            {
                OnInitializingError(e);
            }
        }

        protected override System.Threading.Tasks.Task OnInitializingSuccessAsync()
        {
            Content = SearchableList("Contacts", ViewModel.FilterContacts, ViewModel.ResetFilter, (sender, e) =>
            {
                var contact = e.Item as ContactViewModel;
                if (contact != null)
                {
                    ViewModel.TapCommand.Execute(contact);
                    contact.ImageName = contact.IsSelected ? "icon_radiobutton_on.png" : "icon_radiobutton_off.png";
                }

                ((ListView)sender).SelectedItem = null;
            });

            return base.OnInitializingSuccessAsync();
        }

        /// <summary>
        /// A search box over a list of people: typed text goes to filter in lower case, as the view
        /// models match it, and an emptied box to reset.
        /// </summary>
        internal static StackLayout SearchableList(string itemsPath, Action<string> filter, Action reset, EventHandler<ItemTappedEventArgs> tapped)
        {
            var search = App.Controls.SearchEntry();
            search.TextChanged += (sender, e) =>
            {
                if (string.IsNullOrEmpty(e.NewTextValue))
                {
                    reset();
                }
                else
                {
                    filter(e.NewTextValue.ToLower());
                }
            };

            var list = new ListView
            {
                ItemTemplate = new DataTemplate(typeof(ContactListItemCell)),
                SeparatorColor = App.Colors.Divider,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            list.SetBinding(ListView.ItemsSourceProperty, itemsPath);
            list.ItemTapped += tapped;

            return new StackLayout
            {
                Spacing = 0,
                Children = { search, list }
            };
        }
    }
}
