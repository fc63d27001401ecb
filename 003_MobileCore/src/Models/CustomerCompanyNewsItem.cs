using Mobile.Core.Services;
using SQLite;

namespace Mobile.Core.Models
{
    /// <summary>
    /// Marks a company news item as read by a member.
    /// </summary>
    public class CustomerCompanyNewsItem : ISqliteModel
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        public int CustomerID { get; set; }
        public int CompanyNewsItemID { get; set; }
    }
}
