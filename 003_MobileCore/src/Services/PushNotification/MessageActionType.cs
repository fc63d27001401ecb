/*
 * Push message actions; names are lowercase, and defaultAction is zero.
 */
namespace Mobile.Core.Services.PushNotification
{
    public enum MessageActionType
    {
        defaultAction,
        orderAction,
        urlAction,
        none
    }
}
