// Stand-in of the phone's side of the host: the state that the device runner (stubs/Device) sets and reads.
// Not part of any Android API; the app's code never names it.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;

namespace Android.Host
{
    public static class HostState
    {
        /// <summary>The app's data folder (Preferences, SQLite cache, files), given with --data.</summary>
        public static string DataDir { get; set; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "dratetix-data");

        /// <summary>The app's assembly (DrateTix.Droid2), whose generated Resource class names the resources.</summary>
        public static Assembly AppAssembly { get; set; }

        /// <summary>Where the app's Resources/ and Assets/ folders are (the build output).</summary>
        public static string ResourceDir { get; set; } = AppContext.BaseDirectory;

        /// <summary>The device's network state (the device's `offline` command). Offline, every HTTP request of the
        /// app's process fails to connect, as on a phone in airplane mode.</summary>
        public static bool Online { get; set; } = true;

        static HostState()
        {
            HttpClient.DefaultProxy = WebRequest.DefaultWebProxy = new Radio();
        }

        // The phone's radio: online a request goes straight to its address; offline it goes to a loopback port that
        // is bound and never listened on, so its connection is refused.
        class Radio : IWebProxy
        {
            readonly Socket _Off = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            readonly Uri _OffAddress;

            public Radio()
            {
                _Off.Bind(new IPEndPoint(IPAddress.Loopback, 0));
                _OffAddress = new Uri("http://" + _Off.LocalEndPoint);
            }

            public ICredentials Credentials { get; set; }
            public Uri GetProxy(Uri destination) => _OffAddress;
            public bool IsBypassed(Uri host) => Online;
        }

        /// <summary>Whether the system settings allow the app's notifications.</summary>
        public static bool NotificationsAllowed { get; set; } = true;

        private static readonly List<string> _Shown = new List<string>();

        /// <summary>Something the phone shows outside the app's views: a toast, a share sheet, the browser,
        /// a vibration, a notification, a launcher badge. The device prints these on its next look.</summary>
        public static void Show(string kind, string text)
        {
            lock (_Shown) _Shown.Add(kind + ": " + text);
        }

        /// <summary>What was shown since the last call.</summary>
        public static List<string> TakeShown()
        {
            lock (_Shown)
            {
                var shown = new List<string>(_Shown);
                _Shown.Clear();
                return shown;
            }
        }
    }
}
