using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Mobile.Core.Models;
using Mobile.Core.Services;
using Mobile.Core.Settings;
using Phone;
using Xunit;

namespace Mobile.Tests.Support
{
    /// <summary>
    /// Every test class that builds Mobile.App joins this collection: Xamarin.Forms and App keep
    /// their state in statics, so these classes run one at a time and apart from the others.
    /// </summary>
    [CollectionDefinition(AppFixture.Collection, DisableParallelization = true)]
    public class AppCollection
    {
    }

    /// <summary>
    /// Starts the replacement API server, points the app at it, gives the app a fresh database in
    /// its own temp folder, sets up the phone stand-in and builds Mobile.App as the phone would.
    /// Use it as a class fixture of a class in the "App" collection; SignInAsync signs in through
    /// App.DataService.
    /// </summary>
    public sealed class AppFixture : IDisposable
    {
        public const string Collection = "App";

        public ApiServerFixture Server { get; } = new ApiServerFixture();

        public string Folder { get; } = Directory.CreateTempSubdirectory("mobile-app-").FullName;

        public App App { get; }

        public AppFixture()
        {
            ApiSettings.ApiUrlBase = Server.BaseUrl;
            SqliteConnectionService.DatabasePath = Path.Combine(Folder, "Mobile.db3");
            // The app opens its database once per process; a new folder needs a new connection.
            SqliteService._database?.Dispose();
            SqliteService._database = null;
            PhoneStandIn.Init();
            App = new App();
        }

        public Task<LoginResponse> SignInAsync(string login = ApiServerFixture.MemberLogin, string password = ApiServerFixture.MemberPassword)
        {
            return App.DataService.LoginAsync(login, password, null, CancellationToken.None);
        }

        public void Dispose()
        {
            Server.Dispose();
            SqliteService._database?.Dispose();
            SqliteService._database = null;
            Directory.Delete(Folder, true);
        }
    }
}
