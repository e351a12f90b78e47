/*
 * Acts as the launcher splash screen and the entry point for shared content and web links. On
 * creation it initializes Xamarin.Essentials, App Center, the app language and the local cache
 * database path, then paints the splash layout with the primary color and a logo. On start it
 * hands the incoming intent to the app-link handler and asks MainViewModel for the launch state.
 * For the upgradable connected state it also checks notification settings, the global topic and
 * platform information. It then starts the login, main, no-access or URL verification screen in a
 * fresh task, and forwards permission results to Xamarin.Essentials.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Runtime;
using Android.Widget;
using Firebase.Iid;
using System;
using System.Diagnostics;
using System.IO;
using Path = System.IO.Path;
using Activity = Android.App.Activity;
using System.Threading.Tasks;

using AndroidX.Core.App;

using Bumptech.Glide;

using DrateTix.Core.Helpers;
using DrateTix.Core.Translations;
using DrateTix.Core.Utils;
using DrateTix.Droid2;
using DrateTix.Droid2.Helpers;
using DrateTix.Droid2.Utils;
using DrateTix.ViewModels;

using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;

namespace DrateTix.Droid2
{
    // With NoHistory and SingleInstance, the splash is not kept in the back stack once it starts
    // the next screen. The two intent filters route auto-verified http/https links on the listed
    // hosts and path prefixes into this activity, along with single or multiple shared items of
    // the listed MIME types.
    [Activity(Label = "@string/app_name", MainLauncher = true, NoHistory = true, LaunchMode = LaunchMode.SingleInstance, Theme = "@style/Theme.MyTheme.Splash", ScreenOrientation = ScreenOrientation.Portrait, Exported = true)]
    [IntentFilter(new[] { Intent.ActionView }, Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable }, DataSchemes = new[] { "https", "http" }, DataHosts = new[] { "*.knowledge-hub.example", "*.hub-access.example", "portal.customer-one.example", "flex.customer-two.example", "search.customer-three.example", "knowledge.customer-four.example", "muse.customer-five.example", "watch.customer-six.example", "library.knowledge-hub.example" }, DataPathPrefixes = new[] { "/post", "/article", "/tag", "/recherche", "/search", "/autoconnect", "/article-de-newsletter", "/post-from-newsletter", "/article-de-notification", "/post-from-newsletter", "/home", "/accueil", "/thematique", "/thematic", "/hashtag" }, AutoVerify = true)]
    [IntentFilter(new[] { Intent.ActionSend, Intent.ActionSendMultiple },
                  Categories = new[] { Intent.CategoryBrowsable, Intent.CategoryDefault },
                  DataMimeTypes = new[] {
                      "text/plain",
                      "image/*",
                      "video/*",
                      "audio/*",
                      "application/pdf",
                      "application/msword",
                      "application/vnd.openxmlformats-officedocument.wordprocessingml.document",
                      "application/vnd.ms-powerpoint",
                      "application/mspowerpoint",
                      "application/vnd.openxmlformats-officedocument.presentationml.presentation",
                      "application/vnd.ms-excel"
                })]
    public class ApplicationLaunchActivity : Activity
    {
        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The layout must be set before SetLayoutComponents runs, because that method looks up
            // views by id.
            SetContentView(Resource.Layout.activity_application_launch);

            // Initialization runs synchronously on the UI thread, including a blocking wait for
            // the language refresh when a connection is available.
            InitApplication(savedInstanceState);
            SetLayoutComponents();
        }

        protected override async void OnStart()
        {
            base.OnStart();

            AppCenterHelper.TrackEvent("Application launch view", "ApplicationLaunchActivity", "OnCreate", null);

            // The incoming link or shared content is processed and awaited before the launch state
            // is resolved, so navigation below happens only afterwards.
            await Droid2.Utils.Utility.AppLinksManage(Intent, this);

            MainViewModel.eApplicationLaunchState launchState = await MainViewModel.GetApplciationLaunchState(true);

            // URL verification is the default target: any launch state not matched by the switch
            // below keeps this intent.
            Intent intent = new Intent(this, typeof(UrlVerificationActivity));

            switch (launchState)
            {
                case MainViewModel.eApplicationLaunchState.CONNECTED_MODE_NOT_UPGRADABLE:
                    {
                        //Launch LoginActivity
                        intent = new Intent(this, typeof(LoginActivity));
                        break;
                    }

                // Only this state performs extra setup. InitConnectedModeApplication catches and
                // logs its own errors, so MainActivity is still started if that setup fails.
                case MainViewModel.eApplicationLaunchState.CONNECTED_MODE_UPGRADABLE:
                    {
                        // Init platform data nd launch MainActivity
                        await InitConnectedModeApplication();
                        intent = new Intent(this, typeof(MainActivity));

                        break;
                    }

                case MainViewModel.eApplicationLaunchState.NO_PLATFORM_ACCESS:
                    {
                        //Launch NoPlatformsAccessActivity
                        intent = new Intent(this, typeof(NoPlatformAccessActivity));
                        break;
                    }
            }

            // ClearTask with NewTask empties the current task, so back navigation cannot return to
            // the splash or to earlier screens.
            intent.SetFlags(ActivityFlags.ClearTask | ActivityFlags.NewTask);
            StartActivity(intent);
        }

        #region Init

        public void InitApplication(Android.OS.Bundle savedInstanceState)
        {
            // Xamarin.Essentials is initialized with this activity before its APIs are used and
            // before permission results are forwarded to it in OnRequestPermissionsResult.
            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            
            //App Center
            InitAppCenter();

            CheckAndSetApplicationLanguageOnStartup();

            InitCacheInfos();
        }

        public void SetLayoutComponents()
        {
            SetApplicationLaunchLogo();

            RelativeLayout primaryColorLayout = FindViewById<RelativeLayout>(Resource.Id.applicationLaunchBackground);
            primaryColorLayout.SetBackgroundColor(Colors.Primary);

            TextView txtConnecting = FindViewById<TextView>(Resource.Id.applicationLaunchConnecting);
            txtConnecting.Text = Texts.LoadingData;
            txtConnecting.Typeface = Fonts.RegularTextStyle(this.Assets);

            ProgressBar progress = FindViewById<ProgressBar>(Resource.Id.applicationLaunchProgress);
            // we white all our splash one
            progress.IndeterminateDrawable.SetColorFilter(new PorterDuffColorFilter(Colors.White, Android.Graphics.PorterDuff.Mode.SrcAtop));
        }

        /// <summary>
        /// Set the client logo (send by the server else the local logo)
        /// </summary>
        public void SetApplicationLaunchLogo()
        {
            try
            {
                ImageView appLaunchLogo = FindViewById<ImageView>(Resource.Id.applicationLaunchLogo);

                // An empty setting or the default file name means no server logo is stored, so the
                // bundled drawable is shown; otherwise the setting is treated as a local file
                // path.
                if (string.IsNullOrWhiteSpace(Settings.WhiteLogoUrl) || Settings.WhiteLogoUrl == "logo_white.png")
                {
                    appLaunchLogo.SetImageResource(Resource.Drawable.logo_white);
                }
                else
                {
                    Java.IO.File file = new Java.IO.File(Settings.WhiteLogoUrl);
                    if (file != null)
                    {
                        // Glide loads the file asynchronously and shows the bundled drawable if
                        // loading fails.
                        Glide.With(appLaunchLogo.Context)
                                    .Load(file)
                                    .Error(Resource.Drawable.logo_white)
                                    .CenterInside()
                                    .FitCenter()
                                    .Into(appLaunchLogo);
                    }
                    else
                    {
                        appLaunchLogo.SetImageResource(Resource.Drawable.logo_white);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is reported, and the bundled logo is set as a last resort.
                AppCenterHelper.TrackError("ApplicationLaunchActivity", "SetApplicationLaunchLogo", ex);

                ImageView appLaunchLogo = FindViewById<ImageView>(Resource.Id.applicationLaunchLogo);
                appLaunchLogo.SetImageResource(Resource.Drawable.logo_white);
            }
        }

        /// <summary>
        /// Check and set application language on startup
        /// </summary>
        public void CheckAndSetApplicationLanguageOnStartup()
        {
            // Language availability is refreshed and applied only with a connection; offline,
            // neither call runs.
            if (ConnectivityTest.CheckConnection())
            {
                // Task.Run moves the async refresh to the thread pool, and Wait blocks the caller
                // until it finishes, so SetAppSettingsLanguage runs after the refresh completes.
                Task.Run(async () => await Droid2.Utils.Utility.ChangeSettingsLanguageAvailabilityAsync()).Wait();

                Droid2.Utils.Utility.SetAppSettingsLanguage();
            }
        }

        /// <summary>
        /// Inits the connected mode application.
        /// </summary>
        /// <returns>The connected mode application.</returns>
        public async Task InitConnectedModeApplication()
        {
            try
            {
                // Starter settings skip the notification check entirely.
                if (!Settings.IsStarter)
                    CheckNotifications();

                // The global topic is checked before platform information is fetched, and both are
                // awaited in sequence.
                MainViewModel mainViewModel = new MainViewModel();

                //check if global topic is set if needed for MyNotifications
                await mainViewModel.CheckAndSetGlobalTopicAsync();

                //get platform informations 
                await Droid2.Utils.Utility.InitPlatformInfos();
            }
            catch (Exception ex)
            {
                AppCenterHelper.TrackError("ApplicationLaunchActivity", "InitConnectedModeApplication", ex);
            }
        }

        /// <summary>
        /// Will be called if user did not allow anymore our push notifications service, or on application start check mandantory token + notification allowed
        /// to set back all correct information
        /// </summary>
        public void CheckNotifications()
        {
            try
            {
                // If the system reports notifications disabled for the app while the setting still
                // says activated, the setting is switched off and the Firebase instance is
                // deleted, so the stored setting matches the system state.
                var notifManager = NotificationManagerCompat.From(this);
                var isNotificationActive = notifManager.AreNotificationsEnabled();

                if (!isNotificationActive)
                {
                    if (Settings.NotificationsActivated)
                    {
                        Settings.NotificationsActivated = false;
                        //clear token

                        FirebaseIIDService notificationManager = new FirebaseIIDService();
                        notificationManager.DeleteFireBaseInstance();
                    }
                }

                //we ensure that token was sent corretly if not needed
                FirebaseIIDService iidService = new FirebaseIIDService();

                // A missing or unsent token is refreshed only when notifications are activated and
                // Play Services is available. The availability result is stored in Settings.
                if (!Settings.NotificationsTokenSent || Settings.Token == null)
                {
                    if (Settings.NotificationsActivated)
                    {
                        Settings.NotificationsAndroidSupport = FirebaseIIDService.IsPlayServicesAvailable(this);

                        if (Settings.NotificationsAndroidSupport)
                        {
                            //if allowed then refresh token
                            iidService.OnTokenRefresh();
                        }
                    }
                }

                // A stored token that differs from the current Firebase instance token triggers a
                // refresh even when the token was sent. This can run right after the refresh
                // above.
                if (Settings.NotificationsActivated && Settings.Token != FirebaseInstanceId.Instance.Token)
                {
                    //maybe a token expiration then we need to refeshing the actual token
                    iidService.OnTokenRefresh();
                }
            }
            catch (Exception ex)
            {
                AppCenterHelper.TrackError("ApplicationLaunchActivity", "CheckNotifications", ex);
            }
        }

        /// <summary>
        /// Inits the application center client for errors and analytics
        /// </summary>
        public void InitAppCenter()
        {
            // Starts App Center with the Analytics and Crashes services, so events and errors
            // tracked later in startup have a started client.
            AppCenter.Start("<APP_CENTER_APP_SECRET>", typeof(Analytics), typeof(Crashes));
        }

        public void InitCacheInfos()
        {
            // The SQLite database file sits in the MyDocuments special folder. Only the path is
            // stored in Settings here; no file is opened or created.
            string filePath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), "DrateTixSQLite.db3");
            Settings.LocalPathCacheDb = filePath;
        }

        #endregion

        #region Alert

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            // Permission results are forwarded to Xamarin.Essentials first, so its pending
            // permission requests can complete, and then passed to the base class.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        #endregion
    }
}
