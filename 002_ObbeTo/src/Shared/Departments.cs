/*
 * Fixed integer ids for departments, kept as constants so they can be used in switch cases and
 * attribute arguments.
 */
namespace ObbeTo.Shared
{
    public static class Departments
    {
        public const int SolneniaAdministration = 1;
        /// <summary>
        /// No constant uses the value 2, so the ids cannot be treated as a contiguous range
        /// starting at 1.
        /// </summary>
        public const int CustomerService = 3;
        public const int Accounting = 4;
        public const int IT = 5;
        public const int Marketing = 6;
        public const int BackofficeNews = 7;
        public const int BackofficeEvents = 8;
        public const int ClientGuest = 9;
        public const int TestDepartmentforPermissions = 10;
    }
}
