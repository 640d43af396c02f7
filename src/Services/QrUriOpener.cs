using System;
using Xamarin.Forms;

namespace Fenriro.App.Services
{
    public static class QrUriOpener
    {
        /// <summary>
        /// Opens the URI (a top-up action from a scanned code) with the platform.
        /// </summary>
        public static void OpenUri(string uri)
        {
            Device.OpenUri(new Uri(uri));
        }
    }
}
