/*
 * Hands out a SQLiteConnection for local database access.
 */
using SQLite;

namespace Mobile.Core.Services
{
    public interface ISqliteService
    {
        SQLiteConnection GetConnection();
    }
}
