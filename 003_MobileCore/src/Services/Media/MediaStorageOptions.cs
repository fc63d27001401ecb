using System;
using System.Linq;

namespace Mobile.Core.Services.Media
{
    /// <summary>
    /// The constructor is protected, so options are created only through derived types such as
    /// VideoMediaStorageOptions.
    /// </summary>
    public class MediaStorageOptions
    {
        /// <summary>
        /// Directory, Name, MaxPixelDimension and PercentQuality all start as null.
        /// </summary>
        protected MediaStorageOptions()
        {

        }

        /// <summary>
        /// Gets or sets the desired final output directory path of the file. If not set or null, the results will be in the temporary 
        /// storage location. Permission is needed to write to a public pictures directory (WRITE_EXTERNAL_STORAGE). This is optional.
        /// </summary>
        public string Directory { get; set; } = null;

        /// <summary>
        /// Gets or sets the desired final output filename of the filename. If not set or null, it will be a default Guid generated from the captured media. This is optional.
        /// </summary>
        public string Name { get; set; } = null;

        /// <summary>
        /// Gets or sets the maximum height for images. If neither PercentQuality nor MaxHeight are not set, then the full picture taken with be used. THis is optional.
        /// </summary>
        public int? MaxPixelDimension { get; set; } = null;

        /// <summary>
        /// The integer percent of the image to keep. If neither PercentQuality nor MaxHeight are not set, then the full picture taken with be used. THis is optional.
        /// </summary>
        public int? PercentQuality { get; set; } = null;
    }
}
