/*
 * Lookup row pairing a payment type id with its description.
 */
namespace ObbeTo.ResponseModels
{
    public class PaymentType
    {
        public int PaymentTypeID { get; set; }
        public string PaymentTypeDescription { get; set; }
    }
}
