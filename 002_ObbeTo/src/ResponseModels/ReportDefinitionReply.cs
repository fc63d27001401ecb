namespace ObbeTo.ResponseModels
{
    /// <summary>
    /// A report the app lists by Title and opens at Url.
    /// </summary>
    public class ReportDefinitionReply
    {
        public int ReportId { get; set; }
        public string Title { get; set; }
        public string Url { get; set; }
    }
}
