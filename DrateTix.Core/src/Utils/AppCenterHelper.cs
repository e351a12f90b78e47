/*
 * Sends analytics events and handled errors to App Center, tagging each one with the calling view
 * and method plus platform settings. TrackEvent and TrackError both create or extend a property
 * dictionary, pass it through AddDefaultTrackProperties, then make the App Center call.
 */
namespace DrateTix.Core.Utils
{
    // AppCenter Management
    #region Using

    using System;
    using System.Collections.Generic;

    using Microsoft.AppCenter.Analytics;
    using Microsoft.AppCenter.Crashes;

    using DrateTix.Core.Helpers;
    #endregion

    public static class AppCenterHelper
    {
        public static void TrackEvent(string label, string view, string method, IDictionary<string, string> properties = null)
        {
            if (properties == null)
            {
                properties = new Dictionary<string, string>();
            }

            // Add throws if the caller's dictionary already holds any of these keys or the default
            // ones; a dictionary supplied by the caller is modified in place rather than copied.
            properties.Add("View", view);
            properties.Add("Method", method);

            AddDefaultTrackProperties(properties);

            Analytics.TrackEvent(label, properties);
        }


        public static void TrackError(string view, string method, Exception ex, IDictionary<string, string> properties = null)
        {
            if (properties == null)
            {
                properties = new Dictionary<string, string>();
            }

            properties.Add("View", view);
            properties.Add("Method", method);

            AddDefaultTrackProperties(properties);

            Crashes.TrackError(ex, properties);
        }

        private static void AddDefaultTrackProperties(IDictionary<string, string> properties)
        {
            // A null platform URL is recorded as the text "Not set"; the version number is added
            // as it stands.
            properties.Add("PlatformUrl", Settings.KBPlatformUrl ?? "Not set");
            properties.Add("PlatformVersionNumber", Settings.KBPlatformVersionNumber);
        }
    }
}
