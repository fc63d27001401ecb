/*
 * Maps lead data for display. A shared Lead becomes a new LeadViewModel with a combined full name
 * and a nested address, and a list of lead view models reduces to the set of their full names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mobile.Core.Models;
using Lead = ObbeTo.Shared.Lead;

namespace Mobile.Core.ViewModels
{
    public static class LeadsExtensions
    {
        public static HashSet<string> ToHashSet(this IList<LeadViewModel> leads)
        {
            // The comparer ignores case, so full names that differ only in letter case count as
            // one entry.
            return new HashSet<string>(leads.Select(i => i.FullName), StringComparer.OrdinalIgnoreCase);
        }

        public static LeadViewModel ToLeadViewModel(this Lead lead)
        {
            return new LeadViewModel()
            {
                LeadID = lead.LeadID,
                FullName = string.Format("{0} {1}", lead.FirstName, lead.LastName),
                FirstName = lead.FirstName,
                LastName = lead.LastName,
                Company = lead.Company,
                Email = lead.Email,
                MainAddress = new AddressViewModel()
                {
                    Address1 = lead.Address1,
                    Address2 = lead.Address2,
                    City = lead.City,
                    State = lead.State,
                    Zip = lead.Zip,
                    Country = lead.Country,
                },
                MobilePhone = lead.MobilePhone,
                Phone = lead.Phone,
                Phone2 = lead.Phone2,
                CustomerID = lead.CustomerID,
                CreatedDate = lead.CreatedDate,
                LastModifiedDate = lead.LastModifiedDate,
                Note = lead.Notes,
                Source = lead.Source
            };
        }
    }
}
