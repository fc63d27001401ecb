// Stands in for the phone's camera and photo library (IMediaPicker): taking or choosing a photo gives
// the small JPEG photo.jpg shipped beside this file, as if the person had shot or picked it. There are
// no videos.
using System;
using System.IO;
using System.Threading.Tasks;
using Mobile.Core.Services.Media;

namespace Phone
{
    /// <summary>
    /// Pick fires OnMediaSelected and returns a file over the bytes read once at load, opened
    /// read-only, at the options' Directory and Name, else the temp folder and photo.jpg; video
    /// calls fire OnError, then fault.
    /// </summary>
    public class MediaPicker : IMediaPicker
    {
        static readonly byte[] Photo = Read();

        public bool IsCameraAvailable => true;
        public bool IsPhotosSupported => true;
        public bool IsVideosSupported => false;

        public EventHandler<MediaPickerArgs> OnMediaSelected { get; set; }
        public EventHandler<MediaPickerErrorArgs> OnError { get; set; }

        public Task<MediaFile> TakePhotoAsync(CameraMediaStorageOptions options) => Pick("take photo", options);

        public Task<MediaFile> SelectPhotoAsync(CameraMediaStorageOptions options) => Pick("choose photo", options);

        public Task<MediaFile> TakeVideoAsync(VideoMediaStorageOptions options) => NoVideo();

        public Task<MediaFile> SelectVideoAsync(VideoMediaStorageOptions options) => NoVideo();

        Task<MediaFile> Pick(string kind, MediaStorageOptions options)
        {
            var path = Path.Combine(options?.Directory ?? Path.GetTempPath(), options?.Name ?? "photo.jpg");
            PhoneStandIn.Act(kind, path);
            var file = new MediaFile(path, () => new MemoryStream(Photo, false));
            OnMediaSelected?.Invoke(this, new MediaPickerArgs(file));
            return Task.FromResult(file);
        }

        Task<MediaFile> NoVideo()
        {
            var error = new NotSupportedException("This phone takes no videos.");
            OnError?.Invoke(this, new MediaPickerErrorArgs(error));
            return Task.FromException<MediaFile>(error);
        }

        static byte[] Read()
        {
            using (var stream = typeof(MediaPicker).Assembly.GetManifestResourceStream("Phone.photo.jpg"))
            using (var bytes = new MemoryStream())
            {
                stream.CopyTo(bytes);
                return bytes.ToArray();
            }
        }
    }
}
