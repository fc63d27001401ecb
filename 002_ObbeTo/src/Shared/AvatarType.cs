/*
 * Avatar sizes ordered smallest to largest, from Tiny (0) to Large (3).
 */
namespace ObbeTo.Shared
{
    public enum AvatarType
    {
        Tiny,
        Small,
        Default,
        Large,
    }
}
