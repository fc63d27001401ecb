using System;

namespace Mobile.Core.Services.IO
{
    /// <summary>
    /// Flags to determine how a file is shared
    /// </summary>
    /// <filterpriority>2</filterpriority>
    [Flags]
    public enum FileShare
    {
        // Decline sharing of the current file. Any request to open the file (by this process or another process) will fail until the file is closed.
        None = 0x0, // 0

        // Allow subsequent opening of the file for reading. If this flag is not specified, any request to open the file for reading (by this process or another process) will fail until the file is closed. However, even if this flag is specified, additional permissions might still be needed to access the file.
        Read = 0x1, // 1

        // Allow subsequent opening of the file for writing. If this flag is not specified, any request to open the file for writing (by this process or another process) will fail until the file is closed. However, even if this flag is specified, additional permissions might still be needed to access the file.
        Write = 0x2, // 2

        // Allow subsequent opening of the file for reading or writing. If this flag is not specified, any request to open the file for reading or writing (by this process or another process) will fail until the file is closed. However, even if this flag is specified, additional permissions might still be needed to access the file.
        ReadWrite = 0x3, // 3

        // Allow subsequent deleting of a file.
        Delete = 0x4, // 4

        // Makes the handle inheritable by child processes. This is not directly supported by Win32.
        Inheritable = 0x10, // 16
    }
}
