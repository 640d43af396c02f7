/*
 * Sends Xamvvm log calls to the Android system log at debug, info or error priority, and tags each
 * entry with LAG- plus the sender's type name.
 */
using Android.Util;

using System;
using Xamvvm;

namespace Fenriro.App.Droid
{
    class AndroidLogger : IBaseLogger
    {
        public void LogDebug(object sender, string message)
        {
            Log(sender, message, LogPriority.Debug);
        }

        public void LogInfo(object sender, string message)
        {
            Log(sender, message, LogPriority.Info);
        }

        public void LogError(object sender, Exception ex = null, string message = null)
        {
            // A null message or exception formats as empty text within the "message [exception]"
            // shape.
            message = string.Format("{0} [{1}]", message, ex);
            Log(sender, message, LogPriority.Error);
        }

        void Log(object sender, string message, LogPriority priority)
        {
            Android.Util.Log.WriteLine(priority, "LAG-" + sender.GetType().Name, message);
        }
    }
}
