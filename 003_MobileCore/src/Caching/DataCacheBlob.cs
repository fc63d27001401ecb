/*
 * SQLite row holding one cached JSON payload under a BlobID key, with its creation time and
 * lifetime in seconds.
 */
using System;
using Mobile.Core.Services;
using SQLite;

namespace Mobile.Core.Caching
{
    public class DataCacheBlob : ISqliteModel
    {
        [Indexed]
        public string BlobID { get; set; }
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        public string Data { get; set; }
        public DateTime CreatedDate { get; set; }
        public long TTL { get; set; }
    }
}
