/*
 * Plain settable bag of strings describing shared content: its link, title, description, hashtags,
 * via and thumbnail link.
 */
namespace Mobile.Core
{
    public class SocialShareModel
    {
        public string Url { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string Hashtags { get; set; }
        public string Via { get; set; }
        public string ThumbnailUrl { get; set; }
    }
}
