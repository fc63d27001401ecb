/*
 * Persists a name as a SQLite row keyed by that name, plus one SomethingExtra string.
 */
using SQLite;
using Mobile.Core.Services;

namespace Mobile.Core.Models.Authentication
{
    public class UserName : ISqliteModel
    {
        [PrimaryKey]
        public string Name { get; set; }
        public string SomethingExtra { get; set; }
    }
}
