/*
 * Collects the platform URL, checks it against the server and configures the app for that platform
 * before sending the user to sign in. Validation runs from the button or from the keyboard's Done
 * key. It normalises the URL, strips an externalconnect marker and fetches the platform infos;
 * when the mobile app is active there, it stores the SSO, theme, language and version settings.
 * The saved URL is reset to null on any rejection or error. Routing then picks LoginActivity,
 * LoginChoiceActivity or the SSO page from the infos and the marker.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using DrateTix.Core.Helpers;
using DrateTix.Core.Translations;
using DrateTix.Core.Utils;
using DrateTix.Droid2.Components;
using DrateTix.Droid2.Utils;
using DrateTix.ViewModels;
using KBSuite.ApiMobileDTO;
using Bumptech.Glide;
using Java.IO;
using System.Collections.Generic;

namespace DrateTix.Droid2
{
    /// <summary>
    /// NoHistory drops this screen from the back stack once another activity opens; the screen is
    /// portrait only and resizes for the keyboard.
    /// </summary>
    [Activity(Label = "@string/app_name", LaunchMode = Android.Content.PM.LaunchMode.SingleTop, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait,NoHistory =true,WindowSoftInputMode =SoftInput.AdjustResize, Exported =false)]
    public class UrlVerificationActivity : Activity
    {
        private EditText _UrlEditText;
        private ProgressBar _UrlVerif_ProgressBar;
        private Button _ValidBtn;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.urlVerificationActivity);
            AppCenterHelper.TrackEvent("Platform Url Verification view", "UrlVerificationActivity", "OnCreate");

            SetActivityLayoutComponents();
        }


        /// <summary>
        /// Defines the componants of the Activity (listeners, custom font, etc.)
        /// </summary>
        public void SetActivityLayoutComponents()
        {
            SetLogoImage();
            SetUrlTextLayout();
            SetValidationButton();
            SetProgressBar();
        }
        public void SetLogoImage()
        {
            var _Logo = FindViewById<ImageView>(Resource.Id.app_logo_url);

            // An empty setting or its default logo_color.png uses the bundled logo. Otherwise the
            // setting is a local file path, and Glide falls back to the bundled logo if loading it
            // fails.
            if (string.IsNullOrWhiteSpace(Settings.ColorLogoUrl) || Settings.ColorLogoUrl == "logo_color.png")
            { 
              _Logo.SetImageResource(Resource.Drawable.misc_logo);
                return;
            }

            var imgFile = new Java.IO.File(Settings.ColorLogoUrl);
            Glide.With(_Logo.Context).Load(imgFile).Error(Resource.Drawable.misc_logo).CenterInside().FitCenter().Into(_Logo);
        }

        public void SetUrlTextLayout()
        {
            var _UrlText = FindViewById<TextView>(Resource.Id.app_url_text);
            CustomTextView.InitCustomTextView(_UrlText, Assets, Texts.PlatformURL, false, 15.0f);
            _UrlEditText = FindViewById<EditText>(Resource.Id.editText1);
             // Prefills the saved URL, or leaves the field empty when none is saved.
             _UrlEditText.Text = !string.IsNullOrEmpty(Settings.KBPlatformUrl) ? Settings.KBPlatformUrl : "";

            CustomEditText.InitCustomEditText(_UrlEditText, Assets, "", 15);

            // The keyboard's Done action runs the same validation as the button.
            _UrlEditText.EditorAction += HandleEditorActionAsync;
        }

        public void SetValidationButton()
        {
            _ValidBtn = FindViewById<Button>(Resource.Id.app_btnValidate);
            Drawable background = _ValidBtn.Background;
            // Tints the button's existing background with the primary color.
            background.SetColorFilter(new Android.Graphics.PorterDuffColorFilter(Colors.Primary, Android.Graphics.PorterDuff.Mode.SrcAtop));
            CustomButton.InitCustomButton(_ValidBtn, this.Assets, Texts.Validate);
            _ValidBtn.Click += UrlVerificationClick;
        }

        public void SetProgressBar()
        {
            _UrlVerif_ProgressBar = FindViewById<ProgressBar>(Resource.Id.progress_url_verification);
            _UrlVerif_ProgressBar.IndeterminateDrawable.SetColorFilter(new Android.Graphics.PorterDuffColorFilter(Colors.WarmGrey, Android.Graphics.PorterDuff.Mode.SrcAtop));
        }

        private async Task Validate_UrlVerification()
        {
            // When offline, only a toast appears; the button and progress bar are untouched
            // because this check runs before them.
            if (!ConnectivityTest.CheckConnection())
            {
                Toast.MakeText(this, Texts.NoInternet, ToastLength.Long).Show();
                return;
            }
            // The button stays disabled until finally runs, so a second button tap can't start
            // another validation while this one waits.
            _ValidBtn.Enabled = false;
            _UrlVerif_ProgressBar.Visibility = ViewStates.Visible;

            try
            {
                Api.ClearClients();
                MainViewModel _MainViewModel = new MainViewModel();

                // The typed text is lowercased and passed through ModifyConnectionURL, and the
                // result is saved before the platform infos are fetched.
                Settings.KBPlatformUrl = _MainViewModel.ModifyConnectionURL(_UrlEditText.Text.ToLower());
                var hasExternalConnect = Settings.KBPlatformUrl.ToLower().Contains("externalconnect".ToLower());

                if (hasExternalConnect)
                {
                    // Every externalconnect occurrence is removed and trailing slashes are
                    // trimmed, so host/externalconnect/ becomes host. HasSSO is forced false, and
                    // hasExternalConnect keeps ConfigApplicationAsync from setting it again or
                    // routing to SSO.
                    Settings.KBPlatformUrl = Settings.KBPlatformUrl.ToLower().Replace("externalconnect".ToLower(), "").TrimEnd('/');
                    Settings.HasSSO = false;
                }

                var mobileAppInfos = await _MainViewModel.GetAndSetWebsitePlatformInfos();

                // Null infos or an inactive mobile app count as a wrong URL: the saved URL is
                // cleared and the incorrect URL message is shown.
                if (mobileAppInfos != null && mobileAppInfos.IsMobileAppActive)
                {
                    await ConfigApplicationAsync(mobileAppInfos, hasExternalConnect);                  
                }
                else
                {                    
                    AppCenterHelper.TrackEvent("Url verification not succeeded", "UrlVerificationActivity", "Validate_UrlVerification");
                    Settings.KBPlatformUrl = null;
                    Toast.MakeText(this, Texts.IncorrectURLMessage, ToastLength.Long).Show();
                }
            }
            catch (Exception ex)
            {
                // Any failure while fetching or configuring is logged with an OnUrlVerification
                // action and handled like a rejected URL.
                AppCenterHelper.TrackError("UrlVerificationActivity", "OnCreate", ex, new Dictionary<string, string>
                    {
                        { "Action", "OnUrlVerification" }
                    });
                Settings.KBPlatformUrl = null;
                Toast.MakeText(this, Texts.IncorrectURLMessage, ToastLength.Long).Show();
            }
            finally
            {
                // Runs on every path after the offline check, including after navigation, so the
                // button is enabled again and the spinner hidden.
                _UrlVerif_ProgressBar.Visibility = ViewStates.Invisible;
                _ValidBtn.Enabled = true;
            }
        }

        /// <summary>
        /// Applies the platform infos to settings, then routes the user; when hasExternalConnect is
        /// true, the false HasSSO set earlier is kept.
        /// </summary>
        private async Task ConfigApplicationAsync(WebsiteInfos websiteInfos, bool hasExternalConnect)
        {
            AppCenterHelper.TrackEvent("Configure Application from Url", "UrlVerificationActivity", "Url verification succeeded");
            if (!hasExternalConnect)
            {
                Settings.HasSSO = websiteInfos.HasSSO;
            }
            // Read below, by OpenSSOUrl and by LoginChoiceActivity.
            Settings.SSOUrl = websiteInfos.SSOUrl;
            Settings.IntermediateLoginPage = websiteInfos.IntermediateLoginPage;
            await Utils.Utility.SetThemeAsync(websiteInfos.Theme);
            // The launch could not ask a platform for its languages yet: the language id that
            // sign-up and the password reset send must be one of this platform's.
            await Utils.Utility.ChangeSettingsLanguageAvailabilityAsync();
            await MainViewModel.ReinitPlatformVersion(websiteInfos);

            // SSO is used only when the platform has it, the URL had no externalconnect marker and
            // an SSO URL is set. In that case an intermediate login page opens
            // LoginChoiceActivity; otherwise the SSO URL opens directly. Every other case opens
            // LoginActivity.
            if (websiteInfos.HasSSO && !hasExternalConnect && !string.IsNullOrEmpty(websiteInfos.SSOUrl))
            {
                if (Settings.IntermediateLoginPage)
                {
                    OpenLoginChoiceActivity();
                }
                else Utils.Utility.OpenSSOUrl(this);
                return;
            }
            OpenLoginActivity();
            
        }

        public void OpenLoginActivity()
        {
            var newActivity = new Intent(this, typeof(LoginActivity));

            StartActivity(newActivity);
        }

        public void OpenLoginChoiceActivity()
        {
            var newActivity = new Intent(this, typeof(LoginChoiceActivity));
            StartActivity(newActivity);
        }

        private async void UrlVerificationClick(object sender, EventArgs e)
        {
            await Validate_UrlVerification();
        }

        /// <summary>
        /// A touch that reaches the activity outside its views hides the keyboard opened by the URL
        /// field.
        /// </summary>
        public override bool OnTouchEvent(MotionEvent e)
        {
            InputMethodManager inputMethodManager = (InputMethodManager)GetSystemService(Android.Content.Context.InputMethodService);
            inputMethodManager.HideSoftInputFromWindow(_UrlEditText.WindowToken, HideSoftInputFlags.None);
            return base.OnTouchEvent(e);
        }

       private async void HandleEditorActionAsync(object sender, TextView.EditorActionEventArgs e)
        {
            // Leaving Handled false lets the default editor action handling run as well.
            e.Handled = false;
            if (e.ActionId == ImeAction.Done)
            {
                await Validate_UrlVerification();
            }
        }

        /// <summary>
        /// Back asks before leaving. Yes calls FinishAffinity, which closes this activity and those
        /// below it in the task; No only closes the dialog.
        /// </summary>
        public override void OnBackPressed()
        {
            var buildDialog = new AlertDialog.Builder(this);
            buildDialog.SetTitle(Texts.Exit);
            buildDialog.SetMessage(Texts.ExitMessage);
            buildDialog.SetPositiveButton(Texts.Yes, (senderAlert, args) =>
            {
                FinishAffinity();
            })
            .SetNegativeButton(Texts.No, (senderAlert, args) =>
            {
            });

             Dialog dialog = buildDialog.Create();
            dialog.Show();
          
        }
    }
}
