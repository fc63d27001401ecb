namespace Mobile.Core.Helpers
{
    /// <summary>
    /// Cache lifetimes in seconds.
    /// </summary>
    public static class CacheInterval
    {
        public static long Hours(int hours)
        {
            return hours * 60L * 60L;
        }
    }
}
