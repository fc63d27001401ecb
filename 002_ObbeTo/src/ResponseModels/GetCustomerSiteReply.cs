namespace ObbeTo.ResponseModels
{
    /// <summary>
    /// The customer's replicated site: its web alias and the contact details it shows.
    /// </summary>
    public class GetCustomerSiteReply
    {
        public int CustomerID { get; set; }
        public string WebAlias { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Company { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
    }
}
