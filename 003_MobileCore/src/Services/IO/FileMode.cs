namespace Mobile.Core.Services.IO
{
    /// <summary>
    /// Specifies how a file is opened.
    /// </summary>
    public enum FileMode
    {
        // Create the file if it does not exist, and throw an exception if it does exist.
        CreateNew = 1,

        // Create a new file, and delete the old file if it exists.
		Create = 2,

        // Open the file if it exists, and if not, throws a FileNotFoundException exception.
        Open = 0x3,

        // Open the file if it exists, and create a new file if not.
        OpenOrCreate = 0x4,

        // Open the file, and delete the contents of the file, but keep the creation date of the file.
        Truncate = 5,

        // Open the file if it exists, and seek to the end of the file, or create a new file.
        Append = 0x6,
    }
}
