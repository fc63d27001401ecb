// The start: does the phone's part and no more. It sets up the stand-in, points the app at the API
// server (first argument, else the MOBILEAPI_URL setting that ApiSettings reads), starts the app and
// prints the page it shows.
using System;
using Mobile.Core.Settings;

namespace Phone
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            if (args.Length > 0)
                ApiSettings.ApiUrlBase = args[0];
            PhoneStandIn.Init();
            var app = new Mobile.App();
            Console.WriteLine($"[phone] API server {ApiSettings.ApiUrlBase}");
            Console.WriteLine($"[phone] shows {app.MainPage?.GetType().Name ?? "nothing"}");
        }
    }
}
