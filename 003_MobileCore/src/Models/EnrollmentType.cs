/*
 * Two enrollment paths: PreferredCustomer is 0 and IndependentExecutive is 1.
 */
namespace Mobile.Core.Models
{
    public enum EnrollmentType
    {
        PreferredCustomer,
        IndependentExecutive
    }
}
