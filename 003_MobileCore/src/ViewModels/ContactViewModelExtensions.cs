/*
 * Converts device `Contact` records into bindable `ContactViewModel` objects, and converts either
 * form into a `Lead` for the data service. Loading contacts uses the contact-to-view-model
 * mapping; saving selected contacts uses the view-model-to-lead mapping. Each conversion takes the
 * first phone of each type and the first address, organization, email and note, and turns missing
 * values into empty strings. Every lead is stamped with the signed-in customer id, the device OS
 * as its source, local timestamps, and a fresh GUID.
 */
using System.Collections.Generic;
using System.Linq;
using Mobile.Core.ViewModels;
using Xamarin.Forms;
using Mobile.Core.Models;
using Mobile.Core.Services.Contacts;
using Lead = ObbeTo.Shared.Lead;

namespace Mobile.Core.ViewModels
{
    public static class ContactExtensions
    {
        public static Lead ToLead(this Contact contact)
        {
            // `FirstOrDefault` per type means only the first work, home and mobile number are
            // kept. Extra numbers, or phones of any other type, are dropped.
            var workPhone = contact.Phones.FirstOrDefault(i => i.Type == PhoneType.Work);
            var homePhone = contact.Phones.FirstOrDefault(i => i.Type == PhoneType.Home);
            var mobilePhone = contact.Phones.FirstOrDefault(i => i.Type == PhoneType.Mobile);

            var address = contact.Addresses.FirstOrDefault();
            var organisation = contact.Organizations.FirstOrDefault();
            var email = contact.Emails.FirstOrDefault();
            var note = contact.notes.FirstOrDefault();

            // A new `Guid` is generated on every call, so converting the same contact twice yields
            // two leads with different `LeadID` values. `Address2` is always empty.
            return new Lead
            {
                CustomerID = App.Identity.CustomerID,
                FirstName = contact.FirstName ?? "",
                LastName = contact.LastName ?? "",
                Phone = workPhone != null ? workPhone.Number : "",
                MobilePhone = mobilePhone != null ? mobilePhone.Number : "",
                Phone2 = homePhone != null ? homePhone.Number : "",
                Address1 = address != null ? address.StreetAddress : "",
                Address2 = "",
                City = address != null ? address.City : "",
                State = address != null ? address.Region : "",
                Zip = address != null ? address.PostalCode : "",
                Country = address != null ? address.Country : "",
                Source = Device.OS.ToString(),
                Company = organisation != null ? organisation.Name : "",
                CreatedDate = System.DateTime.Now,
                LastModifiedDate = System.DateTime.Now,
                Email = email != null ? email.Address : "",
                LeadID = System.Guid.NewGuid(),
                Notes = note != null ? note.Contents : "",
            };
        }

        /// <summary>
        /// Address parts are copied without a `??` fallback. `ToContactViewModel` already fills
        /// them with empty strings, and `MainAddress` starts as a non-null `AddressViewModel`.
        /// </summary>
        public static Lead ToLead(this ContactViewModel contactViewModel)
        {
            var mainAddress = contactViewModel.MainAddress;

            // Work, mobile and home numbers go to `Phone`, `MobilePhone` and `Phone2`, matching
            // the field mapping `ToContactViewModel` uses when filling the view model.
            return new Lead
            {
                CustomerID = App.Identity.CustomerID,
                FirstName = contactViewModel.FirstName ?? "",
                LastName = contactViewModel.LastName ?? "",
                Phone = contactViewModel.Phone ?? "",
                MobilePhone = contactViewModel.MobilePhone ?? "",
                Phone2 = contactViewModel.Phone2 ?? "",
                Address1 = mainAddress != null ? mainAddress.Address1 : "",
                Address2 = "",
                City = mainAddress != null ? mainAddress.City : "",
                State = mainAddress != null ? mainAddress.State : "",
                Zip = mainAddress != null ? mainAddress.Zip : "",
                Country = mainAddress != null ? mainAddress.Country : "",
                Source = Device.OS.ToString(),
                Company =contactViewModel.Company ?? "",
                CreatedDate = System.DateTime.Now,
                LastModifiedDate = System.DateTime.Now,
                Email = contactViewModel.Email ?? "",
                LeadID = System.Guid.NewGuid(),
                Notes = contactViewModel.Note ?? "",
            };
        }

        
        /// <summary>
        /// Builds the view model shown in the contact list. Phone types map to fields here the same
        /// way `ToLead` maps them back.
        /// </summary>
        public static ContactViewModel ToContactViewModel(this Contact contact)
        {
            var homePhone = contact.Phones.FirstOrDefault(i => i.Type == PhoneType.Home);
            var workPhone = contact.Phones.FirstOrDefault(i => i.Type == PhoneType.Work);
            var mobilePhone = contact.Phones.FirstOrDefault(i => i.Type == PhoneType.Mobile);

            // An empty `ContactAddress` stands in for a contact with no address, so `MainAddress`
            // is always built and each part falls back to "".
            var address = contact.Addresses.FirstOrDefault() ?? new ContactAddress();

            var organisation = contact.Organizations.FirstOrDefault();

            var email = contact.Emails.FirstOrDefault();

            var note = contact.notes.FirstOrDefault();

            // fallback logic since contact service has display name
            var displayName = contact.DisplayName ?? "";

            // Every text field is coalesced to "", so later comparisons and `ToLead` never see
            // null for these values.
            var model = new ContactViewModel
            {
                FirstName = contact.FirstName ?? "",
                LastName = contact.LastName ?? "",
                Phone = workPhone != null ? workPhone.Number : "",
                MobilePhone = mobilePhone != null ? mobilePhone.Number : "",
                Phone2 = homePhone != null ? homePhone.Number : "",
                MainAddress = new AddressViewModel {Address1 = address.StreetAddress ?? "", City = address.City ?? "", Zip = address.PostalCode ?? "", State = address.Region ?? "", Country = address.Country ?? ""},
                Company = organisation != null ? organisation.Name : "",
                Email = email != null ? email.Address : "",
                Note = note != null ? note.Contents : "",
            };

            // When both names are empty, the display name goes into `FirstName`. For example, a
            // contact with no names and display name "Front Desk" gets `FirstName` "Front Desk"
            // and `FullName` "Front Desk " with a trailing space.
            if (string.IsNullOrEmpty(model.FirstName) && string.IsNullOrEmpty(model.LastName))
            {
                model.FirstName = displayName;
            }

            return model;
        }

