using System;
using System.IO;

namespace Mobile.Core.Services.IO
{
    /// <summary>
    /// Within this namespace, FileMode, FileAccess and FileShare bind to the local enums rather
    /// than to System.IO's, despite the using directive; only Stream comes from System.IO. Their
    /// numbers match System.IO's (Open is 3, ReadWrite is 3), so an implementation can cast between
    /// them. Dispose each returned Stream to release the file.
    /// </summary>
    public interface IFileManager
    {
        /// <summary>
        /// Checks if a directory exists
        /// </summary>
        /// <param name="path">The path of the directory</param>
        /// <returns>True if the directort exists</returns>
        bool DirectoryExists(string path);

        /// <summary>
        /// Creates a directory in the specified path
        /// </summary>
        /// <param name="path">The path of the desired directory</param>
        void CreateDirectory(string path);

        /// <summary>
        /// Opens a stream for reading, writing, or both for a provided file path.
        /// </summary>
        /// <param name="path">The file path</param>
        /// <param name="mode">The file mode to use when opening the file on the file system</param>
        /// <param name="access">The file access type to use when opening the file on the file system</param>
        /// <returns>A stream for reading, writing, or both</returns>
        Stream OpenFile(string path, FileMode mode, FileAccess access);

        /// <summary>
        /// Opens a stream for reading, writing, or both for a provided file path.
        /// </summary>
        /// <param name="path">The file path</param>
        /// <param name="mode">The file mode to use when opening the file on the file system</param>
        /// <param name="access">The file access type to use when opening the file on the file system</param>
        /// <param name="share">The file sharing behavior</param>
        /// <returns>A stream for reading, writing, or both</returns>
        System.IO.Stream OpenFile(string path, FileMode mode, FileAccess access, FileShare share);

        /// <summary>
        /// Checks whether a file exists
        /// </summary>
        /// <param name="path">The path of the file to check</param>
        /// <returns>True if the file exists</returns>
        bool FileExists(string path);

        /// <summary>
        /// Gets the time that the file located at the provided path was last written to.
        /// </summary>
        /// <param name="path">The file path</param>
        /// <returns>The time the file was last written to</returns>
        DateTimeOffset GetLastWriteTime(string path);
    }
}
