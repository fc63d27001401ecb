/*
 * Holds one rank qualification line whose required and actual values arrive as strings, with
 * derived properties that parse them again on every read. Actual counts as boolean or decimal by
 * whichever parse succeeds, and the remaining amount is computed only for decimal actuals.
 */
namespace ObbeTo.Shared
{
    public class RankQualificationDetail
    {
        public string QualificationDescription { get; set; }
        public string Required { get; set; }
        public string Actual { get; set; }
        public bool Qualifies { get; set; }
        public bool? QualifiesOverride { get; set; }
        public decimal Completed { get; set; }
        public decimal Weight { get; set; }
        public decimal Score { get; set; }

        public bool QualifiesOrHasOverride
        {
            // An override of true passes a line even when Qualifies is false, but an override of
            // false cannot fail a line that already qualifies.
            get { return Qualifies || (QualifiesOverride.HasValue && QualifiesOverride.Value == true); }
        }

        public bool IsBooleanQualification
        {
            get
            {
                var actualValue = false;
                return bool.TryParse(Actual, out actualValue);
            }
        }

        public bool IsDecimalQualification
        {
            get
            {
                var actualValue = 0m;
                return decimal.TryParse(Actual, out actualValue);
            }
        }

        public decimal RequiredAsDecimal
        {
            get
            {
                var requiredValue = 0m;
                // A failed parse leaves zero, so an unparsable Required reads as 0.
                decimal.TryParse(Required, out requiredValue);
                return requiredValue;
            }
        }

        public decimal ActualAsDecimal
        {
            get
            {
                var actual = 0m;
                decimal.TryParse(Actual, out actual);
                return actual;
            }
        }

        public decimal RemainingAmountAsDecimal
        {
            get
            {
                if (!IsDecimalQualification)
                    return decimal.Zero;

                // Example: Required "500" and Actual "320" give 180; a negative result means
                // actual exceeds required.
                return RequiredAsDecimal - ActualAsDecimal;
            }
        }

        public static class PeriodTypes
        {
            public const int Weekly = 1;
            /// <summary>
            /// Holds every period type constant, which here is only Weekly.
            /// </summary>
            public static readonly System.Collections.Generic.List<int> All = new System.Collections.Generic.List<int>()
            {
                PeriodTypes.Weekly,
            };
        }
    }
}
