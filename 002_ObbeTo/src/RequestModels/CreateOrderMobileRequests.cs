using System;

namespace ObbeTo.RequestModels
{
    /// <summary>
    /// The priced order plus the ship-to name and contact. Payment follows separately, by the
    /// OrderId of the reply.
    /// </summary>
    public class CreateOrderMobileRequest : CalculateOrderMobileRequest
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Company { get; set; }
        public string Address2 { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
    }

    /// <summary>
    /// An order repeated at Frequency from StartDate.
    /// </summary>
    public class CreateAutoOrderMobileRequest : CreateOrderMobileRequest
    {
        public FrequencyType Frequency { get; set; }
        public DateTime StartDate { get; set; }
        public string Description { get; set; }
    }
}
