/*
 * Integer IDs for volume buckets; values run 1 to 95 with none for 0, 77, 78 or 79. As const
 * fields they are compiled into callers, so changing a value requires rebuilding every assembly
 * that uses it.
 */
namespace Mobile.Core
{
    public static class Volumes
    {
        public const int Active = 1;
        public const int Qualified = 2;
        public const int ETV = 3;
        public const int WeeklyETV = 4;
        public const int Rolling4WeekQCV = 5;
        public const int QCV = 6;
        public const int AutoOrderQVInPeriod = 7;
        public const int FO = 8;
        public const int FinalPayLegCV = 9;
        public const int PCV = 10;
        public const int NMPCV = 11;
        public const int PCVPastWeeks = 12;
        public const int AutoOrderQV = 13;
        public const int TCP = 14;
        public const int CCV = 15;
        /// <summary>
        /// Left and right pairs take adjacent IDs, left first, e.g. ActiveLeftLeg 16 and
        /// ActiveRightLeg 17, LGV 21 and RGV 22, SLBV 60 and SRBV 61.
        /// </summary>
        public const int ActiveLeftLeg = 16;
        public const int ActiveRightLeg = 17;
        public const int TTCP = 18;
        public const int CQCV = 19;
        public const int PresenterID = 20;
        public const int LGV = 21;
        public const int RGV = 22;
        public const int CFLGV = 23;
        public const int CFRGV = 24;
        public const int NLGV = 25;
        public const int NRGV = 26;
        public const int BinaryLF = 27;
        public const int BinaryRF = 28;
        public const int CV50EB = 29;
        public const int APCV = 30;
        /// <summary>
        /// PR1MB to PR8MB are consecutive, so the Nth is 30 + N, e.g. PR5MB is 35.
        /// </summary>
        public const int PR1MB = 31;
        public const int PR2MB = 32;
        public const int PR3MB = 33;
        public const int PR4MB = 34;
        public const int PR5MB = 35;
        public const int PR6MB = 36;
        public const int PR7MB = 37;
        public const int PR8MB = 38;
        public const int LuxuryVehicle = 39;
        public const int HighestRank = 40;
        /// <summary>
        /// PB1Star to PB10Star are 41 to 50, so PBnStar is 40 + n, and PB1Ruby to PB3Ruby continue
        /// at 51 to 53.
        /// </summary>
        public const int PB1Star = 41;
        public const int PB2Star = 42;
        public const int PB3Star = 43;
        public const int PB4Star = 44;
        public const int PB5Star = 45;
        public const int PB6Star = 46;
        public const int PB7Star = 47;
        public const int PB8Star = 48;
        public const int PB9Star = 49;
        public const int PB10Star = 50;
        public const int PB1Ruby = 51;
        public const int PB2Ruby = 52;
        public const int PB3Ruby = 53;
        public const int PELeftLeg = 54;
        public const int PERightLeg = 55;
        public const int MGCV = 56;
        public const int LPSP = 57;
        public const int LPST = 58;
        public const int PowerLeg = 59;
        public const int SLBV = 60;
        public const int SRBV = 61;
        public const int LP2ST = 62;
        public const int PresenterLP = 63;
        public const int EnrollerLP = 64;
        public const int BusinessPackLP = 65;
        public const int HighestLegRank = 66;
        public const int MonthlyRankID = 67;
        public const int DoNotPay4WeeksTo4StarBonus = 68;
        /// <summary>
        /// The Z4Free entries occupy 69 to 72.
        /// </summary>
        public const int Z4FreePV = 69;
        public const int Z4FreePNM = 70;
        public const int Z4FreePeriodID = 71;
        public const int Z4FreeT3HPEPV = 72;
        public const int NRLeftLegQV = 73;
        public const int NRRightLegQV = 74;
        public const int NRRolling4Week = 75;
        public const int NRCappedETV = 76;
        /// <summary>
        /// Numbering jumps from 76 to 80 here; 77 to 79 are unassigned.
        /// </summary>
        public const int MTDCV = 80;
        public const int PurchExecZPack = 81;
        public const int StarPeriodID = 82;
        public const int NLBQCV = 83;
        public const int NRBQCV = 84;
        public const int LBQCV = 85;
        public const int RBQCV = 86;
        public const int FPLQCV = 87;
        public const int PowerLegQV = 88;
        public const int FourIn42nd = 89;
        public const int FourIn4 = 90;
        public const int PurchPremiumExecZPack = 91;
        /// <summary>
        /// iPadChk1 to iPadChk3 are 92 to 94.
        /// </summary>
        public const int iPadChk1 = 92;
        public const int iPadChk2 = 93;
        public const int iPadChk3 = 94;
        public const int DblEnrollerBonusWeeks = 95;
    }
}
