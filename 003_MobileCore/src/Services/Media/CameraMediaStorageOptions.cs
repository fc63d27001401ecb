/*
 * Media storage options that also name the camera to use first.
 */
namespace Mobile.Core.Services.Media
{
    public class CameraMediaStorageOptions : MediaStorageOptions
    {
        public CameraDevice DefaultCamera { get; set; }
    }
}
