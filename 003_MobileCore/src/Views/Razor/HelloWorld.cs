using System.Net;

namespace Mobile.Core.Views.Razor
{
    /// <summary>
    /// The HTML template TestWebView shows: a page greeting its model by name, the model written in
    /// HTML-encoded.
    /// </summary>
    public class HelloWorld
    {
        public string Model { get; set; }

        public string GenerateString()
        {
            return "<html><body><h1>Hello, " + WebUtility.HtmlEncode(Model) + "!</h1></body></html>";
        }
    }
}
