/*
 * Lowercase three-letter currency codes; each PointAccounts currency suffix appears here, e.g.
 * "nzd" for NZD.
 */
namespace Mobile.Core
{
    public static class CurrencyCodes
    {
        public const string DollarsCAN = "cad";
        public const string ColombianPeso = "cop";
        public const string PesosMEX = "mxp";
        public const string RinggitMalaysia = "myr";
        public const string NewZealandDollar = "nzd";
        public const string PeruvianNuevoSol = "pen";
        public const string DollarsUS = "usd";
        public const string DollarsHK = "hkd";
    }
}
