namespace Mobile.Core.Services
{
    /// <summary>
    /// Marks the types that are stored as rows of the local SQLite database.
    /// </summary>
    public interface ISqliteModel
    {
    }
}
