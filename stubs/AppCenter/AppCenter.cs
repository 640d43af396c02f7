// Stand-in for Microsoft.AppCenter with Analytics, Crashes and Distribute: Start records which
// services run, and Analytics writes each tracked event to standard error once it has started.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        private static readonly HashSet<Type> StartedServices = new HashSet<Type>();

        public static void Start(string appSecret, params Type[] services)
        {
            lock (StartedServices)
                StartedServices.UnionWith(services);
        }

        internal static bool IsStarted(Type service)
        {
            lock (StartedServices)
                return StartedServices.Contains(service);
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            if (!AppCenter.IsStarted(typeof(Analytics)))
                return;
            var text = string.Join(", ", (properties ?? new Dictionary<string, string>()).Select(p => $"{p.Key}={p.Value}"));
            Console.Error.WriteLine($"Analytics: {name} {{{text}}}");
        }
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
    }
}

namespace Microsoft.AppCenter.Distribute
{
    public static class Distribute
    {
    }
}
