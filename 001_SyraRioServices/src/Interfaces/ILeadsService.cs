using System;
using System.Threading.Tasks;
using ObbeTo.Shared;

namespace SyraRio.Interfaces
{
    /// <summary>
    /// Calls of LeadsService; see that class for paths and fallbacks.
    /// </summary>
    public interface ILeadsService
    {
        Task<Lead> GetLead(Guid leadId);
        Task<Lead[]> GetLeads();
        Task<Lead> InsertLead(Lead lead);
        Task<Lead> UpdateLead(Lead lead);
        Task<bool> DeleteLead(Lead lead);
    }
}
