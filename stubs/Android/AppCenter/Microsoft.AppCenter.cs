// Stands in for the App Center SDK (Microsoft.AppCenter, .Analytics, .Crashes): the start, events and errors are
// written as lines to appcenter.log in HostState.DataDir; nothing leaves the machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Host;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        /// <summary>
        /// appSecret is ignored and no services start. The App Center SDK uses the secret to start
        /// the given services.
        /// </summary>
        public static void Start(string appSecret, params Type[] services)
        {
            AppCenterLog.Write("start", string.Join(", ", services.Select(s => s.Name)), null);
        }
    }

    internal static class AppCenterLog
    {
        private static readonly object _Lock = new object();

        internal static void Write(string kind, string text, IDictionary<string, string> properties)
        {
            string line = DateTime.Now.ToString("s") + " " + kind + " " + text;
            if (properties != null)
                line += " {" + string.Join(", ", properties.Select(p => p.Key + "=" + p.Value)) + "}";
            lock (_Lock)
            {
                Directory.CreateDirectory(HostState.DataDir);
                File.AppendAllText(Path.Combine(HostState.DataDir, "appcenter.log"), line.Replace('\n', ' ').Replace('\r', ' ') + Environment.NewLine);
            }
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            AppCenterLog.Write("event", name, properties);
        }
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public class Crashes
    {
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            AppCenterLog.Write("error", exception.GetType().Name + ": " + exception.Message, properties);
        }
    }
}
