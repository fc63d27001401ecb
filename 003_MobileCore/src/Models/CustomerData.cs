using ObbeTo.ResponseModels;

namespace Mobile.Core.Models
{
    public class CustomerType
    {
        public int CustomerTypeID { get; set; }
        public string CustomerTypeDescription { get; set; }
    }

    public class CustomerStatus
    {
        public int CustomerStatusID { get; set; }
        public string CustomerStatusDescription { get; set; }
    }

    // The following models are the API's replies under the app's names.

    /// <summary>
    /// A member's replicated web site.
    /// </summary>
    public class CustomerSite : GetCustomerSiteReply
    {
    }

    /// <summary>
    /// One business activity on a member's wall. Field1 names the kind; Field2 may carry a rank id.
    /// </summary>
    public class CustomerWallItem : CustomerWallItemReply
    {
    }

    public class CompanyNewsItem : GetCompanyNewsItemReply
    {
    }

    /// <summary>
    /// The bank account commissions are paid into.
    /// </summary>
    public class DirectDeposit : GetAccountDirectDepositReply
    {
    }

    /// <summary>
    /// A member's volumes of one period.
    /// </summary>
    public class VolumeCollection : GetVolumesReply
    {
    }

    public class HomePageBanner : Banner
    {
    }

    /// <summary>
    /// A web page shown in the app, with the browser controls it gets.
    /// </summary>
    public class WebViewContent
    {
        public string Title { get; set; }
        public string Url { get; set; }
        public bool DisableBackNav { get; set; }
        public bool EnableNavButtons { get; set; }
        public bool EnableShareBar { get; set; }
        public bool EnableNavAway { get; set; }
    }
}
