/*
 * Two location failure reasons; PositionUnavailable is zero and the default.
 */
namespace Mobile.Core.Services
{
    public enum GeolocationError
    {
        PositionUnavailable,
        Unauthorized
    }
}
