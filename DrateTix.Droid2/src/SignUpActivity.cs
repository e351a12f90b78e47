/*
 * Presents a sign-up form for last name, first name, email, password and password confirmation,
 * and asks the server to create the account once every field passes. OnCreate inflates the layout,
 * creates the view model and wires each field. Leaving a field runs its Check method, which hands
 * a pass/fail result and reason flags to ValidateText to paint the field's status icon, tint and
 * error label. The email and password checks call the user API, so they are async and turn network
 * failures into field errors. The Validate button runs all checks through CheckSignUpForm, then
 * sends a UserCreate, shows the server's message in a dialog and goes back.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Bumptech.Glide;
using DrateTix.Core.Helpers;
using DrateTix.Core.Translations;
using DrateTix.Core.Utils;
using DrateTix.DataAccess;
using DrateTix.Droid2.Components;
using DrateTix.Droid2.Utils;
using DrateTix.ViewModels;
using KBSuite.ApiMobileDTO;

namespace DrateTix.Droid2
{
    /// <summary>
    /// NoHistory removes this activity from the back stack once the user leaves it, and SingleTop
    /// reuses an instance already on top instead of stacking a new one. AdjustPan pans the window
    /// rather than resizing it when the keyboard opens.
    /// </summary>
    [Activity(   Label = "@string/app_name",   LaunchMode = Android.Content.PM.LaunchMode.SingleTop,    ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait,
    NoHistory = true, WindowSoftInputMode = SoftInput.AdjustPan, Exported = false)]

    public class SignUpActivity : Activity
    {
        /// <summary>
        /// Used here only for the local email format check in CheckEmail, so it must exist before
        /// any email field loses focus.
        /// </summary>
        private MainViewModel _ViewModel;
        private ImageButton _SignUp_CloseBtn;

        /// <summary>
        /// The input fields are captured once by the Set* methods and read later by the Check
        /// methods and by DispatchTouchEvent, so they stay null until SetActivityLayoutComponents
        /// has run.
        /// </summary>
        private EditText _SignUp_LastName_Txt;
        private EditText _SignUp_FirstName_Txt;
        private EditText _SignUp_Email_Txt;
        private EditText _SignUp_Password_Txt;
        private EditText _SignUp_Password_Confirm_Txt;
        private Button _SignUp_ValidateBtn;


        /// <summary>
        /// Shown while ValidateInscriptiuonForm is waiting on the server and hidden again in its
        /// finally block.
        /// </summary>
        private ProgressBar _SignUp_ProgressBar;



        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // The layout must be set before SetActivityLayoutComponents, because every
            // FindViewById there searches this content view.
            SetContentView(Resource.Layout.SignUpActivityLayout);

            AppCenterHelper.TrackEvent("Signup view (inscription)",
                                       nameof(SignUpActivity),
                                       nameof(OnCreate),
                                       null);

            _ViewModel = new MainViewModel();

            SetActivityLayoutComponents();
        }

        /// <summary>
        /// SetActivityLayoutComponents
        /// - Configure + style tous les composants Xamarin + custom 
        /// </summary>
        public void SetActivityLayoutComponents()
        {
            SetLogo();
            SetCloseBtn();

            SetLastName();
            SetFirstName();
            SetEmail();
            SetPassword();
            SetPasswordConfirm();

            SetValidationBlock();
        }


        private void SetLogo()
        {
            ImageView SignUp_Logo_ImageView = FindViewById<ImageView>(Resource.Id.signup_logo_img);

            // An empty setting, or one naming the bundled logo file, shows the bundled drawable
            // directly and skips any file loading.
            if (string.IsNullOrWhiteSpace(Settings.ColorLogoUrl) || Settings.ColorLogoUrl == "logo_color.png")
            {
                SignUp_Logo_ImageView.SetImageResource(Resource.Drawable.logo_color);
                return;
            }

            // The setting is treated as a path on the device, not as a web address, because it is
            // wrapped in a Java file object.
            var logoFile = new Java.IO.File(Settings.ColorLogoUrl);

            // Glide loads the file into the view and shows the bundled logo instead if loading
            // fails, so a stale path still leaves a logo on screen.
            Glide.With(SignUp_Logo_ImageView.Context)
                 .Load(logoFile)
                 .Error(Resource.Drawable.logo_color)
                 .CenterInside()
                 .FitCenter()
                 .Into(SignUp_Logo_ImageView);
        }
        private void SetCloseBtn()
        {
            _SignUp_CloseBtn = FindViewById<ImageButton>(Resource.Id.signup_close_btn);
            _SignUp_CloseBtn.SetColorFilter(Colors.WarmGrey);
            // The close icon is tinted and a tap goes back through OnBackPressed, the same route
            // NavigateToLoginActivity uses.
            _SignUp_CloseBtn.Click += CloseBtn_Click;
        }

        private void SetLastName()
        {
            _SignUp_LastName_Txt = FindViewById<EditText>(Resource.Id.signup_name_value_txt);
            CustomEditText.InitCustomEditText(_SignUp_LastName_Txt, Assets, "", 15);
            // Validation runs only when focus leaves the field, so typing never shows errors; the
            // empty-field message is set on the error label in advance.
            _SignUp_LastName_Txt.FocusChange += (sender, args) =>
            {
                if (!args.HasFocus) CheckLastName();
            };

            TextView SignUp_Name_TextView = FindViewById<TextView>(Resource.Id.signup_name_txt);
            CustomTextView.InitCustomTextView(SignUp_Name_TextView, Assets, Texts.LastName);

            TextView SignUp_Name_ErrorMsg_TextView = FindViewById<TextView>(Resource.Id.signup_name_error_txt);
            CustomTextView.InitSignUpErrorMessageTextView(SignUp_Name_ErrorMsg_TextView, Assets, Texts.LastNameRequired);
        }
        private void SetFirstName()
        {
            _SignUp_FirstName_Txt = FindViewById<EditText>(Resource.Id.signup_firstname_value_txt);
            CustomEditText.InitCustomEditText(_SignUp_FirstName_Txt, Assets, "", 15);
            _SignUp_FirstName_Txt.FocusChange += (sender, args) =>
            {
                if (!args.HasFocus) CheckFirstName();
            };

            TextView SignUp_Pseudo_TextView = FindViewById<TextView>(Resource.Id.signup_firstname_txt);
            CustomTextView.InitCustomTextView(SignUp_Pseudo_TextView, Assets, Texts.FirstName);

            var SignUp_Pseudo_ErrorMsg_TextView = FindViewById<TextView>(Resource.Id.signup_firstname_error_txt);
            CustomTextView.InitSignUpErrorMessageTextView(SignUp_Pseudo_ErrorMsg_TextView, Assets, Texts.FirstNameRequired);
        }
        private void SetEmail()
        {
            _SignUp_Email_Txt = FindViewById<EditText>(Resource.Id.signup_email_value_txt);
            CustomEditText.InitCustomEditText(_SignUp_Email_Txt, Assets, "", 15);
            // The handler is async because CheckEmail may call the server; CheckEmail catches
            // exceptions from its own body, so a network failure becomes a field error rather than
            // an unhandled exception.
            _SignUp_Email_Txt.FocusChange += async (sender, args) =>
            {
                if (!args.HasFocus) await CheckEmail();
            };

            TextView SignUp_Email_TextView = FindViewById<TextView>(Resource.Id.signup_email_txt);
            CustomTextView.InitCustomTextView(SignUp_Email_TextView, Assets, Texts.Email);

            TextView SignUp_Email_ErrorMsg_TextView = FindViewById<TextView>(Resource.Id.signup_email_error_txt);
            CustomTextView.InitSignUpErrorMessageTextView(SignUp_Email_ErrorMsg_TextView, Assets, Texts.EmailRequired);
        }
        private void SetPassword()
        {
            _SignUp_Password_Txt = FindViewById<EditText>(Resource.Id.signup_pwd_value_txt);
            CustomEditText.InitCustomEditText(_SignUp_Password_Txt, Assets, "", 15);
            // Every time focus leaves this field, the password is sent to the server for a policy
            // check.
            _SignUp_Password_Txt.FocusChange += async (sender, args) =>
            {
                if (!args.HasFocus) await CheckPassword();
            };
            TextView SignUp_Pwd_TextView = FindViewById<TextView>(Resource.Id.signup_pwd_txt);
            CustomTextView.InitCustomTextView(SignUp_Pwd_TextView, Assets, Texts.Password);

            TextView SignUp_Pwd_ErrorMsg_TextView = FindViewById<TextView>(Resource.Id.signup_pwd_error_txt);
            CustomTextView.InitSignUpErrorMessageTextView(SignUp_Pwd_ErrorMsg_TextView, Assets, Texts.PasswordRequired);
        }
        private void SetPasswordConfirm()
        {
            _SignUp_Password_Confirm_Txt = FindViewById<EditText>(Resource.Id.signup_pwd_conf_value_txt);
            CustomEditText.InitCustomEditText(_SignUp_Password_Confirm_Txt, Assets, "", 15);
            // The confirmation is compared with the password text at the moment focus leaves.
            // Editing the password afterwards does not update the confirmation status until this
            // field is checked again or the form is submitted.
            _SignUp_Password_Confirm_Txt.FocusChange += (sender, args) =>
            {
                if (!args.HasFocus) CheckPasswordConfirm();
            };
            // Pressing the keyboard's Done key on the last field also runs the confirmation check,
            // even though focus may not move.
            _SignUp_Password_Confirm_Txt.EditorAction += HandlePasswordConfirmEditorActionAsync;

            TextView SignUp_ConfirmationPwd_TextView = FindViewById<TextView>(Resource.Id.signup_pwd_conf_txt);
            CustomTextView.InitCustomTextView(SignUp_ConfirmationPwd_TextView, Assets, Texts.PasswordConfirmation);

            TextView SignUp_ConfirmationPwd_ErrorMsg_TextView = FindViewById<TextView>(Resource.Id.signup_pwd_conf_error_txt);
            CustomTextView.InitSignUpErrorMessageTextView(SignUp_ConfirmationPwd_ErrorMsg_TextView, Assets, Texts.PasswordConfirmationRequired);
        }
        private void SetValidationBlock()
        {
            _SignUp_ValidateBtn = FindViewById<Button>(Resource.Id.signup_validate_btn);
            var signUpValidateBtnBackground = _SignUp_ValidateBtn.Background;
            // SrcAtop tints the button background with the primary color while keeping the
            // background's shape.
            signUpValidateBtnBackground.SetColorFilter(new Android.Graphics.PorterDuffColorFilter(Colors.Primary, Android.Graphics.PorterDuff.Mode.SrcAtop));
            CustomButton.InitCustomButton(_SignUp_ValidateBtn, Assets, Texts.Validate, Fonts.MontserratMediumFont);
            _SignUp_ValidateBtn.Click += Validation_Click;

            _SignUp_ProgressBar = FindViewById<ProgressBar>(Resource.Id.signup_progressbar_marker);
            // The indeterminate spinner is tinted the same grey as the close icon.
            _SignUp_ProgressBar.IndeterminateDrawable.SetColorFilter(new Android.Graphics.PorterDuffColorFilter(Colors.WarmGrey, Android.Graphics.PorterDuff.Mode.SrcAtop));
        }

        #region UI management - set focus / events
        public override bool DispatchTouchEvent(MotionEvent ev)
        {
            // Every touch anywhere in the activity, including a tap on a field, first asks the
            // keyboard to hide for each of the five fields. The touch is then passed on unchanged,
            // so it still reaches its target.
            InputMethodManager imm = (InputMethodManager)GetSystemService(InputMethodService);
            imm.HideSoftInputFromWindow(_SignUp_LastName_Txt.WindowToken, HideSoftInputFlags.None);
            imm.HideSoftInputFromWindow(_SignUp_FirstName_Txt.WindowToken, HideSoftInputFlags.None);
            imm.HideSoftInputFromWindow(_SignUp_Email_Txt.WindowToken, HideSoftInputFlags.None);
            imm.HideSoftInputFromWindow(_SignUp_Password_Txt.WindowToken, HideSoftInputFlags.None);
            imm.HideSoftInputFromWindow(_SignUp_Password_Confirm_Txt.WindowToken, HideSoftInputFlags.None);
            return base.DispatchTouchEvent(ev);
        }
        #endregion

        #region Sign up validation
        /// <summary>
        /// A whitespace-only name counts as empty; for example "  " returns false and shows the red
        /// status with the required message.
        /// </summary>
        public bool CheckFirstName()
        {
            var FirstName = _SignUp_FirstName_Txt.Text;

            ValidateText(eSingUpEditText.FName, !string.IsNullOrWhiteSpace(FirstName));

            return !string.IsNullOrWhiteSpace(FirstName);
        }
        public bool CheckLastName()
        {
            var LastName = _SignUp_LastName_Txt.Text;

            ValidateText(eSingUpEditText.LName, !string.IsNullOrWhiteSpace(LastName));

            return !string.IsNullOrWhiteSpace(LastName);
        }
        /// <summary>
        /// Checks run cheapest first: emptiness, then the view model's format check, then a server
        /// lookup for an existing account. Each failure passes its own flag so ValidateText picks
        /// the matching message. The empty check uses IsNullOrEmpty, so whitespace-only input goes
        /// on to the format check.
        /// </summary>
        public async Task<bool> CheckEmail()
        {
            try
            {
                var Email = _SignUp_Email_Txt.Text;

                if (string.IsNullOrEmpty(Email))
                {
                    ValidateText(eSingUpEditText.Email, false);
                    return false;
                }
                if (!_ViewModel.VerifyEmail(Email))
                {
                    ValidateText(eSingUpEditText.Email, false, emailNotValidate: true);
                    return false;
                }
                // The server is asked only after the format check passes, so badly formed input
                // never causes a network call.
                var result = await Api.GetClient<ApiClientUser>().IsEmailAlreadyUsed(Email);
                if (result)
                {
                    ValidateText(eSingUpEditText.Email, false, emailExisteAlready: true);
                    return false;
                }
                ValidateText(eSingUpEditText.Email, true);
                return true;
            }
            catch (Exception ex)
            {
                // Any exception, including one from the API client, marks the field invalid with
                // the verifying-error message, and the method returns false below.
                ValidateText(eSingUpEditText.Email, false, verifyingError: true);
                AppCenterHelper.TrackError(nameof(SignUpActivity), nameof(CheckEmail), ex);
            }
            return false;
        }
        /// <summary>
        /// Emptiness is checked locally; the acceptance rules come entirely from the server, which
        /// is sent the current language id so its refusal message can be shown as is.
        /// </summary>
        public async Task<bool> CheckPassword()
        {
            try
            {
                var Password = _SignUp_Password_Txt.Text;

                if (string.IsNullOrWhiteSpace(Password))
                {
                    ValidateText(eSingUpEditText.Password, false);

                    return false;
                }
                PasswordResult response = await Api.GetClient<ApiClientUser>().IsPasswordValid(Password, Settings.LanguageId);
                if (response.IsValid)
                {
                    ValidateText(eSingUpEditText.Password, true);
                    return true;
                }
                // The server's message travels as errorMessage, and passwordNotAccepted makes
                // ValidateText show that text instead of the generic required text.
                ValidateText(eSingUpEditText.Password, false, response.SecurityMessage, passwordNotAccepted: true);
                return false;
            }
            catch (Exception ex)
            {
                // A failed call reuses the not-accepted path with a fixed no-internet text, so the
                // label explains why the password could not be checked.
                ValidateText(eSingUpEditText.Password, false, Texts.NoInternetForVerifyingPassword, passwordNotAccepted: true);
                AppCenterHelper.TrackError(nameof(SignUpActivity), nameof(CheckPassword), ex);
            }
            return false;
        }
        /// <summary>
        /// An empty confirmation is reported as required before any comparison. The comparison is
        /// exact and case-sensitive, so "Abc1" against "abc1" fails with the mismatch message. The
        /// password itself is not rechecked here.
        /// </summary>
        public bool CheckPasswordConfirm()
        {
            var ConfirmationPassword = _SignUp_Password_Confirm_Txt.Text;
            var Password = _SignUp_Password_Txt.Text;

            if (string.IsNullOrWhiteSpace(ConfirmationPassword))
            {
                ValidateText(eSingUpEditText.Confirmation, false);

                return false;
            }
            if (ConfirmationPassword != Password)
            {
                ValidateText(eSingUpEditText.Confirmation, false, passwordDoesntMatched: true);

                return false;
            }

            ValidateText(eSingUpEditText.Confirmation, true);

            return true;
        }

        /// <summary>
        /// Selects which field row ValidateText updates; FName is 0 and the rest follow in order.
        /// </summary>
        public enum eSingUpEditText
        {
            FName = 0,
            LName,
            Email,
            Password,
            Confirmation
        }
        /// <summary>
        /// Updates one field row: status icon, underline tint and error label, all looked up again
        /// by id instead of through the stored fields. Name rows show a fixed required message.
        /// Email, password and confirmation rows choose their message from the flags, which default
        /// to false, and a null flag also counts as false.
        /// </summary>
        public void ValidateText(eSingUpEditText eEditText, bool isValidate, string errorMessage = null, bool? emailNotValidate = false, bool? emailExisteAlready = false, bool? passwordNotAccepted = false, bool? passwordDoesntMatched = false, bool? verifyingError = false)
        {
            // The green or red check drawable is chosen once and used by whichever case runs.
            var drawable = AndroidX.Core.Content.ContextCompat.GetDrawable(ApplicationContext, isValidate ? Resource.Drawable.check_vert : Resource.Drawable.check_rouge);

            switch (eEditText)
            {
                case eSingUpEditText.FName:
                    var signup_firstname_status_img = FindViewById<ImageView>(Resource.Id.signup_firstname_status_img);
                    signup_firstname_status_img.SetImageDrawable(drawable);
                    signup_firstname_status_img.Visibility = ViewStates.Visible;

                    var firstNameEditText = FindViewById<EditText>(Resource.Id.signup_firstname_value_txt);
                    firstNameEditText.BackgroundTintList = isValidate ? Colors.GetPrimaryColorStateList() : Colors.GetDangerColorStateList();

                    var FName_Error_txt = FindViewById<TextView>(Resource.Id.signup_firstname_error_txt);
                    if (isValidate)
                    {
                        FName_Error_txt.Text = string.Empty;
                        FName_Error_txt.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        FName_Error_txt.Text = Texts.FirstNameRequired;
                        FName_Error_txt.Visibility = ViewStates.Visible;
                    }
                    break;
                case eSingUpEditText.LName:
                    var signup_name_status_img = FindViewById<ImageView>(Resource.Id.signup_name_status_img);
                    signup_name_status_img.SetImageDrawable(drawable);
                    signup_name_status_img.Visibility = ViewStates.Visible;

                    var lastNameEditText = FindViewById<EditText>(Resource.Id.signup_name_value_txt);
                    lastNameEditText.BackgroundTintList = isValidate ? Colors.GetPrimaryColorStateList() : Colors.GetDangerColorStateList();

                    var LName_Error_txt = FindViewById<TextView>(Resource.Id.signup_name_error_txt);
                    if (isValidate)
                    {
                        LName_Error_txt.Text = string.Empty;
                        LName_Error_txt.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        LName_Error_txt.Text = Texts.LastNameRequired;
                        LName_Error_txt.Visibility = ViewStates.Visible;
                    }
                    break;
                case eSingUpEditText.Email:
                    var signup_email_status_img = FindViewById<ImageView>(Resource.Id.signup_email_status_img);
                    signup_email_status_img.SetImageDrawable(drawable);
                    signup_email_status_img.Visibility = ViewStates.Visible;

                    var emailEditText = FindViewById<EditText>(Resource.Id.signup_email_value_txt);
                    emailEditText.BackgroundTintList = isValidate ? Colors.GetPrimaryColorStateList() : Colors.GetDangerColorStateList();

                    var signup_email_error_txt = FindViewById<TextView>(Resource.Id.signup_email_error_txt);
                    signup_email_error_txt.Text = string.Empty;
                    // The label is cleared and shown first. Each failure branch returns with its
                    // message still visible, and only the success path reaches the line that hides
                    // it. Returning early skips the break, which has the same effect because
                    // nothing follows the switch.
                    signup_email_error_txt.Visibility = ViewStates.Visible;

                    // Priority when several flags are set: already used, then bad format, then
                    // verifying error, then the plain required message. For example, a taken
                    // address arrives with isValidate false and emailExisteAlready true, giving a
                    // red icon, danger tint and the already-exists text.
                    if (emailExisteAlready.HasValue && emailExisteAlready.Value)
                    {
                        signup_email_error_txt.Text = Texts.EmailAlreadyExist;
                        return;
                    }

                    if (emailNotValidate.HasValue && emailNotValidate.Value)
                    {
                        signup_email_error_txt.Text = Texts.EmailIsNotValidate;
                        return;
                    }

                    if (verifyingError.HasValue && verifyingError.Value)
                    {
                        signup_email_error_txt.Text = Texts.NoInternetForVerifyingEmail;
                        return;
                    }

                    if (!isValidate)
                    {
                        signup_email_error_txt.Text = Texts.EmailRequired;
                        return;
                    }

                    signup_email_error_txt.Visibility = ViewStates.Gone;
                    break;
                case eSingUpEditText.Password:
                    var signup_pwd_status_img = FindViewById<ImageView>(Resource.Id.signup_pwd_status_img);
                    signup_pwd_status_img.SetImageDrawable(drawable);
                    signup_pwd_status_img.Visibility = ViewStates.Visible;

                    var passwordEditText = FindViewById<EditText>(Resource.Id.signup_pwd_value_txt);
                    passwordEditText.BackgroundTintList = isValidate ? Colors.GetPrimaryColorStateList() : Colors.GetDangerColorStateList();

                    var signup_pwd_error_txt = FindViewById<TextView>(Resource.Id.signup_pwd_error_txt);
                    signup_pwd_error_txt.Text = string.Empty;
                    signup_pwd_error_txt.Visibility = ViewStates.Visible;

                    // errorMessage is shown only with passwordNotAccepted; if it is null, the
                    // label stays visible but blank.
                    if (passwordNotAccepted.HasValue && passwordNotAccepted.Value)
                    {
                        signup_pwd_error_txt.Text = errorMessage;
                        return;
                    }

                    if (!isValidate)
                    {
                        signup_pwd_error_txt.Text = Texts.PasswordRequired;
                        return;
                    }

                    signup_pwd_error_txt.Visibility = ViewStates.Gone;
                    break;
                case eSingUpEditText.Confirmation:
                    var signup_pwd_conf_status_img = FindViewById<ImageView>(Resource.Id.signup_pwd_conf_status_img);
                    signup_pwd_conf_status_img.SetImageDrawable(drawable);
                    signup_pwd_conf_status_img.Visibility = ViewStates.Visible;

                    var passwordConfirmEditText = FindViewById<EditText>(Resource.Id.signup_pwd_conf_value_txt);
                    passwordConfirmEditText.BackgroundTintList = isValidate ? Colors.GetPrimaryColorStateList() : Colors.GetDangerColorStateList();

                    var signup_pwd_conf_error_txt = FindViewById<TextView>(Resource.Id.signup_pwd_conf_error_txt);
                    signup_pwd_conf_error_txt.Text = string.Empty;
                    signup_pwd_conf_error_txt.Visibility = ViewStates.Visible;

                    // A mismatch takes priority over the generic required message; both leave the
                    // label visible.
                    if (passwordDoesntMatched.HasValue && passwordDoesntMatched.Value)
                    {
                        signup_pwd_conf_error_txt.Text = Texts.PasswordsDontMatch;
                        return;
                    }

                    if (!isValidate)
                    {
                        signup_pwd_conf_error_txt.Text = Texts.PasswordConfirmationRequired;
                        return;
                    }

                    signup_pwd_conf_error_txt.Visibility = ViewStates.Gone;
                    break;
                default: break;
            }
        }

        /// <summary>
        /// All five checks run even after one fails, so every field shows its status at once, and
        /// the results are combined only at the end. The email and password checks run one after
        /// the other, so a full check can make two server calls. The confirmation is compared with
        /// the password as it is now.
        /// </summary>
        public async Task<bool> CheckSignUpForm()
        {
            var ifCheckFirstName = CheckFirstName();
            var ifCheckLastName = CheckLastName();
            var ifCheckEmail = await CheckEmail();
            var ifCheckPassword = await CheckPassword();
            var ifCheckPasswordConfirm = CheckPasswordConfirm();

            return ifCheckFirstName && ifCheckLastName && ifCheckEmail && ifCheckPassword && ifCheckPasswordConfirm;
        }

        #endregion

        private void CloseBtn_Click(object sender, EventArgs e)
        {
            // Going back is the only way out; with NoHistory set, this screen is not returned to
            // from the back stack.
            OnBackPressed();
        }
        public void NavigateToLoginActivity()
        {
            // Uses the same back navigation as the close button rather than starting another
            // activity.
            OnBackPressed();
        }

        /// <summary>
        /// An async void handler is needed to match the Click signature; ValidateInscriptiuonForm
        /// catches its own exceptions, so none escape here.
        /// </summary>
        private async void Validation_Click(object sender, EventArgs e)
        {
            await ValidateInscriptiuonForm();
        }

        private void HandlePasswordConfirmEditorActionAsync(object sender, TextView.EditorActionEventArgs e)
        {
            // Leaving Handled false lets the system still carry out its default Done behaviour
            // after the check.
            e.Handled = false;

            if (e.ActionId == ImeAction.Done)
            {
                CheckPasswordConfirm();
            }
        }
        /// <summary>
        /// Connectivity is checked before the button is disabled. On that early return the finally
        /// block still runs and only restores the already-normal state. While checks and account
        /// creation are awaited, the button is disabled to block repeated submission. An invalid
        /// form simply ends, because the field labels already show the errors.
        /// </summary>
        public async Task ValidateInscriptiuonForm()
        {
            try
            {
                if (!ConnectivityTest.CheckConnection())
                {
                    Toast.MakeText(this, Texts.NoInternet, ToastLength.Long).Show();
                    return;
                }

                _SignUp_ValidateBtn.Enabled = false;
                _SignUp_ProgressBar.Visibility = ViewStates.Visible;

                // This may make two network calls before the creation request, all while the
                // spinner is visible.
                var ifCheckForm = await CheckSignUpForm();

                if (ifCheckForm)
                {
                    // The field texts are read again after validation and sent as typed, without
                    // trimming.
                    var firstName = _SignUp_FirstName_Txt.Text;
                    var lastName = _SignUp_LastName_Txt.Text;
                    var email = _SignUp_Email_Txt.Text;
                    var passWord = _SignUp_Password_Txt.Text;

                    var userToCreate = new UserCreate
                    {
                        Email = email,
                        FirstName = firstName,
                        LastName = lastName,
                        Password = passWord,
                        LanguageId = Settings.LanguageId
                    };

                    // An exception here, or from an earlier step, is caught below and shows the
                    // generic error toast instead of the dialog.
                    var userCreationResult = await Api.GetClient<ApiClientUser>().CreateUser(userToCreate);

                    AppCenterHelper.TrackEvent($"Inscription successful for user email:{email} and userId:{userCreationResult.Id}", nameof(SignUpActivity), nameof(ValidateInscriptiuonForm),
                                        new Dictionary<string, string> { { "Message", userCreationResult.Message } });

                    AlertDialog.Builder builder = new AlertDialog.Builder(this);
                    builder.SetMessage(userCreationResult.Message);
                    // The account is created before the user sees this dialog; confirming it only
                    // navigates back.
                    builder.SetPositiveButton(Texts.Ok, (senderAlert, args) =>
                    {
                        NavigateToLoginActivity();
                    });

                    AlertDialog dialog = builder.Create();
                    dialog.Show();
                }
            }
            catch (Exception ex)
            {
                Toast.MakeText(this, Texts.GeneralError, ToastLength.Short).Show();
                // Errors are tracked under the click handler's name, not this method's.
                AppCenterHelper.TrackError(nameof(SignUpActivity), nameof(Validation_Click), ex);
            }
            finally
            {
                // This runs as soon as the dialog is shown rather than when it closes, so the
                // button is enabled again while the dialog is still on screen.
                _SignUp_ProgressBar.Visibility = ViewStates.Invisible;
                _SignUp_ValidateBtn.Enabled = true;
            }
        }
    }
}
