// Stand-in for Xamarin.Forms.Platform.Android: the platform services behind Device (main thread, timers, ticker, sizes).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    class HeadlessPlatformServices : IPlatformServices
    {
        static readonly HashSet<Timer> timers = new HashSet<Timer>();
        static global::Android.OS.MainThreadContext Main => global::Android.App.Application.SynchronizationContext;

        public bool IsInvokeRequired => !Main.IsMainThread;
        public string RuntimePlatform => Device.Android;
        /// <summary>
        /// This is always Light, while Xamarin.Forms on Android follows the device's current night
        /// mode.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => Main.Post(_ => action(), null);
        public Ticker CreateTicker() => new HeadlessTicker();
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => GetMD5Hash(input);
        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(input))).Replace("-", "").ToLowerInvariant();
        }

        // Android's sizes for the named font sizes, in dp.
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Header: return 14;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            using (var client = new HttpClient())
            {
                var response = await client.GetAsync(uri, cancellationToken).ConfigureAwait(false);
                return response.IsSuccessStatusCode ? new MemoryStream(await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false)) : null;
            }
        }

        public IIsolatedStorageFile GetUserStoreForApplication() => new FolderStorage();

        /// <summary>The app's store (the image cache) is a folder in the app data folder.</summary>
        class FolderStorage : IIsolatedStorageFile
        {
            static readonly string root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "welrerio", "store");
            static string Full(string path) => Path.Combine(root, path);
            public Task CreateDirectoryAsync(string path) { Directory.CreateDirectory(Full(path)); return Task.CompletedTask; }
            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));
            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));
            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult((DateTimeOffset)File.GetLastWriteTimeUtc(Full(path)));
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Full(path)));
                return Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
            }
        }

        public void OpenUriAction(Uri uri) => HeadlessHost.AddOpenedUri(uri);

        /// <summary>The callback runs on the main thread after each interval while it returns true.</summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => Main.Post(__ =>
            {
                if (callback()) timer.Change(interval, Timeout.InfiniteTimeSpan);
                else lock (timers) { timers.Remove(timer); timer.Dispose(); }
            }, null));
            lock (timers) timers.Add(timer);
            timer.Change(interval, Timeout.InfiniteTimeSpan);
        }

        public void QuitApplication() { }

        // No native measuring: a view asks for a small fixed box within its constraints.
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
            new SizeRequest(new Size(Math.Min(100, widthConstraint), Math.Min(40, heightConstraint)));
    }

    /// <summary>Drives animations: while enabled, signals every 16 ms on the main thread.</summary>
    class HeadlessTicker : Ticker
    {
        static int active;
        Timer timer;
        int posted;

        public static bool IsActive => Volatile.Read(ref active) > 0;

        protected override void EnableTimer()
        {
            if (timer != null) return;
            Interlocked.Increment(ref active);
            timer = new Timer(_ => Tick(), null, 16, 16);
        }

        protected override void DisableTimer()
        {
            if (timer == null) return;
            timer.Dispose();
            timer = null;
            Interlocked.Decrement(ref active);
        }

        void Tick()
        {
            if (Interlocked.Exchange(ref posted, 1) == 1) return;
            global::Android.App.Application.SynchronizationContext.Post(_ => { posted = 0; if (timer != null) SendSignals(); }, null);
        }
    }

    /// <summary>A phone in landscape (MainActivity locks phones to landscape).</summary>
    class HeadlessDeviceInfo : DeviceInfo
    {
        public HeadlessDeviceInfo() { CurrentOrientation = DeviceOrientation.Landscape; }
        /// <summary>
        /// The screen is a fixed 2400 by 1080 pixels at a scale of 2.75, whereas Xamarin.Forms on
        /// Android reads these values from the display metrics.
        /// </summary>
        public override Size PixelScreenSize => new Size(2400, 1080);
        public override Size ScaledScreenSize => new Size(2400 / ScalingFactor, 1080 / ScalingFactor);
        public override double ScalingFactor => 2.75;
    }

    /// <summary>The device styles (Device.Styles keys) as plain label styles.</summary>
    class HeadlessSystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            var d = new ResourceDictionary();
            foreach (var key in new[] { Device.Styles.TitleStyleKey, Device.Styles.SubtitleStyleKey, Device.Styles.BodyStyleKey,
                Device.Styles.CaptionStyleKey, Device.Styles.ListItemTextStyleKey, Device.Styles.ListItemDetailTextStyleKey })
                d[key] = new Style(typeof(Label));
            return d;
        }
    }
}
