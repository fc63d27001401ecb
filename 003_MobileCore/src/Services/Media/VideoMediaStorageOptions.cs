using System;
using System.Linq;

namespace Mobile.Core.Services.Media
{
    public class VideoMediaStorageOptions : MediaStorageOptions
    {
        /// <summary>
        /// Defaults are high quality, ten minutes, and saved to public storage on capture.
        /// DefaultCamera stays at its default value.
        /// </summary>
        public VideoMediaStorageOptions()
        {
            this.Quality = VideoQuality.High;
            this.DesiredLength = TimeSpan.FromMinutes(10);
            this.SaveMediaOnCapture = true;
        }

        /// <summary>
        /// The default camera to use (can be null)
        /// </summary>
        public CameraDevice DefaultCamera { get; set; }

        /// <summary>
        /// Save file from capture to Pictures directory so it shows up in public storage
        /// </summary>
        public bool SaveMediaOnCapture { get; set; }

        /// <summary>
        /// Desired video length
        /// </summary>
        public TimeSpan DesiredLength { get; set; }

        /// <summary>
        /// Gets or sets the quality of the video to be recorded. This is optional.
        /// </summary>
        public VideoQuality Quality { get; set; }
    }
}
