namespace Mobile.Core.Models
{
    /// <summary>
    /// The shopping session of the member's autoship, stored apart from the order's under its own
    /// type.
    /// </summary>
    public class AutoOrderSession : OrderSession
    {
        public AutoOrderSession()
        {
            this.Type = ShoppingCartItemType.AutoOrder;
        }
    }
}
