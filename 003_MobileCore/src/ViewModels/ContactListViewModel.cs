/*
 * Lets the user pick device contacts and save them as leads. `GetContactsAsync` asks the platform
 * contact service for permission, then loads contacts that have phone numbers. `TapCommand`
 * toggles selection on each contact. `FilterContacts` and `ResetFilter` swap `Contacts` against a
 * saved snapshot. `DoneCommand` confirms the selection, inserts one lead per selected contact, and
 * pops the page. `PossibleMatch` checks a contact's full name against a set of existing lead names
 * passed in by the caller.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Mobile.Core.Models;
using Mobile.Core.Resources;
using Mobile.Core.Services.Contacts;
using Xamarin.Forms;
using Lead = ObbeTo.Shared.Lead;

namespace Mobile.Core.ViewModels
{
    public class ContactListViewModel : ViewModel
    {
        /// <summary>
        /// The parameterless constructor builds this set with `OrdinalIgnoreCase`, so "ann lee"
        /// matches "Ann Lee". An injected set keeps whatever comparer it was created with.
        /// </summary>
        private readonly HashSet<string> _existingLeads;

        public ContactListViewModel(HashSet<string> existingLeads)
        {
            _existingLeads = existingLeads;
        }

        public ContactListViewModel() : this(new HashSet<string>(StringComparer.OrdinalIgnoreCase))
        {
        }

        private ObservableCollection<ContactViewModel> _contacts = new ObservableCollection<ContactViewModel>();

        public ObservableCollection<ContactViewModel> Contacts
        {
            get
            {
                return _contacts;
            }
            set
            {
                if (_contacts == value)
                    return;

                _contacts = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Selection state lives on each `ContactViewModel`. `DoneCommand` and `SaveAsync` later
        /// read it back from `Contacts`.
        /// </summary>
        private readonly ICommand _tapCommand = new Command<ContactViewModel>(contact => contact.IsSelected = !contact.IsSelected);
        public ICommand TapCommand
        {
            get
            {
                return _tapCommand;
            }
        }

        private ContactViewModel _selectedContact;

        private ObservableCollection<ContactViewModel> _unFilteredContacts;

        private ICommand _doneCommand;
        public ICommand DoneCommand
        {
            get
            {
                // Created on first access and cached, so every read returns the same command
                // instance.
                return _doneCommand ?? (_doneCommand = new Command<object>(async data =>
                {
                    // With nothing selected, the page closes without a prompt and nothing is
                    // saved.
                    if (Contacts.Count(x => x.IsSelected.Equals(true)) > 0)
                    {
                        // The selected count is formatted into the confirmation text. Three
                        // selected contacts put 3 into the `Save_NewLeads` message.
                        var result = await Page.DisplayAlert(Labels.Confirmation, string.Format(Labels.Save_NewLeads, Contacts.Count(x => x.IsSelected.Equals(true))), Labels.Yes, Labels.No);
                        if (result)
                        {
                            try
                            {
                                // `AddToLeads` reports each failed insert itself and the loop
                                // continues. A failed insert therefore does not stop the remaining
                                // leads from being saved or the page from popping.
                                await SaveAsync();
                                await App.Navigation.PopAsync();
                            }
                            catch (Exception exception)
                            {
                                ExceptionExtensions.LogWithAlert(Page, exception, Labels.Error_SaveContactsFailed);
                            }
                        }
                    }
                    else
                    {
                        await App.Navigation.PopAsync();
                    }
                }));
            }
        }

        public bool PossibleMatch(ContactViewModel contact)
        {
            // `FullName` is first name, a space, then last name, so the set must hold names in
            // that same form.
            return _existingLeads.Contains(contact.FullName);
        }

        public async Task AddToLeads(Lead lead)
        {
            try
            {
                // The lead returned by the service replaces the one passed in, so the message
                // carries the stored version.
                lead = await App.DataService.InsertLeadAsync(lead);

                var leadViewModel = lead.ToLeadViewModel();
                // Subscribers listening for "LeadAdded" receive the new lead view model.
                MessagingCenter.Send(leadViewModel, "LeadAdded");
            }
            catch (Exception e)
            {
                await SetDataError(e);
            }
        }

        public void FilterContacts(string searchString)
        {
            // The full list is snapshotted once, on the first filter, and every filter searches
            // it, so a shorter search widens the list again.
            if (_unFilteredContacts == null)
            {
                // The first call snapshots the full list. Every later filter searches the
                // snapshot, so a shorter search widens the list again.
                _unFilteredContacts = new ObservableCollection<ContactViewModel>(Contacts);
            }

            // Names are lowercased before the ordinal `Contains`, but `searchString` is used
            // exactly as given. For example, "ann" matches first name "Anna".
            var newList = _unFilteredContacts.Where(i => i.FirstName.ToLower().Contains(searchString) || i.LastName.ToLower().Contains(searchString)).ToList();
            // When nothing matches, the current list is left as it is rather than being emptied.
            if (newList.Any())
            {
                Contacts = new ObservableCollection<ContactViewModel>(newList);
            }
        }

        public void ResetFilter()
        {
            // Filtered and full lists are told apart by count alone.
            if (_unFilteredContacts != null && Contacts.Count != _unFilteredContacts.Count)
            {
                Contacts = new ObservableCollection<ContactViewModel>(_unFilteredContacts);
            }
        }

        public async Task GetContactsAsync()
        {
            IsBusy = true;

            try
            {
                var contactService = DependencyService.Get<IContactService>();

                // If permission is refused, `Contacts` keeps its previous contents and no error is
                // raised.
                if (await contactService.RequestPermission())
                {
                    // A contact is kept only if it has at least one phone and none of its numbers
                    // contains '#'.
                    var contacts = contactService.GetContacts().Where(i => i.Phones.Count > 0 && !i.Phones.Any(p => p.Number.Contains("#")));

                    Contacts = new ObservableCollection<ContactViewModel>(contacts.ToContactViewModels());

                    for (var i = 0; i < Contacts.Count; i++)
                    {
                        // `Index` records each contact's position in the full loaded list.
                        // Filtered lists reuse the same objects, so they keep these original
                        // indices.
                        Contacts[i].Index = i;
                    }
                }
            }
            catch (Exception e)
            {
                // On failure the list is emptied, the error is logged, and the exception is
                // rethrown to the caller. The finally block still clears `IsBusy`.
                Contacts = new ObservableCollection<ContactViewModel>();
                App.Logger.Error(e);
                throw e;
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async Task SaveAsync()
        {
            // Selection is read from the current `Contacts`, which after filtering holds only the
            // visible subset.
            var selectedContacts = Contacts.Where(x => x.IsSelected.Equals(true));

            var leadsToBeAdded = selectedContacts.Select(contact => contact.ToLead());

            foreach (var lead in leadsToBeAdded)
            {
                // Inserts run one at a time, in list order.
                await AddToLeads(lead);
            }
        }
    }
}
