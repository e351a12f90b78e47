/*
 * Shows the choice between company-account (SSO) sign-in and platform sign-in, with the platform
 * logo above. The platform button opens LoginActivity with its back arrow enabled. The SSO button
 * hands off to Utility.OpenSSOUrl only when SSO is configured. Both the on-screen back arrow and
 * the system back button return to UrlVerificationActivity.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using DrateTix.Core.Helpers;
using DrateTix.Core.Translations;
using DrateTix.Core.Utils;
using DrateTix.Droid2.Utils;
using Java.IO;
using Bumptech.Glide;

namespace DrateTix.Droid2
{
    /// <summary>
    /// NoHistory drops this screen from the back stack once the user leaves it, so LoginActivity's
    /// back arrow starts a new instance. Exported lets it be launched from outside the app.
    /// </summary>
    [Activity(Label = "@string/app_name", LaunchMode = LaunchMode.SingleTop, ScreenOrientation = ScreenOrientation.Portrait, NoHistory = true, WindowSoftInputMode = SoftInput.AdjustPan, Exported = true)]
    class LoginChoiceActivity : Activity
    {
        private bool _WithBackBtn;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.LoginChoiceLayout);

            // AppCenter
            AppCenterHelper.TrackEvent("Login Choice Activity view", "LoginChoiceActivity", "OnCreate");

            // Layout
            SetActivityLayoutComponents();
        }

        #region Init data
        public void SetActivityLayoutComponents()
        {
            SetLoginChoiceLogo();
            SetLoginChoiceBtns();
        }

        /// <summary>
        /// Uses the same rule as the login screen. An empty setting or "logo_color.png" shows the
        /// bundled logo2; any other value is loaded by Glide as a local file, with logo2 shown on
        /// error.
        /// </summary>
        public void SetLoginChoiceLogo()
        {
            var loginImageView = FindViewById<ImageView>(Resource.Id.loginChoiceImageView);

            if (string.IsNullOrWhiteSpace(Settings.ColorLogoUrl) || Settings.ColorLogoUrl == "logo_color.png")
            {
                loginImageView.SetImageResource(Resource.Drawable.logo2); 
            }
            else
            {
                File imageFile = new File(Settings.ColorLogoUrl);
                Glide.With(loginImageView.Context).Load(imageFile).Error(Resource.Drawable.logo2).CenterInside().FitCenter().Into(loginImageView);
            }
        }

        /// <summary>
        /// Both buttons get the primary tint, upper-cased translated labels and the same padding.
        /// </summary>
        public void SetLoginChoiceBtns()
        {
            ImageButton loginBackBtn = FindViewById<ImageButton>(Resource.Id.loginChoiceBackBtn);
            loginBackBtn.Click += BackBtnClick;

            Button loginSSOBtn = FindViewById<Button>(Resource.Id.loginChoiceSSOBtn);
            Drawable background = loginSSOBtn.Background;
            background.SetColorFilter(new PorterDuffColorFilter(Utils.Colors.Primary, PorterDuff.Mode.SrcAtop));
            // The SetPadding call below gives it 50 horizontal and 20 vertical pixels.
            Components.CustomButton.InitCustomButton(loginSSOBtn, Assets, Texts.AuthenticationWithCompanyAccount.ToUpper(), Fonts.MontserratMediumFont, 15);
            loginSSOBtn.SetPadding(50, 20, 50, 20);
            loginSSOBtn.Click += SSOConnectionBtnClick;

            Button loginPlatformBtn = FindViewById<Button>(Resource.Id.loginChoicePlatformBtn);
            background = loginPlatformBtn.Background;
            background.SetColorFilter(new PorterDuffColorFilter(Utils.Colors.Primary, PorterDuff.Mode.SrcAtop));
            Components.CustomButton.InitCustomButton(loginPlatformBtn, Assets, Texts.ExternalAuthentication.ToUpper(), Fonts.MontserratMediumFont, 15);
            loginPlatformBtn.SetPadding(50, 20, 50, 20);
            loginPlatformBtn.Click += PlatformConnectionBtnClick;
        }
        #endregion

        #region Clickable
        private void BackBtnClick(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(UrlVerificationActivity));
            this.StartActivity(intent);
        }

        private void PlatformConnectionBtnClick(object sender, EventArgs e)
        {
            // Open the Login activity
            Intent intent = new Intent(this, typeof(LoginActivity));
            // This extra makes LoginActivity show its back arrow, which leads back to this screen.
            intent.PutExtra("WithBackBtn", true);
            this.StartActivity(intent);
        }

        private void SSOConnectionBtnClick(object sender, EventArgs e)
        {
            // With SSO disabled or an empty SSO URL, the tap does nothing.
            if (Settings.HasSSO && !string.IsNullOrEmpty(Settings.SSOUrl))
            {
                Utility.OpenSSOUrl(this);
            }
        }
        #endregion

        #region Event
        /// <summary>
        /// The base method is not called, so back navigates to URL verification instead of
        /// finishing the activity. If starting that activity fails, the error is logged rather than
        /// thrown.
        /// </summary>
        public override void OnBackPressed()
        {
            try
            {
                Intent intent = new Intent(this, typeof(UrlVerificationActivity));
                this.StartActivity(intent);
            }
            catch (Exception ex)
            {
                DrateTix.Core.Utils.AppCenterHelper.TrackError("MainActivity", "OnBackPressed", ex);
            }
        }
        #endregion
    }
}
