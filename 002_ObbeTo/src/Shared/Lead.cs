/*
 * Carries one lead as a flat record of name, contact, address and note fields plus two timestamps,
 * with no logic of its own, so nothing here checks or fills any field.
 */
using System;

namespace ObbeTo.Shared
{
    /// <summary>
    /// A prospect kept by a customer; LeadID is the key.
    /// </summary>
    public class Lead
    {
        public Guid LeadID { get; set; }
        public int CustomerID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Company { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string Phone2 { get; set; }
        public string MobilePhone { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
        public string Country { get; set; }
        public string Notes { get; set; }
        public string Source { get; set; }
        /// <summary>
        /// Unset, both timestamps hold DateTime.MinValue, and nothing here fixes their time zone.
        /// </summary>
        public DateTime CreatedDate { get; set; }
        public DateTime LastModifiedDate { get; set; }
    }
}
