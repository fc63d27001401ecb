namespace ObbeTo.ResponseModels
{
    /// <summary>
    /// A home-page banner: the image to show and the page it opens.
    /// </summary>
    public class Banner
    {
        public string ImageSource { get; set; }
        public string Description { get; set; }
        public string DestinationUrl { get; set; }
    }
}
