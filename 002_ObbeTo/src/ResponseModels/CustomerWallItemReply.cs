using System;

namespace ObbeTo.ResponseModels
{
    /// <summary>
    /// One wall entry. Field1 names the kind of entry and Field2 carries its number, if any.
    /// </summary>
    public class CustomerWallItemReply
    {
        public int CustomerWallItemID { get; set; }
        public int CustomerID { get; set; }
        public DateTime EntryDate { get; set; }
        public string Text { get; set; }
        public string Field1 { get; set; }
        public string Field2 { get; set; }
    }
}