        public static List<ContactViewModel> ToContactViewModels(this IEnumerable<Contact> contacts)
        {
            // A null sequence gives an empty list rather than an exception.
            if (contacts == null) return new List<ContactViewModel>();

            // `ToList` runs the conversion immediately, so the returned list does not re-read the
            // source contacts.
            return contacts.Select(contact => contact.ToContactViewModel()).ToList();
        }

    }


    /// <summary>
    /// Bindable state for one contact row. Every setter compares against the stored value and
    /// raises `PropertyChanged` only when it actually changes.
    /// </summary>
    public class ContactViewModel : ViewModel
    {
        private string _firstName;
        private string _lastName;
        private string _email;
        private string _phone;
        private string _phone2;
        private string _mobilePhone;
        /// <summary>
        /// Initialised here so a freshly constructed contact never has a null `MainAddress`.
        /// </summary>
        private AddressViewModel _mainAddress = new AddressViewModel();
        private string _note;
        private string _company;
        private int _index;
        private bool _isSelected;
        private string _imageName;

        public string FullName
        {
            // String concatenation treats null as empty, so first name "Ann" with a null last name
            // gives "Ann ". `PossibleMatch` looks up exactly this form.
            get { return _firstName + " " + _lastName; }
        }

        public string FirstName
        {
            get { return _firstName; }
            set
            {
                if (_firstName != value)
                {
                    _firstName = value;
                    OnPropertyChanged();
                    // `FullName` has no setter, so it is raised from here and from the `LastName`
                    // setter.
                    OnPropertyChanged("FullName");
                }
            }
        }

        public string LastName
        {
            get { return _lastName; }
            set
            {
                if (_lastName != value)
                {
                    _lastName = value;
                    OnPropertyChanged();
                    OnPropertyChanged("FullName");
                }
            }
        }

        public string Email
        {
            get { return _email; }
            set
            {
                // The static `string.Equals` is null-safe and ordinal, the same comparison the
                // other setters make with `!=`.
                if (!string.Equals(_email, value))
                {
                    _email = value; OnPropertyChanged();
                }
            }
        }

        public string Phone
        {
            get { return _phone; }
            set
            {
                if (_phone != value)
                {
                    _phone = value;
                    OnPropertyChanged();
                }
            }
        }

        public string Phone2
        {
            get { return _phone2; }
            set
            {
                if (_phone2 != value)
                {
                    _phone2 = value;
                    OnPropertyChanged();
                }
            }
        }

        public string MobilePhone
        {
            get { return _mobilePhone; }
            set
            {
                if (_mobilePhone != value)
                {
                    _mobilePhone = value;
                    OnPropertyChanged();
                }
            }
        }

        public AddressViewModel MainAddress
        {
            get
            {
                return _mainAddress;
            }
            set
            {
                if (Equals(_mainAddress, value))
                    return;

                _mainAddress = value;
                OnPropertyChanged();
            }
        }

        public string Note
        {
            get { return _note; }
            set
            {
                if (_note != value)
                {
                    _note = value;
                    OnPropertyChanged();
                }
            }
        }

        public string Company
        {
            get { return _company; }
            set
            {
                if (_company != value)
                {
                    _company = value;
                    OnPropertyChanged();
                }
            }
        }

        public int Index
        {
            get { return _index; }
            set
            {
                // Set by `GetContactsAsync` to the contact's position in the loaded list.
                if (_index == value)
                    return;
                _index = value;
                OnPropertyChanged();
            }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected == value)
                    return;

                // Toggled by the list's `TapCommand`. `DoneCommand` and `SaveAsync` read it to
                // pick which contacts become leads.
                _isSelected = value;
                OnPropertyChanged();
            }
        }

        public string ImageName
        {
            get { return _imageName; }
            set
            {
                if (string.Equals(_imageName, value))
                    return;
                _imageName = value;
                OnPropertyChanged();
            }
        }
    }
}
