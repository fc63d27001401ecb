/*
 * Holds an image's raw bytes together with a file type string.
 */
namespace ObbeTo.ResponseModels
{
    public class AvatarResponse
    {
        public byte[] Bytes { get; set; }
        public string FileType { get; set; }
    }
}
