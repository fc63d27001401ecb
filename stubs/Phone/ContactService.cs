// Stands in for the phone's address book (IContactService): three contacts, and the person allows
// the app to read them.
using System.Collections.Generic;
using System.Threading.Tasks;
using Mobile.Core.Services.Contacts;

namespace Phone
{
    /// <summary>
    /// GetContacts builds new Contact objects on each enumeration; Person joins first and last name
    /// into DisplayName and adds a phone, home address or company only when one is given.
    /// </summary>
    public class ContactService : IContactService
    {
        public Task<bool> RequestPermission() => Task.FromResult(true);

        public IEnumerable<Contact> GetContacts()
        {
            yield return Person("Nora", "Quinn", "555-0141", "nora.quinn@example.com", "12 Elm Street", "Springfield", "IL", "62701", "Elm Street Yoga");
            yield return Person("Omar", "Haddad", "555-0177", "omar@example.org", null, null, null, null, "Haddad Imports");
            yield return Person("Grace", "Liu", null, "grace.liu@example.net", "400 Harbor Way", "Portland", "OR", "97201", null);
        }

        static Contact Person(string first, string last, string phone, string email, string street, string city, string region, string zip, string company)
        {
            var contact = new Contact { FirstName = first, LastName = last, DisplayName = first + " " + last };
            if (phone != null)
                contact.Phones.Add(new ContactPhone { Type = PhoneType.Mobile, Number = phone });
            contact.Emails.Add(new ContactEmail { Type = EmailType.Home, Address = email });
            if (street != null)
                contact.Addresses.Add(new ContactAddress { Type = ContactAddressType.Home, StreetAddress = street, City = city, Region = region, PostalCode = zip, Country = "US" });
            if (company != null)
                contact.Organizations.Add(new ContactOrganization { Type = OrganizationType.Work, Name = company });
            return contact;
        }
    }
}
