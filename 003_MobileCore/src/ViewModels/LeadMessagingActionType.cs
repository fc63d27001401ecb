/*
 * Lead messaging channels with fixed values: SMS 0, Email 1.
 */
namespace Mobile.Core.ViewModels
{
    public enum LeadMessagingActionType
    {
        SMS = 0,
        Email = 1
    }
}
