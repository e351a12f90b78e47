// Stands in for Firebase.Iid (a token per install, kept in HostState.DataDir), Android.Gms.Common (Play
// services: available) and ME.Leolin.Shortcutbadger (the launcher's badge, shown to the device).
using System;
using System.IO;
using Android.App;
using Android.Content;
using Android.Host;

namespace Firebase.Iid
{
    public class FirebaseInstanceId : Java.Lang.Object
    {
        public static FirebaseInstanceId Instance { get; } = new FirebaseInstanceId();

        static string TokenFile => Path.Combine(HostState.DataDir, "firebase-token");

        public string Token
        {
            get
            {
                lock (this)
                {
                    if (!File.Exists(TokenFile))
                        File.WriteAllText(TokenFile, Guid.NewGuid().ToString("N"));
                    return File.ReadAllText(TokenFile);
                }
            }
        }

        public void DeleteInstanceId()
        {
            lock (this) File.Delete(TokenFile);
        }
    }

    public class FirebaseInstanceIdService : Service
    {
        public virtual void OnTokenRefresh() { }
    }
}

namespace Android.Gms.Common
{
    public static class ConnectionResult
    {
        public const int Success = 0;
    }

    public class GoogleApiAvailability : Java.Lang.Object
    {
        public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();

        /// <summary>
        /// Always Success in this stub, where the Play services library reports missing, updating
        /// or out-of-date services on the device.
        /// </summary>
        public int IsGooglePlayServicesAvailable(Context context) => ConnectionResult.Success;
        public bool IsUserResolvableError(int errorCode) => errorCode == 1 || errorCode == 2 || errorCode == 3;
        public string GetErrorString(int errorCode) => "error " + errorCode;
    }
}

namespace ME.Leolin.Shortcutbadger
{
    public static class ShortcutBadger
    {
        /// <summary>
        /// Always true here; ShortcutBadger returns false when the launcher supports no badge.
        /// </summary>
        public static bool ApplyCount(Context context, int badgeCount)
        {
            HostState.Show("badge", badgeCount.ToString());
            return true;
        }

        public static bool RemoveCount(Context context) => ApplyCount(context, 0);
    }
}
