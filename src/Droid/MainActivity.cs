/*
 * Starts the Android app. The launcher activity sets up crash and analytics reporting, the Forms
 * runtime and its plugins, then loads the shared App and passes any link that opened it to the
 * navigation service. It also keeps the clipboard service in a static property and forwards
 * permission results to the barcode scanner's handler.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Xamarin.Forms.Platform.Android;

namespace Fenriro.App.Droid
{
    /// <summary>
    /// The activity runs in portrait only and handles the listed size and orientation changes
    /// without being recreated. The filters claim https links under /app on two hosts, with
    /// automatic verification.
    /// </summary>
    [Activity(Label = "@string/appName", Icon = "@drawable/icon", Theme = "@style/MainTheme", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation, ScreenOrientation = ScreenOrientation.Portrait, MainLauncher = true)]
    [IntentFilter(
        new[] { Android.Content.Intent.ActionView },
        Categories = new[] { Android.Content.Intent.CategoryBrowsable, Android.Content.Intent.CategoryDefault },
        DataScheme = "https",
        DataHost = "freight-portal.example",
        DataPathPrefix = "/app",
        AutoVerify = true)]
    [IntentFilter(
        new[] { Android.Content.Intent.ActionView },
        Categories = new[] { Android.Content.Intent.CategoryBrowsable, Android.Content.Intent.CategoryDefault },
        DataScheme = "https",
        DataHost = "studio-site.example",
        DataPathPrefix = "/app",
        AutoVerify = true)]
    public class MainActivity : FormsAppCompatActivity
    {
        // Static so that shared code can reach the clipboard; it stays null until OnCreate runs.
        public static ClipboardManager AndroidClipboardManager { get; private set; }

        protected override void OnCreate(Bundle bundle)
        {
            // Set before base.OnCreate so the Forms setup below can read them.
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;

            Microsoft.AppCenter.AppCenter.Start("<APPCENTER_APP_SECRET>", typeof(Microsoft.AppCenter.Analytics.Analytics), typeof(Microsoft.AppCenter.Crashes.Crashes), typeof(Microsoft.AppCenter.Distribute.Distribute));

            base.OnCreate(bundle);

            // Flags must be set before Forms.Init to take effect.
            Xamarin.Forms.Forms.SetFlags("FastRenderers_Experimental");
            Xamarin.Forms.Forms.Init(this, bundle);
            Xamarin.FormsMaps.Init(this, bundle);
            FFImageLoading.Forms.Platform.CachedImageRenderer.Init(true);
            LoadApplication(new App());

            AndroidClipboardManager = (ClipboardManager)GetSystemService(Android.Content.Context.ClipboardService);

            ZXing.Net.Mobile.Forms.Android.Platform.Init();
            CarouselView.FormsPlugin.Android.CarouselViewRenderer.Init();

            #region AppLinks

            // Runs after LoadApplication, so the shared app already exists when the launch link is
            // opened.
            if (!string.IsNullOrWhiteSpace(Intent.DataString))
            {
                Services.ServiceFactory.GlobalNavigationHandler.OpenQrUrl(Intent.DataString);
            }
            #endregion
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            ZXing.Net.Mobile.Android.PermissionsHandler.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
    }
}
