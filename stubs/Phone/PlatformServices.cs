// Stands in for the phone's Xamarin.Forms platform services (Device.PlatformServices), which the
// renderers' platform package would give: main thread, timers, opened addresses, sizes, storage.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    public class PlatformServices : IPlatformServices
    {
        static readonly HttpClient Http = new HttpClient();

        // The app's code branches on Device.RuntimePlatform / Device.OS / Device.OnPlatform; the stand-in
        // plays an Android phone unless PHONE_PLATFORM (or this property) names another platform.
        public string RuntimePlatform { get; set; } = Environment.GetEnvironmentVariable("PHONE_PLATFORM") ?? Device.Android;

        // Every address the app asked the phone to open (Device.OpenUri), oldest first.
        public List<Uri> OpenedUris { get; } = new List<Uri>();

        public Uri LastOpenedUri { get { lock (OpenedUris) return OpenedUris.Count == 0 ? null : OpenedUris[OpenedUris.Count - 1]; } }

        public bool QuitRequested { get; private set; }

        // There is no UI thread: work sent to the "main thread" runs at once on the caller's thread,
        // so nothing waits on a loop that nobody pumps, but one caller at a time, as on the phone's
        // one UI thread (Xamarin.Forms' animation tables, for one, are not safe across threads).
        readonly object _mainThread = new object();

        public bool IsInvokeRequired => !Monitor.IsEntered(_mainThread);

        public void BeginInvokeOnMainThread(Action action)
        {
            lock (_mainThread) action();
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ =>
            {
                if (!callback())
                    timer.Dispose();
                else
                    timer.Change(interval, Timeout.InfiniteTimeSpan);
            }, null, Timeout.Infinite, Timeout.Infinite);
            timer.Change(interval, Timeout.InfiniteTimeSpan);
        }

        public Ticker CreateTicker() => new TimerTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => Hex(SHA256.HashData(Encoding.UTF8.GetBytes(input)));

        public string GetMD5Hash(string input) => Hex(MD5.HashData(Encoding.UTF8.GetBytes(input)));

        static string Hex(byte[] bytes) => Convert.ToHexString(bytes).ToLowerInvariant();

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: case NamedSize.Caption: return 12;
                case NamedSize.Medium: return 16;
                case NamedSize.Large: return 20;
                case NamedSize.Subtitle: return 18;
                case NamedSize.Title: return 22;
                case NamedSize.Header: return 24;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            var response = await Http.GetAsync(uri, cancellationToken);
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsStreamAsync(cancellationToken);
        }

        public IIsolatedStorageFile GetUserStoreForApplication() => new FolderStore();

        public void OpenUriAction(Uri uri)
        {
            lock (OpenedUris) OpenedUris.Add(uri);
            Console.WriteLine($"[phone] open {uri}");
        }

        public void QuitApplication() => QuitRequested = true;

        // Nothing is drawn, so a native control has no size of its own.
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(Size.Zero);

        // The screen: a portrait phone of 360 x 640 units at three pixels a unit.
        public class Screen : DeviceInfo
        {
            public Screen() => CurrentOrientation = DeviceOrientation.Portrait;

            public override Size PixelScreenSize => new Size(1080, 1920);

            public override Size ScaledScreenSize => new Size(360, 640);

            public override double ScalingFactor => 3;
        }

        // Frame clock for animations: a real timer at about 60 frames a second. Nothing is drawn, so the
        // phone has its animations switched off: each one goes to its end at once, on the caller's
        // thread, and no timer thread touches Xamarin.Forms' animation tables while the app adds to them.
        class TimerTicker : Ticker
        {
            public override bool SystemEnabled => false;

            Timer _timer;

            protected override void EnableTimer() => _timer = new Timer(_ => SendSignals(), null, 16, 16);

            protected override void DisableTimer() => _timer?.Dispose();
        }

        // The app's private storage: a folder, PHONE_STORE or a temp folder.
        class FolderStore : IIsolatedStorageFile
        {
            static readonly string Root = Environment.GetEnvironmentVariable("PHONE_STORE") ?? Path.Combine(Path.GetTempPath(), "phone-store");

            static string Full(string path) => Path.Combine(Root, path);

            public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));

            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Full(path)));
                return Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
            }
        }
    }
}
