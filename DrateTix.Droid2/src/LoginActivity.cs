/*
 * Runs the login-and-password sign-in screen. OnCreate reads the optional back-button flag,
 * creates a MainViewModel and builds the layout; the create-account button is shown or hidden only
 * after an asynchronous website-information request. A submit from the button or the keyboard Done
 * action goes through Connection, which calls the user API. On success it stores the user and runs
 * SetConnectedUserParams, which loads topic, platform, theme, notification and language settings
 * and then opens MainActivity. Dialogs handle password recovery by email, resetting the stored
 * platform URL back to URL verification, and confirming exit on back.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using System.Threading.Tasks;
using DrateTix.Core.Helpers;
using DrateTix.Core.Translations;
using DrateTix.Core.Utils;
using DrateTix.Droid2.Components;
using DrateTix.Droid2.Utils;
using Bumptech.Glide;
using Java.IO;
using DrateTix.DataAccess;
using DrateTix.ViewModels;
using KBSuite.ApiMobileDTO;

namespace DrateTix.Droid2
{
    /// <summary>
    /// SingleTop reuses an instance already on top of the stack instead of creating another, and
    /// Exported = false keeps other apps from starting this screen.
    /// </summary>
    [Activity(Label = "@string/app_name", LaunchMode = LaunchMode.SingleTop, ScreenOrientation = ScreenOrientation.Portrait, NoHistory = false, WindowSoftInputMode = SoftInput.AdjustPan, Exported = false)]
    public class LoginActivity : Activity
    {
        /// <summary>
        /// Read from the "WithBackBtn" intent extra and false when the extra is absent.
        /// LoginChoiceActivity sets it to true, and it decides whether the back arrow is shown and
        /// wired.
        /// </summary>
        private bool _WithBackBtn;

        private EditText _LoginEditText;
        private EditText _PasswordEditText;
        /// <summary>
        /// Created once per OnCreate and shared by the create-account block and the email check in
        /// the recovery dialog.
        /// </summary>
        private MainViewModel _ViewModel;
        private ProgressBar _LoginProgressBar;
        /// <summary>
        /// Recreated each time the recovery dialog opens. It is kept in a field so the dialog
        /// buttons and CloseKeyboardOnForgetPassword read the same instance.
        /// </summary>
        private EditText _EmailPasswordRecovery;
        /// <summary>
        /// Its Enabled state doubles as the in-progress flag that Connection checks and toggles.
        /// </summary>
        private Button _LoginBtn;
        private Button _SSOConnectionBtn;

        /// <summary>
        /// The method is async void because it overrides the Android callback. Awaiting the layout
        /// setup lets the network-dependent part finish after OnCreate has already returned control
        /// to the system.
        /// </summary>
        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.LoginLayout);

            // Passing parameters
            _WithBackBtn = Intent.GetBooleanExtra("WithBackBtn", false);

            // AppCenter
            DrateTix.Core.Utils.AppCenterHelper.TrackEvent("Connection (login & password) view", "LoginActivity", "OnCreate");

            // View model
            _ViewModel = new MainViewModel();

            // Layout
            await SetActivityLayoutComponentsAsync();
        }

        #region Init data
        /// <summary>
        /// The steps before SetLoginCreateUserBlock run synchronously, so the edit text and button
        /// fields are assigned before OnCreate yields and the touch and submit handlers can use
        /// them. SetLoginResetUrl runs only after the website-information request has finished or
        /// failed.
        /// </summary>
        public async Task SetActivityLayoutComponentsAsync()
        {
            SetLoginBackBtn();
            SetLoginLogo();
            SetLoginUser();
            SetLoginPassword();
            SetLoginValidationBlock();
            await SetLoginCreateUserBlock();
            SetLoginResetUrl();
        }

        /// <summary>
        /// Without the flag, the arrow is hidden and no click handler is attached.
        /// </summary>
        public void SetLoginBackBtn()
        {
            ImageButton loginBackBtn = FindViewById<ImageButton>(Resource.Id.loginBackBtn);
            if (_WithBackBtn)
            {
                loginBackBtn.Visibility = ViewStates.Visible;
                loginBackBtn.Click += BackBtnClick;
            }
            else
            {
                loginBackBtn.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// An empty setting or the value "logo_color.png" selects the bundled logo2 drawable. Any
        /// other value is treated as a local file path and loaded by Glide, which falls back to
        /// logo2 if loading fails.
        /// </summary>
        public void SetLoginLogo()
        {
            var loginImageView = FindViewById<ImageView>(Resource.Id.loginImageView);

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
        /// Prefills the login field with the stored Settings.UserLogin, or leaves it empty when
        /// none is stored.
        /// </summary>
        public void SetLoginUser()
        {
            TextView loginLogin = FindViewById<TextView>(Resource.Id.loginTextView);
            Components.CustomTextView.InitCustomTextView(loginLogin, Assets, Texts.EmailOrLogin, false, 15);

            _LoginEditText = FindViewById<EditText>(Resource.Id.loginUserEditText);
            _LoginEditText.Text = !string.IsNullOrEmpty(Settings.UserLogin) ? Settings.UserLogin : string.Empty;
            Components.CustomEditText.InitCustomEditText(_LoginEditText, Assets, "", 15);
        }

        /// <summary>
        /// The password field is cleared every time it is set up. Its keyboard action goes to
        /// HandlePasswordEditorActionAsync, and the forgot-password icon opens the recovery dialog.
        /// </summary>
        public void SetLoginPassword()
        {
            TextView loginPassword = FindViewById<TextView>(Resource.Id.loginPasswordTextView);
            Components.CustomTextView.InitCustomTextView(loginPassword, Assets, Texts.Password, false, 15);

            _PasswordEditText = FindViewById<EditText>(Resource.Id.loginPasswordEditText);
            _PasswordEditText.Text = string.Empty;
            Components.CustomEditText.InitCustomEditText(_PasswordEditText, Assets, "", 15);
            _PasswordEditText.EditorAction += HandlePasswordEditorActionAsync;

            ImageButton loginForgetPasswordBtn = FindViewById<ImageButton>(Resource.Id.loginForgetPasswordBtn);
            loginForgetPasswordBtn.SetColorFilter(Utils.Colors.WarmGrey);
            loginForgetPasswordBtn.Click += ForgetPasswordBtn_Click;
        }

        /// <summary>
        /// Tints the button with the primary colour and wires it to Connection_Click. The warm-grey
        /// progress bar is made visible only while Connection runs.
        /// </summary>
        public void SetLoginValidationBlock()
        {
            _LoginBtn = FindViewById<Button>(Resource.Id.loginConnexionBtn);
            Drawable background = _LoginBtn.Background;
            background.SetColorFilter(new PorterDuffColorFilter(Utils.Colors.Primary, PorterDuff.Mode.SrcAtop));
            Components.CustomButton.InitCustomButton(_LoginBtn, Assets, Texts.Login, Fonts.MontserratMediumFont, 15);
            _LoginBtn.Click += Connection_Click;

            _LoginProgressBar = FindViewById<ProgressBar>(Resource.Id.connectionProgressBar);
            _LoginProgressBar.IndeterminateDrawable.SetColorFilter(new PorterDuffColorFilter(Utils.Colors.WarmGrey, PorterDuff.Mode.SrcAtop));
        }

        /// <summary>
        /// The platform request runs only when ConnectivityTest reports a connection. When offline,
        /// on a null reply, or on an exception, a freshly constructed WebsiteInfos is used instead.
        /// The button's visibility then follows that object's CanCreateNewUser value.
        /// </summary>
        public async Task SetLoginCreateUserBlock()
        {
            WebsiteInfos webSiteInfos = new WebsiteInfos();
            if (ConnectivityTest.CheckConnection())
            {
                try
                {
                    webSiteInfos = await _ViewModel.GetAndSetWebsitePlatformInfos(Settings.UserId, true);
                    if (webSiteInfos == null)
                        webSiteInfos = new WebsiteInfos();
                }
                catch
                {
                    webSiteInfos = new WebsiteInfos();
                }
            }

            if (webSiteInfos != null && webSiteInfos.CanCreateNewUser)
            {
                Button loginCreateUserBtn = FindViewById<Button>(Resource.Id.loginCreateUserBtn);
                Drawable background = loginCreateUserBtn.Background;
                background.SetColorFilter(new PorterDuffColorFilter(Utils.Colors.WarmGrey, PorterDuff.Mode.SrcAtop));
                Components.CustomButton.InitCustomButton(loginCreateUserBtn, Assets, Texts.CreateAccount, Fonts.MontserratMediumFont, 15);
                loginCreateUserBtn.Click += CreateUser_Click;
                loginCreateUserBtn.Visibility = ViewStates.Visible;
            }
            else
            {
                Button loginCreateUserBtn = FindViewById<Button>(Resource.Id.loginCreateUserBtn);
                loginCreateUserBtn.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Shows the current platform URL as tappable text that opens the reset dialog.
        /// </summary>
        public void SetLoginResetUrl()
        {
            TextView loginResetUrl = FindViewById<TextView>(Resource.Id.loginResetUrl);
            loginResetUrl.Text = Settings.KBPlatformUrl;
            loginResetUrl.Typeface = Fonts.MediumTextStyle(Assets);
            loginResetUrl.TextSize = 15;
            loginResetUrl.Click += ResetKBPlatformUrl_Click;
        }
        #endregion

        #region Events
        // Hide the keyboard
        public override bool DispatchTouchEvent(MotionEvent ev)
        {
            // Runs for every touch dispatched to the activity, hiding the keyboard from both
            // fields before the event is passed on. It relies on SetLoginUser and SetLoginPassword
            // having already assigned the fields.
            var inputMethodeManager = (InputMethodManager)GetSystemService(InputMethodService);
            inputMethodeManager.HideSoftInputFromWindow(_PasswordEditText.WindowToken, HideSoftInputFlags.None);
            inputMethodeManager.HideSoftInputFromWindow(_LoginEditText.WindowToken, HideSoftInputFlags.None);
            return base.DispatchTouchEvent(ev);
        }

        private async void Connection_Click(object sender, EventArgs e)
        {
            await Connection();
        }

        private void SSOConnection_Click(object sender, EventArgs e)
        {
            Utils.Utility.OpenSSOUrl(this);
        }

        /// <summary>
        /// Shared by the button click and the keyboard Done action. The button is disabled while
        /// the call runs, and a second submit from the button or the Done action is dropped.
        /// </summary>
        private async Task Connection()
        {
            // This check comes before the analytics event and the connectivity test, so a dropped
            // submit logs nothing and shows no toast.
            if (!_LoginBtn.Enabled)
                return;

            // AppCenter
            DrateTix.Core.Utils.AppCenterHelper.TrackEvent("Try to connect with login & password", "LoginActivity", "Connection");

            // When offline, the method only shows the no-internet toast; the button is never
            // disabled in that case.
            if (ConnectivityTest.CheckConnection())
            {
                _LoginBtn.Enabled = false;
                _LoginProgressBar.Visibility = ViewStates.Visible;

                try
                {
                    // Get the parameters 
                    string userLogin = _LoginEditText.Text;
                    string password = _PasswordEditText.Text;
                    // Stays null when either field is empty, so an empty login or password takes
                    // the same incorrect-session path as rejected credentials, without calling the
                    // API.
                    int? loginResult = null;

                    // Check connection from user account
                    if (!string.IsNullOrEmpty(userLogin) && !string.IsNullOrEmpty(password))
                    {
                        // Call API
                        loginResult = await Api.GetClient<ApiClientUser>().CheckUser(userLogin, password);
                    }

                    // If the login attempt is success
                    if (loginResult != null)
                    {
                        // A non-null result is stored as the user id together with the typed
                        // login. SetUserConnectStat later reads Settings.UserId, so this call must
                        // come first.
                        Settings.SetUser(loginResult.Value, userLogin);
                        // This call sits inside the try, so an exception anywhere in post-login
                        // setup also ends in the incorrect-session toast.
                        await SetConnectedUserParams();
                    }
                    // Show the error message depending on the case
                    else
                    {
                        // Reached both for empty fields and for a null reply from CheckUser. The
                        // typed login is attached to the analytics event.
                        Toast.MakeText(this, Texts.IncorrectSession, ToastLength.Long).Show();

                        // AppCenter
                        DrateTix.Core.Utils.AppCenterHelper.TrackEvent("Connection not succeeded", "LoginActivity", "Connection",
                            new System.Collections.Generic.Dictionary<string, string>
                            {
                                    { "User login", userLogin },
                            });
                    }
                }
                catch (Exception ex)
                {
                    // Catches failures from both the CheckUser call and SetConnectedUserParams.
                    Toast.MakeText(this, Texts.IncorrectSession, ToastLength.Long).Show();

                    // AppCenter
                    AppCenterHelper.TrackError("LoginActivity", "Connection", ex);
                }
                finally
                {
                    // Runs after success, failure and exception alike, so the button is re-enabled
                    // even after MainActivity has been started.
                    _LoginProgressBar.Visibility = ViewStates.Invisible;
                    _LoginBtn.Enabled = true;
                }
            }
            else
            {
                Toast.MakeText(this, Texts.NoInternet, ToastLength.Long).Show();
            }
        }

        /// <summary>
        /// Each step is awaited in order, and MainActivity is started last, so it opens with topic,
        /// platform, theme, notification and language settings already stored. This activity is not
        /// finished here.
        /// </summary>
        public async Task SetConnectedUserParams()
        {
            // AppCenter
            DrateTix.Core.Utils.AppCenterHelper.TrackEvent("Connection succeeded", "LoginActivity", "SetConnectedUserParams");

            // Records the local time of this successful connection.
            Settings.UserConnectionDateTime = DateTime.Now;

            // The true/false result is not checked, so a failed connection-stat call does not stop
            // the login.
            await SetUserConnectStat();

            // CheckAndSetGlobalTopic
            MainViewModel viewModel = new MainViewModel();
            // A separate MainViewModel instance, distinct from _ViewModel.
            await viewModel.CheckAndSetGlobalTopicAsync();

            // Set websiteInfos parameters & set the GlobalTopic in settings
            await viewModel.GetAndSetWebsitePlatformInfos(Settings.UserId, true);

            await Utility.SetThemeAsync();

            // Set the basic icon notification
            Utility.SetNotificationForJustLoggedUser(this);

            // Set available settings languages
            await Utility.ChangeSettingsLanguageAvailabilityAsync();

            // Set the variable hasUserSuggestPost
            await Utility.CheckSetUserCanSuggestPost();

            // Open the main page
            Intent intent = new Intent(this, typeof(MainActivity));
            StartActivity(intent);
        }

        /// <summary>
        /// When no platform version is stored, it is reinitialised before the connect call. Any
        /// exception in either step is caught and returned as false.
        /// </summary>
        public async Task<bool> SetUserConnectStat()
        {
            try
            {
                if (string.IsNullOrWhiteSpace(Settings.KBPlatformVersionNumber))
                {
                    await MainViewModel.ReinitPlatformVersion(null, true);
                }

                return await Api.GetClient<ApiClientUser>().ConnectUser(Settings.UserId.Value, true, Settings.GlobalTopicId);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns to LoginChoiceActivity by starting it again; this activity stays open
        /// underneath.
        /// </summary>
        private void BackBtnClick(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(LoginChoiceActivity));
            this.StartActivity(intent);
        }

        #region Password forget alert
        /// <summary>
        /// Handled stays false, so the editor's default handling still runs. Only ImeAction.Done
        /// triggers a submit.
        /// </summary>
        private async void HandlePasswordEditorActionAsync(object sender, TextView.EditorActionEventArgs e)
        {
            e.Handled = false;

            if (e.ActionId == ImeAction.Done)
            {
                await Connection();
            }
        }

        /// <summary>
        /// Builds a one-line email input inside an alert. Validate first checks the address with
        /// VerifyEmail and then, if online, asks the API to send a recovery email.
        /// </summary>
        private void ForgetPasswordBtn_Click(object sender, EventArgs e)
        {
            _EmailPasswordRecovery = new EditText(this)
            {
                Hint = Texts.Email
            };
            _EmailPasswordRecovery.SetMaxLines(1);
            _EmailPasswordRecovery.SetTextColor(Color.Black);
            _EmailPasswordRecovery.Typeface = Fonts.RegularTextStyle(Assets);
            _EmailPasswordRecovery.TextSize = 15;
            _EmailPasswordRecovery.InputType = InputTypes.ClassText | InputTypes.TextVariationEmailAddress;

            var alert = new AlertDialog.Builder(this);
            alert.SetView(_EmailPasswordRecovery);
            alert.SetTitle(Texts.PasswordForgotten);
            alert.SetMessage(Texts.PasswordForgottenDescription);
            alert.SetPositiveButton(Texts.Validate, async (senderAlert, args) =>
            {
                CloseKeyboardOnForgetPassword();
                bool verificationSucces = _ViewModel.VerifyEmail(_EmailPasswordRecovery.Text);
                if (verificationSucces)
                {
                    // AppCenter
                    DrateTix.Core.Utils.AppCenterHelper.TrackEvent("Forget password alert", "LoginActivity", "ForgetPasswordBtn_Click",
                        new System.Collections.Generic.Dictionary<string, string>
                        {
                                    { "Email", _EmailPasswordRecovery.Text },
                        });

                    if (ConnectivityTest.CheckConnection())
                    {
                        try
                        {
                            var message = await Api.GetClient<ApiClientUser>().SendPasswordForgottenEmail(_EmailPasswordRecovery.Text, Settings.LanguageId);
                            // An empty or whitespace reply means the email was sent. Any other
                            // text is treated as an error message and shown as returned.
                            if (string.IsNullOrWhiteSpace(message))
                            {
                                // AppCenter
                                AppCenterHelper.TrackEvent("Reset Password Succeed", "LoginActivity", "ForgetPasswordBtn_Click",
                                    new System.Collections.Generic.Dictionary<string, string>
                                    {
                                        { "Email", _EmailPasswordRecovery.Text }
                                    });

                                Toast.MakeText(this, Texts.ResetPasswordSuccess, ToastLength.Short).Show();
                            }
                            else
                            {
                                // AppCenter
                                AppCenterHelper.TrackEvent("Reset Password Not Succeed", "LoginActivity", "ForgetPasswordBtn_Click",
                                    new System.Collections.Generic.Dictionary<string, string>
                                    {
                                        { "Email", _EmailPasswordRecovery.Text },
                                        {"Message", message },
                                    });

                                // Show message
                                Toast.MakeText(this, message, ToastLength.Short).Show();
                            }
                        }
                        catch (Exception ex)
                        {
                            // Covers exceptions from the recovery request; the analytics error is
                            // logged after the toast.
                            Toast.MakeText(this, Texts.ResetPasswordError, ToastLength.Short).Show();

                            // AppCenter
                            AppCenterHelper.TrackError("LoginActivity", "ForgetPasswordBtn_Click", ex);
                        }
                    }
                    else
                    {
                        Toast.MakeText(this, Texts.NoInternet, ToastLength.Short).Show();
                    }
                }
                else
                {
                    // Reached when VerifyEmail rejects the typed address, before any network
                    // check.
                    Toast.MakeText(this, Texts.ResetPasswordError, ToastLength.Short).Show();
                }
            });
            alert.SetNegativeButton(Texts.Cancel, (senderAlert, args) =>
            {
                CloseKeyboardOnForgetPassword();
            });
            var dialog = alert.Create();
            dialog.Show();
        }
        #endregion

        /// <summary>
        /// Uses the recovery field's window token, so it only works once ForgetPasswordBtn_Click
        /// has created that field.
        /// </summary>
        private void CloseKeyboardOnForgetPassword()
        {
            var inputMethodeManager = (InputMethodManager)GetSystemService(InputMethodService);
            inputMethodeManager.HideSoftInputFromWindow(_EmailPasswordRecovery.WindowToken, HideSoftInputFlags.None);
        }

        /// <summary>
        /// Opens the sign-up screen; the button that triggers this is shown only when
        /// CanCreateNewUser was true.
        /// </summary>
        private void CreateUser_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(SignUpActivity));
            intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask); // Clearing the stack of activities
            this.StartActivity(intent);
        }

        /// <summary>
        /// Confirming clears the stored platform URL, resets the theme and reverts the main API
        /// client to its default credentials, then opens URL verification so a new address can be
        /// entered. Cancelling just closes the dialog.
        /// </summary>
        private void ResetKBPlatformUrl_Click(object sender, EventArgs e)
        {
            var alert = new AlertDialog.Builder(this);
            alert.SetMessage(Texts.ResetTextMessage)
                 .SetPositiveButton(Texts.ResetURL, (senderAlert, args) =>
                 {
                     // Settings
                     Settings.KBPlatformUrl = string.Empty;
                     Settings.ResetTheme();

                     // API
                     Api.SetDefaultLoginPassword<ApiClientMain>();

                     // Open UrlVerification
                     Intent intent = new Intent(this, typeof(UrlVerificationActivity));
                     StartActivity(intent);
                 })
                 .SetNegativeButton(Texts.Cancel, (senderAlert, args) =>
                 {
                     return; // Cancel dialog
                 });
            var dialog = alert.Create();
            dialog.Show();
        }
        #endregion

        /// <summary>
        /// The base method is not called, so back never closes the screen directly. Yes calls
        /// FinishAffinity, which finishes this activity and those below it in the task that share
        /// its affinity.
        /// </summary>
        public override void OnBackPressed()
        {
            var alert = new AlertDialog.Builder(this);
            alert.SetTitle(Texts.Exit);
            alert.SetMessage(Texts.ExitMessage)
                 .SetPositiveButton(Texts.Yes, (senderAlert, args) =>
                 {
                     FinishAffinity();
                 })
                 .SetNegativeButton(Texts.No, (senderAlert, args) =>
                 {
                     return; // Cancel dialog
                 });
            var dialog = alert.Create();
            dialog.Show();
        }
    }
}
