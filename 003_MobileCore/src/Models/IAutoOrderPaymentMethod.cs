/*
 * Payment method view for auto orders; AutoOrderIDs is settable while IsUsedInAutoOrders is
 * read-only.
 */
namespace Mobile.Core.Models
{
    public interface IAutoOrderPaymentMethod
    {
        bool IsComplete { get; }
        bool IsValid { get; }
        AutoOrderPaymentType AutoOrderPaymentType { get; }
        int[] AutoOrderIDs { get; set; }
        bool IsUsedInAutoOrders { get; }
    }
}
