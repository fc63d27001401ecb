/*
 * A stored row, keyed by its own Guid, that ties a lead to a creation time.
 */
using System;
using Mobile.Core.Services;
using SQLite;

namespace Mobile.Core.Models
{
    public class LeadActivity : ISqliteModel
    {
        [PrimaryKey]
        public Guid ID { get; set; }
        public Guid LeadID { get; set; }
        public DateTime CreatedDate { get; set; }
    }
}
