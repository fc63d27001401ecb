using System;

namespace Mobile.Core.Settings
{
    /// <summary>
    /// Addresses the app talks to. Both bases are settings: the environment variables
    /// MOBILEAPI_URL and MOBILE_WEB_URL, or whatever the start assigns; the web pages are derived
    /// from WebUrlBase.
    /// </summary>
    public static class ApiSettings
    {
        /// <summary>
        /// Base address of the REST API, by default the replacement server on this machine.
        /// </summary>
        public static string ApiUrlBase { get; set; } =
            Environment.GetEnvironmentVariable("MOBILEAPI_URL") ?? "http://127.0.0.1:5080/";

        /// <summary>
        /// Base address of the company's web site that the in-app web pages come from.
        /// </summary>
        public static string WebUrlBase { get; set; } =
            Environment.GetEnvironmentVariable("MOBILE_WEB_URL") ?? "https://www.brand.example/";

        public static string WebViewBaseBackofficeURL { get { return WebUrlBase + "mobile_app/"; } }

        /// <summary>
        /// {0} is the silent login token.
        /// </summary>
        public static string RetailWebViewSilentLoginURL { get { return WebUrlBase + "mobile_app/silentlogin?token={0}"; } }

        /// <summary>
        /// {0} is the member's web alias.
        /// </summary>
        public static string ReplicatedSiteURL { get { return WebUrlBase + "{0}"; } }

        /// <summary>
        /// {0} is the enrollment type.
        /// </summary>
        public static string EnrollmentURL { get { return WebViewBaseBackofficeURL + "enroll/{0}"; } }
        public static string EventsURL { get { return WebViewBaseBackofficeURL + "events"; } }
        public static string LibraryURL { get { return WebViewBaseBackofficeURL + "library"; } }
        public static string ShopURL { get { return WebViewBaseBackofficeURL + "shop"; } }
        public static string ReportsURL { get { return WebViewBaseBackofficeURL + "reports"; } }
        public static string ContactUsURL { get { return WebViewBaseBackofficeURL + "contact"; } }
        public static string ProspectingURL { get { return WebViewBaseBackofficeURL + "prospecting"; } }

        public static string iOSUpdateUrl { get { return WebViewBaseBackofficeURL + "update/ios"; } }
        public static string DroidUpdateUrl { get { return WebViewBaseBackofficeURL + "update/android"; } }
    }
}
