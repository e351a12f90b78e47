/*
 * Keeps the device's Firebase notification token in step with the server for the signed-in user.
 * OnTokenRefresh reads the new token and, when notifications are on, passes it to
 * SendRegistrationToServerAsync. That method stores the token in Settings and sends it only if it
 * changed or was never sent successfully. IsPlayServicesAvailable lets an activity check for
 * Google Play Services first and shows a toast when they are unusable. DeleteFireBaseInstance
 * turns notifications off: it unregisters the token, clears the stored token and flags, and
 * deletes the instance ID.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Gms.Common;
using Android.OS;
using Android.Util;
using Firebase.Iid;
using DrateTix.Core.Helpers;
using DrateTix.Core.Translations;
using DrateTix.Core.Utils;
using DrateTix.DataAccess;
using Android.Widget;

namespace DrateTix.Droid2.Helpers
{
    /// <summary>
    /// Exported with the INSTANCE_ID_EVENT filter so that Firebase can start this service when the
    /// token changes.
    /// </summary>
    [Service(Exported = true), IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
    public class FirebaseIIDService : FirebaseInstanceIdService
    {
        const string _TAG = "MyFirebaseIIDService";

        /// <summary>
        /// Check for Latest Google Play Services
        /// Check if google play service is available on device
        /// </summary>
        public static bool IsPlayServicesAvailable(Activity activity)
        {
            // Success means Play Services are usable; any other code is reported to the user and
            // tracked.
            int resultCode = GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(activity);

            if (resultCode != ConnectionResult.Success)
            {
                // In both branches the user gets a toast and false is returned. A resolvable error
                // also adds the library's error text to the toast.
                if (GoogleApiAvailability.Instance.IsUserResolvableError(resultCode))
                {
                    Toast.MakeText(activity, Texts.NoNotificationSupportByTheDevice + " / " + GoogleApiAvailability.Instance.GetErrorString(resultCode), ToastLength.Short).Show();
                    AppCenterHelper.TrackEvent("FirebaseIIDService", "IsPlayServicesAvailable", " GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable : resultCode is " + resultCode + " / IF", null);
                }
                else
                {
                    Toast.MakeText(activity, Texts.NoNotificationSupportByTheDevice, ToastLength.Short).Show();
                    AppCenterHelper.TrackEvent("FirebaseIIDService", "IsPlayServicesAvailable", " GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable : resultCode is " + resultCode + " " + Texts.NoNotificationSupportByTheDevice + "/ ELSE", null);
                }
                return false;
            }
            else
            {
                AppCenterHelper.TrackEvent("FirebaseIIDService", "IsPlayServicesAvailable", "GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable : resultCode is " + resultCode + " / Success", null);
                return true;
            }
        }

        public override void OnTokenRefresh()
        {
            var newFireBaseToken = FirebaseInstanceId.Instance.Token;

            // An empty token, or notifications turned off, means nothing is stored or sent.
            if (!string.IsNullOrWhiteSpace(newFireBaseToken) && Settings.NotificationsActivated)
            {
                SendRegistrationToServerAsync(newFireBaseToken);
            }
        }

        // async void, so OnTokenRefresh does not wait for the server. The NotificationsTokenSent
        // flag decides whether a server call happens at all.
        async void SendRegistrationToServerAsync(string token)
        {
            //test if notification token has changed
            if (token != Settings.Token)
            {
                // A new token must be sent again even if an earlier one was sent.
                Settings.NotificationsTokenSent = false;
            }

            // Stored before the send. A later call with the same token therefore does not reset
            // the flag, and it retries only if this send failed.
            Settings.Token = token;

            if (!Settings.NotificationsTokenSent)
            {
                // Without a user the token stays stored but unsent, and a later call with a user
                // set sends it.
                if (Settings.UserId.HasValue)
                {
                    try
                    {
                        AppCenterHelper.TrackEvent("FirebaseIIDService", "SendRegistrationToServerAsync", "Try to Create New Token and sent to server KB", null);
                        // ConfigureAwait(false) lets the flag update and tracking after the call
                        // run off the calling thread.
                        await Api.GetClient<ApiClientUser>().RefreshMobileToken(Settings.UserId.Value, token, true).ConfigureAwait(false);
                        Settings.NotificationsTokenSent = true;
                        AppCenterHelper.TrackEvent("FirebaseIIDService", "SendRegistrationToServerAsync", "New Token Created and sent to server KB", null);
                    }
                    catch (Exception exc)
                    {
                        // Left false so that a later call retries the send.
                        Settings.NotificationsTokenSent = false;
                        AppCenterHelper.TrackError("FirebaseIIDService", "SendRegistrationToServerAsync", exc, new System.Collections.Generic.Dictionary<string, string> { { "description", "Exception on refresh token to server: " } });
                        Log.Debug(_TAG, "Exception on refresh token to server: " + exc);
                    }
                }
            }
        }

        // Does nothing when no token is stored. Otherwise it unregisters the token on the server
        // (when a user is set) and clears the token and both notification flags, so OnTokenRefresh
        // stops sending. It then deletes the instance ID.
        public void DeleteFireBaseInstance()
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(Settings.Token))
                {
                    AppCenterHelper.TrackEvent("FirebaseIIDService", "DeleteFireBaseInstance", "Try to delete FireBase notification token", null);
                    // The server call is started but not awaited, and the local state is cleared
                    // right after it starts.
                    if (Settings.UserId.HasValue)
                        Api.GetClient<ApiClientUser>().DeleteMobileToken(Settings.UserId.Value, Settings.Token).ConfigureAwait(false);
                    Settings.Token = null;
                    Settings.NotificationsTokenSent = false;
                    // With NotificationsActivated false, OnTokenRefresh sends no token until
                    // notifications are turned on again.
                    Settings.NotificationsActivated = false;

                    // DeleteInstanceId runs on a thread-pool thread rather than the caller's
                    // thread.
                    Task.Run(() => {
                        var instanceID = Firebase.Iid.FirebaseInstanceId.Instance;
                        instanceID.DeleteInstanceId();
                    });
                    AppCenterHelper.TrackEvent("FirebaseIIDService", "SendRegistrationToServerAsync", "Deleted FireBase Instance Id => No Notif", null);
                }
            }
            catch (Exception exc)
            {
                AppCenterHelper.TrackError("FirebaseIIDService", "DeleteFireBaseInstance", exc, null);
            }
        }
    }
}
