/*
 * Three contact address kinds; Work is the zero default.
 */
namespace Mobile.Core.Services.Contacts
{
    public enum ContactAddressType
    {
        Work,
        Home,
        Other
    }
}
