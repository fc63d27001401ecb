namespace Mobile.Core.Services.Media
{
    /// <summary>
    /// Video quality
    /// </summary>
    public enum VideoQuality
    {
        /// <summary>
        /// Low quality
        /// </summary>
        Low,
        /// <summary>
        /// Medium Quality
        /// </summary>
        Medium,
        /// <summary>
        /// High Quality
        /// </summary>
        High
    }
}
