// Stand-in for Xamarin.Forms.Platform.Android and Xamarin.Forms.Maps.Android: Forms.Init installs
// the platform services that Forms needs on this machine, and the activity hands its application
// to the Device's screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V7.Widget;
using SkiaSharp;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }

    public static class Forms
    {
        public static void SetFlags(params string[] flags)
        {
            Device.SetFlags(flags);
        }

        public static void Init(Context activity, Bundle bundle)
        {
            Device.SetIdiom(TargetIdiom.Phone);
            Device.PlatformServices = new Platform.Android.AndroidPlatformServices();
            DependencyService.Register<ISystemResourcesProvider, Platform.Android.SystemResourcesProvider>();
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : Activity
    {
        public static int TabLayoutResource { get; set; }

        public static int ToolbarResource { get; set; }

        /// <summary>
        /// The application's MainPage goes to the Device's screen, and the application is started.
        /// </summary>
        protected void LoadApplication(Application application)
        {
            Application.SetCurrentApplication(application);
            DeviceScreen.Application = application;
            application.SendStart();
        }
    }

    public class SystemResourcesProvider : ISystemResourcesProvider
    {
        /// <summary>
        /// Returns an empty dictionary, unlike Forms on Android, which fills the Device.Styles
        /// entries.
        /// </summary>
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    internal class AndroidPlatformServices : IPlatformServices
    {
        private static readonly HttpClient Http = new HttpClient();
        private static readonly HashSet<Timer> Timers = new HashSet<Timer>();

        public bool IsInvokeRequired => false;

        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// Always Light, whatever the system theme, unlike Android, which follows the system night
        /// mode.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        /// <summary>
        /// Runs the action at once on the calling thread, unlike Forms on Android, which posts it
        /// to the UI thread.
        /// </summary>
        public void BeginInvokeOnMainThread(Action action) => action();

        public Ticker CreateTicker() => new TimerTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => this.GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
        }

        public Color GetNamedColor(string name) => Color.Default;

        /// <summary>
        /// Fixed sizes, unlike Android, which scales them with the system text settings; Default
        /// and any size not listed give 14.
        /// </summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small:
                case NamedSize.Caption: return 12;
                case NamedSize.Medium:
                case NamedSize.Subtitle: return 16;
                case NamedSize.Large: return 20;
                case NamedSize.Title: return 22;
                case NamedSize.Header: return 24;
                default: return 14;
            }
        }

        /// <summary>
        /// An image file measures its pixels; a text about half its font size a character on one line.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            if (view is Image image && image.Source is FileImageSource file && File.Exists(file.File))
            {
                using (var codec = SKCodec.Create(file.File))
                    return new SizeRequest(new Size(codec.Info.Width, codec.Info.Height));
            }
            var text = (view as Label)?.Text ?? (view as Button)?.Text;
            return text == null ? new SizeRequest() : new SizeRequest(new Size(Math.Min(widthConstraint, text.Length * 7), 20));
        }

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => Http.GetStreamAsync(uri, cancellationToken);

        public IIsolatedStorageFile GetUserStoreForApplication() => new FolderStorage();

        public void OpenUriAction(Uri uri) => DeviceScreen.Show($"Opened URI: {uri}");

        public void QuitApplication() => Environment.Exit(0);

        /// <summary>
        /// The callback runs on a thread-pool thread, not on the UI thread as on Android. Returning
        /// false removes and disposes the timer, and the set holds each live timer so it is not
        /// collected while running.
        /// </summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ =>
            {
                if (callback())
                    return;
                lock (Timers)
                    Timers.Remove(timer);
                timer.Dispose();
            });
            lock (Timers)
                Timers.Add(timer);
            timer.Change(interval, interval);
        }

        /// <summary>
        /// The application's own storage: a folder under the user's local application data.
        /// </summary>
        private class FolderStorage : IIsolatedStorageFile
        {
            private static readonly string Root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "isolated-storage");

            public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Path.Combine(Root, path)));

            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Path.Combine(Root, path)));

            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Path.Combine(Root, path)));

            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Path.Combine(Root, path))));

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => this.OpenFileAsync(path, mode, access, FileShare.Read);

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(new FileStream(Path.Combine(Root, path), mode, access, share));
        }

        private class TimerTicker : Ticker
        {
            private Timer _timer;

            protected override void EnableTimer() => this._timer = new Timer(_ => this.SendSignals(), null, 16, 16);

            protected override void DisableTimer() => this._timer?.Dispose();
        }
    }
}

namespace Xamarin.Forms.Platform.Android.AppCompat
{
    public class ButtonRenderer
    {
        protected Context Context { get; } = global::Android.App.Application.Context;

        protected virtual AppCompatButton CreateNativeControl() => new AppCompatButton(this.Context);
    }
}

namespace Xamarin.Forms.Maps.Android
{
    public class MapRenderer
    {
    }
}

namespace Xamarin
{
    public static class FormsMaps
    {
        /// <summary>
        /// Does nothing here, unlike Xamarin.Forms.Maps, whose Init prepares the maps platform.
        /// </summary>
        public static void Init(Context activity, Bundle bundle)
        {
        }
    }
}
