/*
 * Contact field enums and the contact reader contract. Each enum numbers its members from 0 in
 * declaration order, so reordering changes their values. IContactService offers a synchronous
 * GetContacts and an async RequestPermission returning bool.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Mobile.Core.Services.Contacts
{
    public enum InstantMessagingService
    {
        Aim,
        Msn,
        Yahoo,
        Icq,
        Jabber,
        Other
    }

    public enum EmailType
    {
        Home,
        Work,
        Other
    }

    public enum OrganizationType
    {
        Work,
        Other
    }

    public enum PhoneType
    {
        Home,
        HomeFax,
        Work,
        WorkFax,
        Pager,
        Mobile,
        Other
    }

    public enum RelationshipType
    {
        SignificantOther,
        Child,
        Other
    }

    public interface IContactService
    {
        IEnumerable<Contact> GetContacts();
        Task<bool> RequestPermission();
    }
}
