/*
 * Shows a screen for when the platform cannot be used, and offers two ways out. A refresh, started
 * by a swipe or the button, calls CheckPlatformAccessibility and, if it succeeds, restarts
 * ApplicationLaunchActivity and closes this screen. A reset, started from the button or the URL
 * text after a confirmation, clears the local database, the user, the platform URL and the theme,
 * then opens UrlVerificationActivity. The texts and buttons are filled from Texts and Settings
 * each time the screen starts.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using DrateTix.Core.Helpers;
using DrateTix.Core.Translations;
using DrateTix.Core.Utils;
using DrateTix.DataAccess;
using DrateTix.Droid2.Components;
using DrateTix.Droid2.Helpers;
using System;

namespace DrateTix.Droid2
{
    /// <summary>
    /// NoHistory keeps this screen off the back stack once the user leaves it, so it is not
    /// returned to after a reset or a relaunch.
    /// </summary>
    [Activity(Label = "@string/app_name", LaunchMode = LaunchMode.SingleInstance, ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/Theme.MyTheme.Splash", NoHistory = true, Exported = false)]
    public class NoPlatformAccessActivity : Activity
    {
        #region PROPERTIES
        private SwipeRefreshLayout _SwipeRefreshLayout;
        #endregion

        public NoPlatformAccessActivity() { }
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_no_platform_access);

            // Each display of the screen is recorded as an analytics event.
            AppCenterHelper.TrackEvent("No Platform Access View", "NoPlatformAccessActivity", "OnCreate");
        }

        /// <summary>
        /// The views are wired in OnStart, which runs each time the screen becomes visible; each
        /// handler is removed before it is added, so it stays attached once.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();
            InitActivitySubviews();
        }

        public void InitActivitySubviews()
        {
            InitSwipeRefreshLayout();
            IntiTexts();
            InitButtons();
        }

        #region SWIPE REFRESH LAYOUT AREA
        public void InitSwipeRefreshLayout()
        {
            _SwipeRefreshLayout = FindViewById<SwipeRefreshLayout>(Resource.Id.refresher);
            _SwipeRefreshLayout.Refresh -= Refresh_RefreshAsync;
            _SwipeRefreshLayout.Refresh += Refresh_RefreshAsync;
        }

        async void Refresh_RefreshAsync(object sender, EventArgs e)
        {
            try
            {
                // The spinner is set here as well, because the button path calls this handler
                // without a swipe.
                _SwipeRefreshLayout.Refreshing = true;
                if (await Utils.Utility.CheckPlatformAccessibility())
                {
                    var intent = new Intent(this, typeof(ApplicationLaunchActivity));
                    StartActivity(intent);
                    // The screen finishes after starting the launch activity, so back does not
                    // return to it.
                    Finish();
                    return;
                }
            }
            catch (Exception ex)
            {
                AppCenterHelper.TrackError("NoPlatformAccessActivity", "Refresh_RefreshAsync", ex);
            }
            finally
            {
                // The finally block runs even after the early return, so the spinner is always
                // cleared.
                _SwipeRefreshLayout.Refreshing = false;
            }
        }
        #endregion

        public void IntiTexts()
        {
            TextView txtNoAccess = FindViewById<TextView>(Resource.Id.txtPlatformNoAccess);
            // The platform URL is inserted into the message as a format argument, and it is also
            // shown on its own in the next view.
            CustomTextView.InitCustomTextView(txtNoAccess, Assets, string.Format(Texts.NoPlatformAccessMessage, Settings.KBPlatformUrl), true, 15, Utils.Colors.WhiteColorCode, Utils.Fonts.MontserratMediumFont);

            TextView txtNoAccessUrl = FindViewById<TextView>(Resource.Id.txtPlatformNoAccessUrl);
            CustomTextView.InitCustomTextView(txtNoAccessUrl, Assets, Settings.KBPlatformUrl, true, 15, Utils.Colors.WhiteColorCode, Utils.Fonts.MontserratMediumFont);
            txtNoAccessUrl.Click -= UrlTxt_Click;
            // Tapping the URL opens the same reset confirmation as the reset button.
            txtNoAccessUrl.Click += UrlTxt_Click;
        }

        public void InitButtons()
        {
            Button btnRefresh = FindViewById<Button>(Resource.Id.btnRefresh);
            // Both buttons get the same font, size and colour and differ only in label and
            // handler.
            CustomButton.InitCustomButton(btnRefresh, Assets, Texts.Refresh, Utils.Fonts.MontserratMediumFont, 13, Utils.Colors.MainBELSABEXColorCode, false);
            btnRefresh.Click -= RefreshBtn_Click;
            btnRefresh.Click += RefreshBtn_Click;
            Button btnInitialUrl = FindViewById<Button>(Resource.Id.btnInitialUrl);
            CustomButton.InitCustomButton(btnInitialUrl, Assets, Texts.ResetURL, Utils.Fonts.MontserratMediumFont, 13, Utils.Colors.MainBELSABEXColorCode, false);
            btnInitialUrl.Click -= ReInitUrlBtn_Click;
            btnInitialUrl.Click += ReInitUrlBtn_Click;
        }
        #region CLICK EVENT
        private void UrlTxt_Click(object sender, EventArgs e)
        {
            ReInitUrlBtn_Click(null, null);
        }
        private void ReInitUrlBtn_Click(object sender, EventArgs e)
        {
            AlertDialog.Builder builder = new AlertDialog.Builder(this);

            builder.SetMessage(Texts.ResetConfirmationMessage)
                .SetPositiveButton(Texts.Yes, async (senderAlert, args) =>
                {
                    // The reset runs in this order: the Firebase instance, the local SQLite data,
                    // the stored user, the platform URL, the theme and finally the default login.
                    // The next screen opens only after all these steps.
                    FirebaseIIDService iidService = new FirebaseIIDService();
                    if (iidService != null)
                    {
                        iidService.DeleteFireBaseInstance();
                    }
                    await Api.GetClient<ApiClientMain>().ClearDBSqlite();
                    Settings.UnsetUser();
                    Settings.KBPlatformUrl = string.Empty;
                    Settings.ResetTheme();
                    Api.SetDefaultLoginPassword<ApiClientMain>();

                    var mainIntent = new Intent(this, typeof(UrlVerificationActivity));
                    StartActivity(mainIntent);
                });

            builder.SetNegativeButton(Texts.No, (senderAlert, args) =>
            {

            });

            Dialog dialog = builder.Create();
            dialog.Show();
        }

        private void RefreshBtn_Click(object sender, EventArgs e)
        {
            // The handler ignores its arguments, so null is passed for both.
            Refresh_RefreshAsync(null, null);
        }
        #endregion
    }
}
