/*
 * Two-letter uppercase country codes as string constants, e.g. UnitedStates is "US"; the values
 * follow ISO 3166-1 alpha-2.
 */
namespace Mobile.Core
{
    public static class CountryCodes
    {
        public const string Australia = "AU";
        public const string Bolivia = "BO";
        public const string Canada = "CA";
        public const string Chile = "CL";
        public const string Colombia = "CO";
        public const string CostaRica = "CR";
        public const string DominicanRepublic = "DO";
        public const string Ecuador = "EC";
        public const string Guatemala = "GT";
        public const string Honduras = "HN";
        public const string HongKong = "HK";
        public const string Indonesia = "ID";
        public const string Israel = "IL";
        public const string Mexico = "MX";
        public const string Malaysia = "MY";
        public const string Nicaragua = "NI";
        public const string NewZealand = "NZ";
        public const string Panama = "PA";
        public const string Peru = "PE";
        public const string Philippines = "PH";
        public const string PuertoRico = "PR";
        public const string Singapore = "SG";
        public const string ElSalvador = "SV";
        public const string Thailand = "TH";
        public const string UnitedStates = "US";
        /// <summary>
        /// Entries are mostly ordered by code, but China and Taiwan follow UnitedStates, so do not
        /// assume any sort order when adding codes.
        /// </summary>
        public const string China = "CN";
        public const string Taiwan = "TW";
    }
}
