/*
 * Integer warehouse IDs; numbering skips 6 through 9 and 28, so IDs are not contiguous and cannot
 * serve as array positions.
 */
namespace Mobile.Core
{
    public static class Warehouses
    {
        public const int IxsaliaLLCHomeOffice = 1;
        public const int USA = 2;
        public const int Canada = 3;
        public const int PuertoRico = 4;
        public const int Mexico = 5;
        public const int Colombia = 10;
        public const int Refunds = 11;
        public const int Peru = 12;
        public const int CostaRica = 13;
        public const int Guatemala = 14;
        /// <summary>
        /// This is 15, unlike Subscriptions.MyIxsaliaPro, which is 1.
        /// </summary>
        public const int MyIxsaliaPro = 15;
        public const int Israel = 16;
        public const int IsraelBulk = 17;
        public const int Honduras = 18;
        public const int Panama = 19;
        public const int Ecuador = 20;
        public const int Nicaragua = 21;
        public const int ElSalvador = 22;
        public const int Bolivia = 23;
        public const int DominicanRepublic = 24;
        public const int Australia = 25;
        public const int Indonesia = 26;
        public const int NewZealand = 27;
        public const int Chile = 29;
        public const int Malaysia = 30;
        /// <summary>
        /// Costa Rica and Israel each have two IDs: 13 and 31, and 16 and 17.
        /// </summary>
        public const int CostaRicaNFR = 31;
        public const int Singapore = 32;
        public const int HongKong = 33;
    }
}
