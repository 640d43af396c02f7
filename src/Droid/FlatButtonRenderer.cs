/*
 * Replaces the renderer for every Forms Button on Android and builds each native button inside a
 * theme wrapper, so the GreenButton style applies to all buttons in the app.
 */
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Support.Design.Widget;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Android.Widget;
using Fenriro.App.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms.Platform.Android.AppCompat;
using AButton = Android.Widget.Button;

[assembly: ExportRenderer(typeof(Xamarin.Forms.Button), typeof(Fenriro.App.Droid.FlatButtonRenderer))]

namespace Fenriro.App.Droid
{
    class FlatButtonRenderer : ButtonRenderer
    {
        protected override AppCompatButton CreateNativeControl()
        {
            return new AppCompatButton(new Android.Support.V7.View.ContextThemeWrapper(Context, Resource.Style.GreenButton));
        }
    }
}
