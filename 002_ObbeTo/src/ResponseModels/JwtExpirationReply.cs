/*
 * A token plus ultimate and sliding expirations, the same shape as LoginReply.
 */
using System;

namespace ObbeTo.ResponseModels
{
    public class JwtExpirationReply
    {
        public string Token { get; set; }
        public DateTime UltimateExpiration { get; set; }
        public DateTime SlidingExpiration { get; set; }
    }
}
