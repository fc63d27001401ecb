using System;
using System.Threading.Tasks;

namespace Mobile.Core.Services.Media
{
    /// <summary>
    /// Interface for MediaPicker
    /// </summary>
    public interface IMediaPicker
    {
        /// <summary>
        ///     Determines if taking a photo with a camera is available from the device
        /// </summary>
        /// <returns>true if able to use the camera to take a picture, false otherwise</returns>
        bool IsCameraAvailable { get; }

        /// <summary>
        ///     Determines if selecting a photo from device's media library is available from the device
        /// </summary>
        /// <returns>true if able to access device's media library to select a photo, false otherwise</returns>
        bool IsPhotosSupported { get; }

        /// <summary>
        ///     Determines if selecting a video from device's media library is available from the device
        /// </summary>
        /// <returns>true if able to access device's media library to select a video, false otherwise</returns>
        bool IsVideosSupported { get; }

        /// <summary>
        ///     Starts a new activity to select a photo based on the passed parameters
        /// </summary>
        /// <param name="options">The extra options (for storing the file and modifying the image) to be used by the camera</param>
        /// <returns>Returns the resulting image as a media file</returns>
        Task<MediaFile> SelectPhotoAsync(CameraMediaStorageOptions options);

        /// <summary>
        ///     Starts a new activity to take a photo using the device's camera
        /// </summary>
        /// <param name="options"> The extra options (for storing the file and modifying the image) to be used by the camera </param>
        /// <returns>Returns the resulting image as a media file</returns>
        Task<MediaFile> TakePhotoAsync(CameraMediaStorageOptions options);

        /// <summary>
        /// Starts a new activity to select a video from device's media library
        /// </summary>
        /// <param name="options">The extra options (for storing the file) to be used when picking the video</param>
        /// <returns>Returns the resulting video as a media file</returns>
        Task<MediaFile> SelectVideoAsync(VideoMediaStorageOptions options);

        /// <summary>
        /// Starts a new activity to take a video using the device's camera
        /// </summary>
        /// <param name="options">he extra options (for storing the file and setting video quality) to be used when taking the video</param>
        /// <returns>Returns the resulting video as a media file</returns>
        Task<MediaFile> TakeVideoAsync(VideoMediaStorageOptions options);

        /// <summary>
        /// Fires when media is selected or otherwise returned
        /// </summary>
        EventHandler<MediaPickerArgs> OnMediaSelected { get; set; }

        /// <summary>
        /// Fires if error occured while performing any action
        /// </summary>
        EventHandler<MediaPickerErrorArgs> OnError { get; set; }
    }
}
