/*
 * Empty account type with only a parameterless constructor and no members.
 */
namespace Mobile.Core.Services.Contacts
{
    public class Account
    {
        public Account()
        {

        }


    }

}
