/*
 * Turns text into Base64 of its UTF-8 bytes; "abc" gives "YWJj", and null throws.
 */
using System;
using System.Text;

namespace SyraRio.Helpers
{
    public static class EncodingHelper
    {
        public static string EncodeTo64(string plainText)
        {
            var plainTextBytes = Encoding.UTF8.GetBytes(plainText);
            return Convert.ToBase64String(plainTextBytes);
        }
    }
}
