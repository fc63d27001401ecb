namespace ObbeTo.ResponseModels
{
    /// <summary>
    /// One volume bucket of a period; VolumeId is the bucket number.
    /// </summary>
    public class VolumeReply
    {
        public int VolumeId { get; set; }
        public string Description { get; set; }
        public decimal Value { get; set; }
    }
}
