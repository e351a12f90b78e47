/*
 * Drives the app on a phone through TestApp against the platform stub, covering opening the app,
 * connecting to a platform, password and SSO sign-in, password reset and account creation. Each
 * test makes its own TestApp in a using, on the default data file, on a copy with platform
 * settings changed by PlatformWith, or on a named data file. Most checks read the text that
 * Screen() returns, whose lines give the activity, the fragments, views as #id with their text or
 * image, and any toast, dialog or browser page. Some tests also read the stub's state through
 * ServerData. Connect comes before SignIn or any login-screen step, and the later steps of a test
 * build on the screen the earlier ones left.
 */
using System;
using System.IO;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DrateTix.Tests
{
    /// <summary>Jobs: open the app, connect it to a platform, sign in (password or SSO), reset a password, create an account.</summary>
    public class AccountTests
    {
        /// <summary>
        /// These are the toast lines as they appear in the screen text, and Assert.Contains matches
        /// them against it.
        /// </summary>
        const string IncorrectUrl = "toast: This address does not lead to a platform open to the app. Check it and try again.";
        const string IncorrectSession = "toast: Incorrect login or password.";
        const string NoInternet = "toast: No internet connection";

        // The platform's data file with some of its platform settings changed, in the temp folder.
        static string PlatformWith(string name, Action<JObject> change) =>
            TestApp.DataWith("account-" + name, data => change((JObject)data["Platform"]));

        /// <summary>
        /// Needs the login screen, so call it only after Connect. Unlike the other taps, which use
        /// ids, the email field is reached by the text:Email selector.
        /// </summary>
        static void ForgotPassword(TestApp app, string email)
        {
            app.Phone.Tap("loginForgetPasswordBtn");
            app.Phone.Type("text:Email", email);
            app.Phone.Dialog("Confirm");
        }

        /// <summary>
        /// Last and first name are fixed, so a call varies only the email and the two passwords.
        /// Each call submits the form once, so a test can resubmit it with new values.
        /// </summary>
        static void FillSignUp(TestApp app, string email, string password, string confirmation)
        {
            app.Phone.Type("signup_name_value_txt", "Durand");
            app.Phone.Type("signup_firstname_value_txt", "Anne");
            app.Phone.Type("signup_email_value_txt", email);
            app.Phone.Type("signup_pwd_value_txt", password);
            app.Phone.Type("signup_pwd_conf_value_txt", confirmation);
            app.Phone.Tap("signup_validate_btn");
        }

        // Job 1
        [Fact]
        public void OpenApp_ShowsTheUrlScreenThenSignInThenHomeAndARestartKeepsTheUserSignedIn()
        {
            // A restart after Connect lands on LoginActivity, so the address was kept but no
            // session was. A restart after SignIn with its default arguments lands on home, so the
            // session was kept too.
            using var app = new TestApp();
            Assert.Contains("activity: UrlVerificationActivity", app.Screen());
            app.Connect();
            app.Phone.Restart();
            Assert.Contains("activity: LoginActivity", app.Screen());
            app.SignIn();
            app.Phone.Restart();
            var home = app.Screen();
            Assert.Contains("fragments: HomePageFragment", home);
            Assert.Contains("#today_txt TextView \"DrateTix Groupe\"", home);
            Assert.Contains("*\"Home\"(menu_home)", home);
        }

        [Fact]
        public void OpenApp_PlatformDown_RefreshReopensOnceItAnswersAndResetReturnsToTheUrlScreen()
        {
            // While the server is stopped, the no-access screen names app.Url, and Refresh keeps
            // showing it. Refresh reaches home only once StartServer has run.
            using var app = new TestApp();
            app.Connect().SignIn();
            app.StopServer();
            app.Phone.Restart();
            Assert.Contains($"#txtPlatformNoAccess TextView \"The platform {app.Url} cannot be reached right now.", app.Screen());
            app.Phone.Tap("btnRefresh");
            Assert.Contains("activity: NoPlatformAccessActivity", app.Screen());
            app.StartServer();
            app.Phone.Tap("btnRefresh");
            Assert.Contains("fragments: HomePageFragment", app.Screen());

            // The server is started only after the restart, so the no-access screen is showing
            // while the platform answers again. Choosing the initial URL and confirming Yes
            // empties editText1, and the last restart shows that the address is gone.
            app.StopServer();
            app.Phone.Restart();
            app.StartServer();
            app.Phone.Tap("btnInitialUrl");
            app.Phone.Dialog("Yes");
            Assert.Contains("#editText1 EditText \"\"", app.Screen());
            app.Phone.Restart();
            Assert.Contains("activity: UrlVerificationActivity", app.Screen());
        }

        // Job 2
        [Fact]
        public void ConnectToPlatform_TakesUpperCaseAndATrailingSlashAndAppliesThePlatformTheme()
        {
            using var app = new TestApp();
            Assert.DoesNotContain("progress_url_verification", app.Screen());
            app.Phone.Type("editText1", app.Url.ToUpperInvariant() + "/");
            app.Phone.Tap("app_btnValidate");
            var login = app.Screen();
            Assert.Contains("activity: LoginActivity", login);
            Assert.Contains($"#loginResetUrl TextView \"{app.Url}\"", login);
            // The logo is expected as a file path under the app's data folder, so the platform's
            // theme image must have been saved on the phone.
            Assert.Contains("#loginImageView ImageView src=" + Path.Combine(app.DataDir, "Documents", "logo_color.png"), login);
            Assert.DoesNotContain("connectionProgressBar", login);
        }

        [Fact]
        public void ConnectToPlatform_NoPlatformMobileAppOffOrOffline_ShowsAToastAndStoresNothing()
        {
            // The platform here has IsMobileAppActive set to false. Port 1 stands for an address
            // where nothing answers, and it gets the same toast as the real platform with its app
            // turned off. Offline gives the no-internet toast instead. The empty field after the
            // restart shows that none of the three addresses was stored.
            using var app = new TestApp(PlatformWith("off", p => p["IsMobileAppActive"] = false));
            app.Phone.Type("editText1", "http://127.0.0.1:1");
            app.Phone.Tap("app_btnValidate");
            Assert.Contains(IncorrectUrl, app.Screen());
            app.Connect();
            Assert.Contains(IncorrectUrl, app.Screen());
            app.Phone.Offline(true);
            app.Connect();
            Assert.Contains(NoInternet, app.Screen());
            app.Phone.Offline(false);
            app.Phone.Restart();
            Assert.Contains("#editText1 EditText \"\"", app.Screen());
        }

        // Job 3
        [Fact]
        public void SignIn_EmptyOrWrongPasswordOrOffline_ShowsAToastAndStays()
        {
            // Connect returns the app, so SignIn chains onto it. An empty password gets the same
            // toast as a wrong one, and the screen stays on LoginActivity. The credentials that
            // work in other tests give the no-internet toast when the phone is offline.
            using var app = new TestApp();
            app.Connect().SignIn("jdupont", "");
            Assert.Contains(IncorrectSession, app.Screen());
            app.SignIn("jdupont", "jean2026!");
            var screen = app.Screen();
            Assert.Contains(IncorrectSession, screen);
            Assert.Contains("activity: LoginActivity", screen);
            app.Phone.Offline(true);
            app.SignIn();
            screen = app.Screen();
            Assert.Contains(NoInternet, screen);
            Assert.Contains("activity: LoginActivity", screen);
        }

        // Job 4
        [Fact]
        public void SsoChoice_CompanyAccountOpensTheSsoPageAndExternalOpensPasswordSignInWithBack()
        {
            // With both HasSSO and IntermediateLoginPage set, the choice screen comes first. Its
            // SSO button opens the platform's /sso/login page. Its platform button opens password
            // sign-in with a back button.
            using var app = new TestApp(PlatformWith("sso", p => { p["HasSSO"] = true; p["IntermediateLoginPage"] = true; }));
            app.Connect();
            Assert.Contains("activity: LoginChoiceActivity", app.Screen());
            app.Phone.Tap("loginChoiceSSOBtn");
            Assert.Contains($"browser: {app.Url}/sso/login", app.Screen());
            app.Phone.Tap("loginChoicePlatformBtn");
            Assert.Contains("#loginBackBtn ImageButton", app.Screen());
            app.SignIn();
            Assert.Contains("activity: MainActivity", app.Screen());
        }

        [Fact]
        public void SsoWithoutIntermediatePage_OpensTheSsoPageAtOnceAndExternalConnectForcesPasswordSignIn()
        {
            // With HasSSO alone, Connect opens the SSO page at once and the app stays on the URL
            // screen. Typing the address followed by /EXTERNALCONNECT/ gives password sign-in with
            // no browser and no back button. loginResetUrl shows plain app.Url, so the suffix is
            // not kept.
            using var app = new TestApp(PlatformWith("sso-direct", p => p["HasSSO"] = true));
            app.Connect();
            var screen = app.Screen();
            Assert.Contains("activity: UrlVerificationActivity", screen);
            Assert.Contains($"browser: {app.Url}/sso/login", screen);
            app.Phone.Type("editText1", app.Url + "/EXTERNALCONNECT/");
            app.Phone.Tap("app_btnValidate");
            screen = app.Screen();
            Assert.Contains("activity: LoginActivity", screen);
            Assert.DoesNotContain("browser:", screen);
            Assert.DoesNotContain("loginBackBtn", screen);
            Assert.Contains($"#loginResetUrl TextView \"{app.Url}\"", screen);
        }

        // Job 5
        [Fact]
        public void ForgottenPassword_ARegisteredEmailGetsTheSuccessToast()
        {
            // The PasswordMail stat carrying the email shows that the stub received the request,
            // in addition to the toast the app shows.
            using var app = new TestApp();
            app.Connect();
            ForgotPassword(app, "lea.martin@dratetix.test");
            Assert.Contains("toast: An email to reset your password has been sent.", app.Screen());
            Assert.Contains(app.ServerData.Stats, s => s.Kind == "PasswordMail" && s.Info == "lea.martin@dratetix.test");
        }

        [Fact]
        public void ForgottenPassword_UnknownMalformedOrOffline_ShowsTheMatchingToast()
        {
            // An unknown email, a malformed one and an offline attempt each get their own toast.
            // No PasswordMail stat is recorded for any of the three.
            using var app = new TestApp();
            app.Connect();
            ForgotPassword(app, "nobody@kb.example.org");
            Assert.Contains("toast: No account uses this e-mail address.", app.Screen());
            ForgotPassword(app, "john@");
            Assert.Contains("toast: The reset email could not be sent.", app.Screen());
            app.Phone.Offline(true);
            ForgotPassword(app, "lea.martin@dratetix.test");
            Assert.Contains(NoInternet, app.Screen());
            Assert.DoesNotContain(app.ServerData.Stats, s => s.Kind == "PasswordMail");
        }

        // Job 6
        [Fact]
        public void CreateAccount_ValidatesAndTheNewUserCanSignIn()
        {
            // Before any submit, no field error shows. After a valid submit, the dialog has an
            // empty title, and OK returns to the login screen. Signing in with the new email and
            // password reaches MainActivity.
            using var app = new TestApp();
            app.Connect();
            app.Phone.Tap("loginCreateUserBtn");
            Assert.DoesNotContain("_error_txt", app.Screen());
            FillSignUp(app, "anne.durand@dratetix.test", "Anne2026!", "Anne2026!");
            Assert.Contains("dialog: \"\" \"Your account is created, you can sign in.\"", app.Screen());
            app.Phone.Dialog("OK");
            Assert.Contains("activity: LoginActivity", app.Screen());
            app.SignIn("anne.durand@dratetix.test", "Anne2026!");
            Assert.Contains("activity: MainActivity", app.Screen());
        }

        [Fact]
        public void CreateAccount_EachFieldIsCheckedAndADifferentConfirmationSendsNothing()
        {
            // An empty submit must show the required errors for last name, email and confirmation.
            // The second fill uses an email already in the data and a password with no upper-case
            // letter, and the check image shows the last name now passes.
            using var app = new TestApp();
            app.Connect();
            app.Phone.Tap("loginCreateUserBtn");
            app.Phone.Tap("signup_validate_btn");
            var screen = app.Screen();
            Assert.Contains("#signup_name_error_txt TextView \"Last name is required\"", screen);
            Assert.Contains("#signup_email_error_txt TextView \"Email is required\"", screen);
            Assert.Contains("#signup_pwd_conf_error_txt TextView \"Please confirm your password\"", screen);

            FillSignUp(app, "jean.dupont@dratetix.test", "anne2026", "anne2026");
            screen = app.Screen();
            Assert.Contains("#signup_email_error_txt TextView \"This email is already in use.\"", screen);
            Assert.Contains("#signup_pwd_error_txt TextView \"The password needs at least 8 characters with an upper-case letter, a lower-case letter and a digit.\"", screen);
            Assert.Contains("#signup_name_status_img ImageView src=check_vert", screen);

            // A malformed email gets its own message. A valid email with a confirmation that
            // differs by one character shows the mismatch error and no dialog. The email is absent
            // from the stub's Users, so nothing was sent.
            FillSignUp(app, "anne@", "Anne2026!", "Anne2026?");
            Assert.Contains("#signup_email_error_txt TextView \"This email address is not valid.\"", app.Screen());
            FillSignUp(app, "anne.durand@dratetix.test", "Anne2026!", "Anne2026?");
            screen = app.Screen();
            Assert.Contains("#signup_pwd_conf_error_txt TextView \"The passwords do not match\"", screen);
            Assert.DoesNotContain("dialog:", screen);
            Assert.DoesNotContain(app.ServerData.Users, u => u.Email == "anne.durand@dratetix.test");
        }

        [Fact]
        public void CreateAccount_IsNotOfferedWhenThePlatformDoesNotAllowIt()
        {
            // With the starter.json data file, the login screen has no create-account button.
            using var app = new TestApp("starter.json");
            app.Connect();
            var login = app.Screen();
            Assert.Contains("activity: LoginActivity", login);
            Assert.DoesNotContain("loginCreateUserBtn", login);
        }
    }
}
