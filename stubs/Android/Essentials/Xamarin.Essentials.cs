// Stands in for Xamarin.Essentials: Preferences (a JSON file in HostState.DataDir), Connectivity (HostState.Online),
// Share, VersionTracking, Vibration and Platform (Init and permission results).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;
using Android.Host;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        private static readonly object _Lock = new object();

        private static string FilePath => Path.Combine(HostState.DataDir, "preferences.json");

        private static Dictionary<string, string> Load()
        {
            return File.Exists(FilePath)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                : new Dictionary<string, string>();
        }

        private static string Read(string key)
        {
            lock (_Lock) return Load().TryGetValue(key, out var value) ? value : null;
        }

        private static void Write(string key, string value)
        {
            lock (_Lock)
            {
                var values = Load();
                if (value == null) values.Remove(key);
                else values[key] = value;
                Directory.CreateDirectory(HostState.DataDir);
                File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
            }
        }

        public static bool ContainsKey(string key) => Read(key) != null;

        public static void Remove(string key) => Write(key, null);

        public static string Get(string key, string defaultValue) => Read(key) ?? defaultValue;

        public static bool Get(string key, bool defaultValue) => Read(key) is string s ? bool.Parse(s) : defaultValue;

        public static int Get(string key, int defaultValue) => Read(key) is string s ? int.Parse(s, CultureInfo.InvariantCulture) : defaultValue;

        public static DateTime Get(string key, DateTime defaultValue) => Read(key) is string s ? DateTime.FromBinary(long.Parse(s, CultureInfo.InvariantCulture)) : defaultValue;

        // As on Android, setting a null string removes the key.
        public static void Set(string key, string value) => Write(key, value);

        public static void Set(string key, bool value) => Write(key, value.ToString());

        public static void Set(string key, int value) => Write(key, value.ToString(CultureInfo.InvariantCulture));

        public static void Set(string key, DateTime value) => Write(key, value.ToBinary().ToString(CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// The library's enum also has Unknown, Local and ConstrainedInternet; here Connectivity
    /// answers only Internet or None, from HostState.Online.
    /// </summary>
    public enum NetworkAccess
    {
        None,
        Internet
    }

    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess => HostState.Online ? NetworkAccess.Internet : NetworkAccess.None;
    }

    public class ShareTextRequest
    {
        public string Title { get; set; }
        public string Text { get; set; }
        public string Uri { get; set; }
        public string Subject { get; set; }
    }

    public static class Share
    {
        public static Task RequestAsync(ShareTextRequest request)
        {
            // Records the share sheet instead of opening it, and Subject is left out.
            HostState.Show("share", string.Join(" | ", new[] { request.Title, request.Text, request.Uri }));
            return Task.CompletedTask;
        }
    }

    public static class VersionTracking
    {
        public static string CurrentVersion => HostState.AppAssembly?.GetName().Version?.ToString();
    }

    public static class Vibration
    {
        public static void Vibrate(TimeSpan duration) => HostState.Show("vibration", Math.Round(duration.TotalMilliseconds) + " ms");
    }

    public static class Platform
    {
        // The host's activities need no registration and nothing here asks for permissions.
        public static void Init(Android.App.Activity activity, Android.OS.Bundle bundle)
        {
        }

        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
        }
    }
}
