/*
 * Integer department IDs running contiguously from 2 for BackOffice to 13 for CSSupervisor, with
 * no entry for 0 or 1.
 */
namespace Mobile.Core
{
    public static class Departments
    {
        public const int BackOffice = 2;
        public const int Operations = 3;
        public const int Commissions = 4;
        public const int CustomerSupport = 5;
        public const int SolneniaAdmin = 6;
        public const int Vendors = 7;
        public const int IT = 8;
        public const int Finance = 9;
        public const int Sales = 10;
        public const int Marketing = 11;
        public const int HumanResources = 12;
        public const int CSSupervisor = 13;
    }
}
