namespace Mobile.Core.Helpers.Interfaces
{
    /// <summary>
    /// Image processing helper
    /// </summary>
    public interface IResizeImageHelper
    {
        /// <summary>
        /// Cropping and resizing of small images
        /// </summary>
        /// <param name="byteArray">Original image byte array</param>
        /// <param name="width">Final image width in pixels</param>
        /// <param name="height">Final image height in pixels</param>
        /// <param name="needsRotate">If true, user avatar will be rotated to landscape</param>
        /// <returns>Cropped and resized image byte array</returns>
        byte[] CropAndResizeImageBytes(byte[] byteArray, float width, float height, bool needsRotate);
    }
}
