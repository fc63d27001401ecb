using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using SyraRio;
using SyraRio.Helpers;

namespace Mobile.Tests.Support
{
    /// <summary>
    /// Starts the replacement API server (stubs/MobileApi) in-process on 127.0.0.1 with a free port
    /// and a fresh store from seed.json; use it as an xunit class fixture so writes stay in one class.
    /// </summary>
    public sealed class ApiServerFixture : IDisposable
    {
        /// <summary>The seeded distributor: enroller 100001, sponsor 100002, orders, autoships, leads, events.</summary>
        public const string MemberLogin = "100010", MemberPassword = "demo-elena";

        public WebApplication App { get; }

        /// <summary>The server's address, ending in "/" as SolneniaMobileApi needs.</summary>
        public string BaseUrl { get; }

        public ApiServerFixture()
        {
            App = MobileApi.Program.Start("http://127.0.0.1:0", new Dictionary<string, string> { ["Sha256Key"] = GlobalSettings.Sha256Key });
            BaseUrl = App.Urls.First().TrimEnd('/') + "/";
        }

        public SolneniaMobileApi Api(string token) => new SolneniaMobileApi(token, BaseUrl);

        /// <summary>Signs in as 001 does (login runs on a client with a placeholder token) and returns a client with the token.</summary>
        public async Task<SolneniaMobileApi> SignInAsync(string login = MemberLogin, string password = MemberPassword)
        {
            var reply = await Api("none").LoginService.Login(login, password);
            return Api(reply.Token);
        }

        public void Dispose()
        {
            App.StopAsync().GetAwaiter().GetResult();
            App.DisposeAsync().AsTask().GetAwaiter().GetResult();
        }
    }
}
