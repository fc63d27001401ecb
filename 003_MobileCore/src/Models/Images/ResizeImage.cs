namespace Mobile.Core.Models.Images
{
    /// <summary>
    /// A photo's bytes and whether it must be turned upright before use.
    /// </summary>
    public class ResizeImage
    {
        public byte[] Bytes { get; set; }
        public bool NeedsRotate { get; set; }
    }
}
