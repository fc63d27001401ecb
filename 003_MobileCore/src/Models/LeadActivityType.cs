/*
 * Three lead activity kinds; SmsMessage is the zero value.
 */
namespace Mobile.Core.Models
{
    public enum LeadActivityType
    {
        SmsMessage,
        PhoneCall,
        Other
    }
}
