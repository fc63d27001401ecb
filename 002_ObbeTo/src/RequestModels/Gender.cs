/*
 * Gender options, where Unknown takes value 0 and so is the default.
 */
namespace ObbeTo.RequestModels
{
    public enum Gender
    {
        Unknown,
        Male,
        Female
    }
}
