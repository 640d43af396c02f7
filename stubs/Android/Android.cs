// Stand-in for Mono.Android: the members of Android's API that the app calls. The screen is the
// Device program's (stubs/Device): what Android would draw beside the page (toasts, the
// clipboard) is handed to it through DeviceScreen, and the log goes to standard error as logcat.
using System;
using System.Collections.Concurrent;
using System.IO;
using SkiaSharp;

namespace Android.App
{
    using Android.Content;
    using Android.Content.PM;
    using Android.OS;

    /// <summary>
    /// The Device's side: the application that the activity loaded, and the lines that show under
    /// the screen.
    /// </summary>
    public static class DeviceScreen
    {
        public static Xamarin.Forms.Application Application { get; internal set; }

        public static ConcurrentQueue<string> Notices { get; } = new ConcurrentQueue<string>();

        public static void Show(string notice) => Notices.Enqueue(notice);
    }

    public class Activity : Context
    {
        public Intent Intent { get; set; }

        /// <summary>
        /// What Android does to start the activity: it is created with its bundle.
        /// </summary>
        public void PerformCreate(Bundle bundle) => this.OnCreate(bundle);

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        /// <summary>
        /// Only the clipboard name yields a service, and each call returns a new ClipboardManager,
        /// so text set on one is not seen through the next. Any other name gives null, unlike
        /// Android, which returns many system services.
        /// </summary>
        public object GetSystemService(string name) => name == ClipboardService ? new ClipboardManager() : null;

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }
    }

    public static class Application
    {
        /// <summary>
        /// A fresh bare Context, not the running application's.
        /// </summary>
        public static Context Context { get; } = new Context();
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public bool MainLauncher { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            this.Actions = actions;
        }

        public string[] Actions { get; }
        public string[] Categories { get; set; }
        public string DataScheme { get; set; }
        public string DataHost { get; set; }
        public string DataPathPrefix { get; set; }
        public bool AutoVerify { get; set; }
    }
}

namespace Android.Content
{
    public class Context
    {
        public const string ClipboardService = "clipboard";
    }

    public class Intent
    {
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionView = "android.intent.action.VIEW";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";
        public const string CategoryDefault = "android.intent.category.DEFAULT";

        /// <summary>
        /// The action is ignored, unlike Android's Intent, which keeps it as its Action.
        /// </summary>
        public Intent(string action, string dataString = null)
        {
            this.DataString = dataString;
        }

        public string DataString { get; }
    }

    public class ClipboardManager
    {
        private string _text;

        public string Text
        {
            get => this._text;
            set
            {
                this._text = value;
                Android.App.DeviceScreen.Show($"Clipboard: {value}");
            }
        }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 128,
        ScreenSize = 1024
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }
}

namespace Android.Content.Res
{
    public class Resources
    {
    }
}

namespace Android.OS
{
    public class Bundle
    {
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }
}

namespace Android.Views
{
    public class View
    {
    }
}

namespace Android.Widget
{
    using Android.Content;

    public class Button
    {
    }

    public enum ToastLength
    {
        Short,
        Long
    }

    public class Toast
    {
        private string _text;

        /// <summary>
        /// Context and duration are ignored, and the text only joins the Device's notices when Show
        /// is called, unlike Android, which shows it on screen for a short or long time.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast { _text = text };

        public void Show() => Android.App.DeviceScreen.Show($"Toast: {this._text}");
    }
}

namespace Android.Util
{
    public enum LogPriority
    {
        Verbose = 2,
        Debug = 3,
        Info = 4,
        Warn = 5,
        Error = 6,
        Assert = 7
    }

    public static class Log
    {
        public static int WriteLine(LogPriority priority, string tag, string msg)
        {
            var line = $"{"??VDIWEA"[(int)priority]}/{tag}: {msg}";
            Console.Error.WriteLine(line);
            return line.Length;
        }
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        private readonly int _argb;

        public Color(int argb)
        {
            this._argb = argb;
        }

        public static Color Transparent => new Color(0);

        public static Color Black => new Color(unchecked((int)0xFF000000));

        public static Color White => new Color(unchecked((int)0xFFFFFFFF));

        public int ToArgb() => this._argb;
    }

    /// <summary>
    /// Pixels in ARGB held in a SkiaSharp bitmap.
    /// </summary>
    public class Bitmap
    {
        private readonly SKBitmap _pixels;

        private Bitmap(int width, int height)
        {
            this._pixels = new SKBitmap(new SKImageInfo(width, height, SKColorType.Bgra8888, SKAlphaType.Unpremul));
        }

        public enum Config
        {
            Argb8888
        }

        public enum CompressFormat
        {
            Png
        }

        public static Bitmap CreateBitmap(int width, int height, Config config) => new Bitmap(width, height);

        public void SetPixels(int[] pixels, int offset, int stride, int x, int y, int width, int height)
        {
            for (var row = 0; row < height; row++)
                for (var column = 0; column < width; column++)
                    this._pixels.SetPixel(x + column, y + row, (SKColor)(uint)pixels[offset + row * stride + column]);
        }

        /// <summary>
        /// Always writes PNG and always returns true, unlike Android, which returns false when it
        /// cannot compress.
        /// </summary>
        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            using (var image = SKImage.FromBitmap(this._pixels))
            using (var data = image.Encode(SKEncodedImageFormat.Png, quality))
                data.SaveTo(stream);
            return true;
        }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable
    {
    }
}

namespace Android.Support.Design.Widget
{
    public class TabLayout
    {
    }
}

namespace Android.Support.V4.Widget
{
    public class DrawerLayout
    {
    }
}

namespace Android.Support.V7.View
{
    using Android.Content;

    public class ContextThemeWrapper : Context
    {
        /// <summary>
        /// The context and theme are ignored, unlike Android, which wraps the context with the
        /// theme.
        /// </summary>
        public ContextThemeWrapper(Context context, int theme)
        {
        }
    }
}

namespace Android.Support.V7.Widget
{
    using Android.Content;

    public class AppCompatButton
    {
        public AppCompatButton(Context context)
        {
        }
    }
}

namespace Android.Gms.Maps
{
    public class GoogleMap
    {
    }
}

namespace Android.Gms.Maps.Model
{
    public class Marker
    {
    }
}
