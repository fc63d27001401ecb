using System;
using Mobile.Core.Services;
using SQLite;

namespace Mobile.Core.Models
{
    /// <summary>
    /// One visit of a member to a report page.
    /// </summary>
    public class RecentActivityReportRecord : ISqliteModel
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        public int CustomerID { get; set; }
        public string Name { get; set; }
        public string Page { get; set; }
        public DateTime Date { get; set; }
    }
}
