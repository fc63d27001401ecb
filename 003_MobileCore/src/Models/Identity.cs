using Mobile.Core.Markets;
using Mobile.Core.Services;
using SQLite;

namespace Mobile.Core.Models
{
    /// <summary>
    /// The signed-in member, kept as the one row of its table.
    /// </summary>
    public class Identity : ISqliteModel
    {
        [PrimaryKey]
        public int CustomerID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Company { get; set; }
        public string Country { get; set; }
        public string WebAlias { get; set; }

        /// <summary>
        /// Stored in its own table; SqliteService.GetIdentity fills it.
        /// </summary>
        [Ignore]
        public IdentityConfiguration Configuration { get; set; }

        [Ignore]
        public IMarket Market
        {
            get { return MarketManager.GetMarket(Country); }
        }
    }
}
