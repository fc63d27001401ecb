/*
 * Plain data holders for one address-book contact: a Contact keeps its names and separate lists of
 * phones, addresses, organizations, emails and notes, and each entry pairs a type value with its
 * text.
 */
using System.Collections.Generic;

namespace Mobile.Core.Services.Contacts
{
    /// <summary>
    /// A contact of the phone's address book, as IContactService hands it over.
    /// </summary>
    public class Contact
    {
        /// <summary>
        /// DisplayName is stored on its own; nothing here builds it from FirstName and LastName.
        /// </summary>
        public string DisplayName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        /// <summary>
        /// Every list starts empty, so a new Contact can be filled with Add without null checks,
        /// though a setter can still replace a list with null.
        /// </summary>
        public List<ContactPhone> Phones { get; set; } = new List<ContactPhone>();
        public List<ContactAddress> Addresses { get; set; } = new List<ContactAddress>();
        public List<ContactOrganization> Organizations { get; set; } = new List<ContactOrganization>();
        public List<ContactEmail> Emails { get; set; } = new List<ContactEmail>();
        public List<ContactNote> notes { get; set; } = new List<ContactNote>();
    }

    public class ContactPhone
    {
        public PhoneType Type { get; set; }
        public string Number { get; set; }
    }

    public class ContactAddress
    {
        public ContactAddressType Type { get; set; }
        public string StreetAddress { get; set; }
        public string City { get; set; }
        public string Region { get; set; }
        public string PostalCode { get; set; }
        public string Country { get; set; }
    }

    public class ContactOrganization
    {
        public OrganizationType Type { get; set; }
        public string Name { get; set; }
    }

    public class ContactEmail
    {
        public EmailType Type { get; set; }
        public string Address { get; set; }
    }

    /// <summary>
    /// Unlike the other entries, a note has no type, only its text.
    /// </summary>
    public class ContactNote
    {
        public string Contents { get; set; }
    }
}
