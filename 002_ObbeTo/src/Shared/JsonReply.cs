/*
 * Wraps one string payload in a property named content, in lowercase.
 */
namespace ObbeTo.Shared
{
    public class JsonReply
    {
        public string content { get; set; }
    }
}
