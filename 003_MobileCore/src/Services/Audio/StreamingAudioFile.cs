namespace Mobile.Core.Services.Audio
{
    public class StreamingAudioFile
    {
        public string Title { get; set; }
        public string Url { get; set; }
    }

    /// <summary>
    /// The file being played and how far it has got.
    /// </summary>
    public class StreamingAudioFileStatus
    {
        public StreamingAudioFile File { get; set; }
        public bool IsPlaying { get; set; }
        public double Position { get; set; }
        public double Duration { get; set; }
    }
}
