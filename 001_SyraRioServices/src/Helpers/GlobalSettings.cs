namespace SyraRio.Helpers
{
    /// <summary>
    /// Settings shared by the services.
    /// </summary>
    public static class GlobalSettings
    {
        /// <summary>
        /// The AES key of the encrypted requests, used as its UTF-8 bytes (not hashed), so it must
        /// be 16, 24 or 32 bytes long. The server must hold the same key. Set it before the first
        /// encrypted call.
        /// </summary>
        public static string Sha256Key { get; set; } = "MobileApiSharedAesKey-0123456789";
    }
}
