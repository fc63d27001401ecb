/*
 * Login result: a token with separate ultimate and sliding expiration timestamps.
 */
using System;

namespace ObbeTo.ResponseModels
{
    public class LoginReply
    {
        public string Token { get; set; }
        public DateTime UltimateExpiration { get; set; }
        public DateTime SlidingExpiration { get; set; }
    }
}
