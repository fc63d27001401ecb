/*
 * Company-wide news access modes, where AccessAllUsers is 0.
 */
namespace ObbeTo.Shared
{
    public enum NewsCompanySettings
    {
        AccessAllUsers,
        AccessByDepartment,
        AccessNotAvailable,
    }
}
