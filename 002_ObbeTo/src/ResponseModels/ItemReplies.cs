namespace ObbeTo.ResponseModels
{
    /// <summary>
    /// An item priced for the warehouse, price type and currency asked for.
    /// </summary>
    public class ItemReply
    {
        public int ItemID { get; set; }
        public string ItemCode { get; set; }
        public string ItemDescription { get; set; }
        public string ShortDetail { get; set; }
        public string LongDetail { get; set; }
        public string ImageUrl { get; set; }
        public decimal Price { get; set; }
        public decimal BusinessVolume { get; set; }
        public decimal CommissionableVolume { get; set; }
    }

    /// <summary>
    /// The short form of an item, as listed in a category.
    /// </summary>
    public class ItemSummaryReply
    {
        public int ItemID { get; set; }
        public string ItemCode { get; set; }
        public string ItemDescription { get; set; }
        public string ImageUrl { get; set; }
        public decimal Price { get; set; }
    }

    public class WebCategoryReply
    {
        public int WebCategoryID { get; set; }
        public string WebCategoryDescription { get; set; }
    }
}
