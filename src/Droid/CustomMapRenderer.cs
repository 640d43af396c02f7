/*
 * Registers a renderer for the shared CustomMap control on Android, but it adds nothing of its
 * own, so the map draws as the stock Forms map renderer does.
 */
using Xamarin.Forms;
using Xamarin.Forms.Maps.Android;
using Android.Gms.Maps;
using Fenriro.App.Models;
using Android.Gms.Maps.Model;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms.Maps;
using Newtonsoft.Json;

[assembly: ExportRenderer(typeof(Fenriro.App.Controls.CustomMap), typeof(Fenriro.App.Droid.CustomMapRenderer))]

namespace Fenriro.App.Droid
{
    class CustomMapRenderer : MapRenderer
    {
        public CustomMapRenderer() : base()
        {

        }
    }
}
