namespace Mobile.Core.Services.IO
{
    /// <summary>
    /// Defines the access to a file.
    /// </summary>
    public enum FileAccess
    {
        // Provides Read access.
        Read = 0x1,

        // Provides Write access.
        Write = 0x2,

        /// <summary>
        /// ReadWrite is 1 | 2 = 3, so test the bits rather than compare with Read.
        /// </summary>
        ReadWrite = Read | Write
    }
}
