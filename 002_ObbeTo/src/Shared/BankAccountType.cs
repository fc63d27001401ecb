/*
 * Bank account kinds pairing checking or savings with personal or business use.
 */
namespace ObbeTo.Shared
{
    public enum BankAccountType
    {
        CheckingPersonal,
        CheckingBusiness,
        SavingsPersonal,
        SavingsBusiness,
    }
}
