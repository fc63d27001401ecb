namespace ObbeTo.RequestModels
{
    /// <summary>
    /// The new web alias of the customer's replicated site.
    /// </summary>
    public class SetCustomerSiteMobileRequest
    {
        public string WebAlias { get; set; }
    }
}
