// Stand-in for Microsoft.AppCenter (Analytics, Crashes): prints what would be sent to App Center.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            // Unlike App Center, no AppCenter.Start is needed and no property limits apply.
            Console.WriteLine("[ANALYTICS] " + name + Format(properties));
        }

        internal static string Format(IDictionary<string, string> properties) =>
            properties == null ? "" : " {" + string.Join(", ", properties.Select(p => p.Key + "=" + p.Value)) + "}";
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            Console.WriteLine("[CRASH] " + exception + Analytics.Analytics.Format(properties));
        }
    }
}
