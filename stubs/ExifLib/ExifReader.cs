// Stand-in for the ExifLib package (not served): only the members the app calls, handing on to
// MetadataExtractor.
using System.IO;
using System.Linq;
using MetadataExtractor;
using MetadataExtractor.Formats.Exif;
using MetadataExtractor.Formats.Jpeg;

namespace ExifLib
{
    /// <summary>
    /// The orientation tag of EXIF: how the stored picture must be turned to stand upright.
    /// </summary>
    public enum ExifOrientation
    {
        Undefined = 0,
        TopLeft = 1,
        TopRight = 2,
        BottomRight = 3,
        BottomLeft = 4,
        LeftTop = 5,
        RightTop = 6,
        RightBottom = 7,
        LeftBottom = 8
    }

    /// <summary>
    /// A JPEG's pixel size and EXIF orientation.
    /// </summary>
    public class JpegInfo
    {
        public int Width { get; set; }
        public int Height { get; set; }
        public ExifOrientation Orientation { get; set; }
    }

    public static class ExifReader
    {
        /// <summary>
        /// Reads the JPEG from the stream's current position; a missing tag leaves its member 0.
        /// </summary>
        public static JpegInfo ReadJpeg(Stream stream)
        {
            var directories = JpegMetadataReader.ReadMetadata(stream);
            var info = new JpegInfo();

            var jpeg = directories.OfType<JpegDirectory>().FirstOrDefault();
            if (jpeg != null)
            {
                info.Width = jpeg.GetImageWidth();
                info.Height = jpeg.GetImageHeight();
            }

            var ifd0 = directories.OfType<ExifIfd0Directory>().FirstOrDefault();
            int orientation;
            if (ifd0 != null && ifd0.TryGetInt32(ExifDirectoryBase.TagOrientation, out orientation))
            {
                info.Orientation = (ExifOrientation)orientation;
            }

            return info;
        }
    }
}
