/*
 * Carries encrypted content bytes alongside a separate IV byte array.
 */
namespace ObbeTo.Shared
{
    public class EncryptedRequest
    {
        public byte[] Content { get; set; }
        public byte[] IV { get; set; }
    }
}
