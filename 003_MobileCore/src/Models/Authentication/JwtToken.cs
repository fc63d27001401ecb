/*
 * Persists a token string and its two expiration timestamps as a SQLite row keyed by the token.
 */
using System;
using SQLite;
using Mobile.Core.Services;

namespace Mobile.Core.Models.Authentication
{
    public class JwtToken : ISqliteModel
    {
        [PrimaryKey]
        public string Token { get; set; }
        public DateTime UltimateExpiration { get; set; }
        public DateTime SlidingExpiration { get; set; }
    }
}
