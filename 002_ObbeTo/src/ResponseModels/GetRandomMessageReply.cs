/*
 * One message's id and text content, with no ApiResult attached.
 */
namespace ObbeTo.ResponseModels
{
    public class GetRandomMessageReply
    {
        public int RandomMessageId { get; set; }
        public string Content { get; set; }
    }
}
