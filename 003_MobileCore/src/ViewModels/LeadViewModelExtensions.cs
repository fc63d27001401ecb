/*
 * Copies a lead view model into the shared Lead type and flattens the fields of its main address
 * onto the lead itself.
 */
namespace Mobile.Core.ViewModels
{
	using Mobile.Core.Models;
	using Lead = ObbeTo.Shared.Lead;

	public static class LeadViewModelExtensions
	{

		public static Lead ToLead(this LeadViewModel lead)
		{
			// MainAddress must be set before this is called, since each address field is read from
			// it directly; Note maps onto Notes.
			return new Lead {
				LeadID = lead.LeadID,
				CustomerID = lead.CustomerID,
				FirstName = lead.FirstName,
				LastName = lead.LastName,
				Address1 = lead.MainAddress.Address1,
				Address2 = lead.MainAddress.Address2,
				City = lead.MainAddress.City,
				Zip = lead.MainAddress.Zip,
				State = lead.MainAddress.State,
				Country = lead.MainAddress.Country,
				Email = lead.Email,
				Company = lead.Company,
				MobilePhone = lead.MobilePhone,
				Phone = lead.Phone,
				Phone2 = lead.Phone2,
				Notes = lead.Note,
				Source = lead.Source,
				CreatedDate = lead.CreatedDate,
				LastModifiedDate = lead.LastModifiedDate,
			};
		}
	}
}
