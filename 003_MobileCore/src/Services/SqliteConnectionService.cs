using System;
using System.IO;
using SQLite;

namespace Mobile.Core.Services
{
    /// <summary>
    /// Opens the app's one database file. Every call returns a new connection, because the
    /// repositories close the one they get.
    /// </summary>
    public class SqliteConnectionService : ISqliteService
    {
        /// <summary>
        /// A setting: MOBILE_DB_PATH, else Mobile.db3 in the user's local application data.
        /// </summary>
        public static string DatabasePath { get; set; } =
            Environment.GetEnvironmentVariable("MOBILE_DB_PATH")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Mobile.db3");

        public SQLiteConnection GetConnection()
        {
            return new SQLiteConnection(DatabasePath);
        }
    }
}
