using System;

namespace ObbeTo.Shared
{
    /// <summary>
    /// A commission period, keyed by its type and id.
    /// </summary>
    public class Period
    {
        public int PeriodID { get; set; }
        public int PeriodTypeID { get; set; }
        public string PeriodDescription { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
    }
}
