/*
 * Tests the profile tab end to end: account fields, password, platform and language pickers,
 * offline mode and its cache, tutorial and link rows, sign-out and account deletion. Most tests
 * start from OpenProfile on a fresh TestApp, sometimes with server data altered through DataWith.
 * They then drive app.Phone and check both the screen dump and the server's records, which they
 * read through User. Profile rows are addressed by their position in profile_RecyclerView, so the
 * index of a row depends on which sections the account sees. Cached reads the app's SQLite cache
 * straight from its data folder and polls, because the app fills that cache in the background.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DrateTix.Tests
{
    /// <summary>Jobs: the profile — account, password, platform, language, offline mode, tutorials, sign-out and account deletion.</summary>
    public class ProfileTests
    {
        /// <summary>
        /// Id of the profile list; rows are addressed as Profile + "[n]/child".
        /// </summary>
        const string Profile = "profile_RecyclerView";
        /// <summary>
        /// Empty-state line that profile, home and notifications show when offline mode is off and
        /// there is no network.
        /// </summary>
        const string NoInternet = "#emptystate_message_textview TextView \"Check your connection and try again.\"";

        /// <summary>
        /// Names the altered data set with a "profile-" prefix; change edits the server data as
        /// JSON before the app starts.
        /// </summary>
        static string DataWith(string name, Action<JObject> change) => TestApp.DataWith("profile-" + name, change);

        // Signs in, closes the home themes tutorial of a first home load and opens the Profile tab.
        static TestApp OpenProfile(TestApp app, string login, string password)
        {
            // closeBtn is tapped once without a check, because a first home load is expected to
            // show the themes tutorial.
            app.Connect().SignIn(login, password);
            app.Phone.Tap("closeBtn");
            app.Phone.Tap("menu_profile");
            return app;
        }

        /// <summary>
        /// Single throws unless exactly one server account has the login, so a mistyped login fails
        /// the test at once.
        /// </summary>
        static PlatformServer.Account User(TestApp app, string login) => app.ServerData.Users.Single(u => u.Login == login);

        static void ChangePassword(TestApp app, string old, string @new, string confirmation)
        {
            // Row 5's edit button opens the password dialog; Confirm sends the three fields as
            // typed.
            app.Phone.Tap(Profile + "[5]/editButton");
            app.Phone.Type("text:Current password", old);
            app.Phone.Type("text:New password", @new);
            app.Phone.Type("text:Confirm the new password", confirmation);
            app.Phone.Dialog("Confirm");
        }

        // Posts of one view (IsHome, IsBookmarked, IsNotification) in the app's SQLite cache; the app fills it in the background.
        static int Cached(TestApp app, string view, int atLeast = 0)
        {
            // The cache file sits under the app's Documents folder.
            var path = Path.Combine(app.DataDir, "Documents", "DrateTixSQLite.db3");
            for (int i = 0; ; i++)
            {
                int n = 0;
                // A file that is not yet created counts as zero posts.
                if (File.Exists(path))
                    using (var db = new SQLite.SQLiteConnection(path, SQLite.SQLiteOpenFlags.ReadOnly))
                        n = db.ExecuteScalar<int>("SELECT count(*) FROM [Post] WHERE [" + view + "] = 1");
                // Returns once the count reaches atLeast, or after 51 reads about 200 ms apart.
                // For example, Cached(app, "IsHome", 4) keeps polling while 2 posts are cached,
                // and if 4 never arrive it returns 2 so the assertion fails. With the default of
                // zero the first read is returned.
                if (n >= atLeast || i == 50) return n;
                Thread.Sleep(200);
            }
        }

        // Job 1
        [Fact]
        public void AccountDetails_NamesSavedOnLeavingTheFieldOrDoneAreOnTheServerAndShownAfterRefresh()
        {
            using var app = OpenProfile(new TestApp(), "lmartin", "Lea2026!x");
            var screen = app.Screen();
            Assert.Contains("#textViewHeader TextView \"My account\"", screen);
            Assert.Contains("#edittext EditText \"Léa\"", screen);
            Assert.Contains("#edittext EditText \"lea.martin@dratetix.test\"", screen);

            // Typing the first name and then tapping the next field saves it when focus leaves;
            // Done saves the last name.
            app.Phone.Type(Profile + "[2]/edittext", "Léana");
            app.Phone.Tap(Profile + "[3]/edittext");
            app.Phone.Type(Profile + "[3]/edittext", "Martin-Roy");
            app.Phone.Done(Profile + "[3]/edittext");
            // A restart and a pull-to-refresh reload the fields from the server, and the server
            // record is also checked directly.
            app.Phone.Restart();
            app.Phone.Tap("menu_profile");
            app.Phone.Refresh("profile_swipeContainer");
            screen = app.Screen();
            Assert.Contains("#edittext EditText \"Léana\"", screen);
            Assert.Contains("#edittext EditText \"Martin-Roy\"", screen);
            Assert.Equal("Léana", User(app, "lmartin").FirstName);
        }

        [Fact]
        public void AccountDetails_AnInvalidEmailIsNotSentAndATakenOneShowsTheServerMessageOnce()
        {
            using var app = OpenProfile(new TestApp(), "lmartin", "Lea2026!x");
            // "a@b" is rejected in the app: leaving the field shows no toast and the server keeps
            // the old e-mail.
            app.Phone.Type(Profile + "[4]/edittext", "a@b");
            app.Phone.Tap(Profile + "[2]/edittext");
            Assert.DoesNotContain("toast:", app.Screen());
            Assert.Equal("lea.martin@dratetix.test", User(app, "lmartin").Email);

            // A refresh binds the fields again: a change is still sent once.
            app.Phone.Refresh("profile_swipeContainer");
            // An address that another account uses is sent, and the server's refusal shows as a
            // toast; the newline makes the match end at the toast line.
            app.Phone.Type(Profile + "[4]/edittext", "jean.dupont@dratetix.test");
            app.Phone.Done(Profile + "[4]/edittext");
            Assert.Contains("toast: This e-mail address is already used.\n", app.Screen());
            // The next change names the same account, with the e-mail it has saved.
            app.Phone.Type(Profile + "[3]/edittext", "Martin-Roy");
            app.Phone.Done(Profile + "[3]/edittext");
            Assert.DoesNotContain("Unknown user.", app.Screen());
            // The other account's first name is unchanged, so the later change did not land on the
            // account that owns the taken address.
            Assert.Equal("Jean", User(app, "jdupont").FirstName);
            app.Phone.Refresh("profile_swipeContainer");
            // After a refresh the field shows the e-mail still saved on the server.
            Assert.Contains("#edittext EditText \"lea.martin@dratetix.test\"", app.Screen());
        }

        // Job 2
        [Fact]
        public void Password_ChangedInTheDialog_TheNewOneSignsInAndTheOldOneNoLonger()
        {
            using var app = OpenProfile(new TestApp(), "jdupont", "Jean2026!");
            // The password row shows a mask rather than the password.
            Assert.Contains("#passwordTextView TextView \"*****\"", app.Screen());
            ChangePassword(app, "Jean2026!", "Jean2027!", "Jean2027!");
            Assert.Contains("toast: Your password has been changed.", app.Screen());

            // For this account, sign-out is row 17 once the list is scrolled.
            app.Phone.Scroll(Profile);
            app.Phone.Tap(Profile + "[17]/btnDisconnection");
            app.Phone.Dialog("Yes");
            // The old password is refused, and the new one reaches the main activity.
            app.SignIn("jdupont", "Jean2026!");
            Assert.Contains("toast: Incorrect login or password.", app.Screen());
            app.SignIn("jdupont", "Jean2027!");
            Assert.Contains("activity: MainActivity", app.Screen());
        }

        [Fact]
        public void Password_MismatchOrBlankFieldsSendNothing_AWrongOldOrWeakNewOneShowsTheServerMessage()
        {
            using var app = OpenProfile(new TestApp(), "jdupont", "Jean2026!");
            // A mismatched confirmation and a pair of blanks fail in the app before anything is
            // sent; an empty current password has its own message.
            ChangePassword(app, "Jean2026!", "Jean2027!", "Jean2027?");
            Assert.Contains("toast: The new passwords are empty or do not match.", app.Screen());
            ChangePassword(app, "Jean2026!", " ", " ");
            Assert.Contains("toast: The new passwords are empty or do not match.", app.Screen());
            ChangePassword(app, "", "Jean2027!", "Jean2027!");
            Assert.Contains("toast: Please enter your current password.", app.Screen());
            // No password change reached the server.
            Assert.Null(User(app, "jdupont").PasswordChanged);

            // A wrong current password and a too-short new one reach the server, whose messages
            // show; the stored password stays the same.
            ChangePassword(app, "Wrong2026!", "Jean2027!", "Jean2027!");
            Assert.Contains("toast: The old password is wrong.", app.Screen());
            ChangePassword(app, "Jean2026!", "short", "short");
            Assert.Contains("toast: The password needs at least 8 characters", app.Screen());
            Assert.Equal("Jean2026!", User(app, "jdupont").Password);
        }

        // Job 3
        [Fact]
        public void SwitchPlatform_PickingAnotherReloadsHomeMenuAndNotifications_PickingTheCurrentDoesNothing()
        {
            using var app = OpenProfile(new TestApp(), "admin", "Admin2026!");
            // The asterisk marks the selected spinner entry; here the first entry is current.
            Assert.Contains("#spinner Spinner *\"Groupe\" \"Filiale Industrie\"", app.Screen());
            // Picking the current platform keeps the profile on screen.
            app.Phone.Pick(Profile + "[7]/spinner", 0);
            Assert.Contains("fragments: ProfileFragment", app.Screen());

            // Picking the other platform reloads the app on Home with that platform's empty feed.
            app.Phone.Pick(Profile + "[7]/spinner", 1);
            var home = app.Screen();
            Assert.Contains("fragments: HomePageFragment", home);
            Assert.DoesNotContain("Closing guide 2026", home);
            Assert.Contains("There are no posts to show yet.", home);
            // The cache kept no post of the other platform.
            app.Phone.Offline(true);
            app.Phone.Refresh("list_container");
            Assert.DoesNotContain("Closing guide 2026", app.Screen());
            app.Phone.Offline(false);
            // The menu and notifications show the new platform's content.
            app.Phone.Tap("menu_more_settings");
            Assert.Contains("\"Sécurité au travail\"", app.Screen());
            app.Phone.Tap("menu_notification");
            app.Phone.Tap("closeBtn");
            Assert.Contains("\"Procédure en cas d'incident chimique\"", app.Screen());
            app.Phone.Tap("menu_profile");
            Assert.Contains("#spinner Spinner \"Groupe\" *\"Filiale Industrie\"", app.Screen());
            // The server records the chosen platform.
            Assert.Equal(2, User(app, "admin").CurrentTopic);
        }

        // Job 4
        [Fact]
        public void Language_PickingFrenchRestartsInFrench_LabelsDatesContentAndTutorialImagesFollow()
        {
            // Two posts get a date three hours back in local time, so Home shows a relative date
            // that the language switch must render again.
            var recent = DateTime.Now.AddHours(-3).ToString("yyyy-MM-ddTHH:mm:ss");
            using var app = OpenProfile(new TestApp(DataWith("recent", d =>
            {
                foreach (var p in d["Posts"].Where(p => (int)p["Id"] == 100 || (int)p["Id"] == 120)) p["Date"] = recent;
            })), "jdupont", "Jean2026!");
            app.Phone.Tap("menu_home");
            Assert.Contains("#no_top_card_date TextView \"About 3 hour(s) ago\"", app.Screen());
            app.Phone.Tap("menu_profile");
            app.Phone.Scroll(Profile);
            Assert.Contains("#spinner Spinner \"Français\" *\"English\"", app.Screen());

            // Entry 0 is French; picking it restarts the app on Home with French labels, a French
            // relative date and French post content.
            app.Phone.Pick(Profile + "[9]/spinner", 0);
            var home = app.Screen();
            Assert.Contains("#list_title_category_txt TextView \"À la une\"", home);
            Assert.Contains("#no_top_card_date TextView \"Il y a 3 heure(s) environ\"", home);
            Assert.Contains("\"Guide de clôture comptable 2026\"", home);
            Assert.DoesNotContain("Closing guide 2026", home);
            // The cache kept no post of the other language.
            app.Phone.Offline(true);
            app.Phone.Refresh("list_container");
            Assert.DoesNotContain("Closing guide 2026", app.Screen());
            app.Phone.Offline(false);

            app.Phone.Tap("menu_profile");
            app.Phone.Scroll(Profile);
            Assert.Contains("#tvSectionLabel AppCompatTextView \"MES INFORMATIONS\"", app.Screen());
            // Picking French again, now the current language, keeps the profile on screen.
            app.Phone.Pick(Profile + "[9]/spinner", 0);
            Assert.Contains("fragments: ProfileFragment", app.Screen());
            app.Phone.Tap(Profile + "[12]/text");
            // The appended newline makes the match end right after the image name, so only the
            // unsuffixed image passes, unlike the _en images shown in English.
            Assert.Contains("#tutoItemImageView ImageView src=notifications_tuto_1\n", app.Screen() + "\n");
        }

        [Fact]
        public void Language_ThaiDatesStillLetAPasswordChangedElsewhereEndTheSessionOnRestart()
        {
            // A third language entry is added to the server data; spinner index 2 selects it.
            using var app = OpenProfile(new TestApp(DataWith("thai", d =>
                ((JArray)d["Languages"]).Add(new JObject { ["Id"] = 3, ["Code"] = "th", ["Label"] = "ไทย" }))), "jdupont", "Jean2026!");
            app.Phone.Scroll(Profile);
            app.Phone.Pick(Profile + "[9]/spinner", 2);
            // The server marks the password as changed after the session started, and on restart
            // the app, running in that language, goes back to sign-in.
            User(app, "jdupont").PasswordChanged = DateTime.Now;
            app.Phone.Restart();
            Assert.Contains("activity: LoginActivity", app.Screen());
        }

        // Job 5
        [Fact]
        public void OfflineMode_HomeBookmarksNotificationsAndTheirPostsOpenFromTheCache_SwitchingItOffDropsIt()
        {
            using var app = OpenProfile(new TestApp(), "jdupont", "Jean2026!");
            app.Phone.Scroll(Profile);
            // Offline mode starts switched on for this account.
            Assert.Contains("#lable TextView \"OFFLINE MODE\"\n      #customSwitch Switch on", app.Screen());
            // Opening row 15 and the notifications tab loads those views so the cache fills.
            app.Phone.Tap(Profile + "[15]/text");
            app.Phone.Tap("menu_notification");
            app.Phone.Tap("closeBtn");
            // Waits for at least 4 home posts, exactly 2 bookmarks and at least 1 notification in
            // the cache; && skips the later waits once one fails.
            Assert.True(Cached(app, "IsHome", 4) >= 4 && Cached(app, "IsBookmarked", 2) == 2 && Cached(app, "IsNotification", 1) >= 1);

            // Without network, notifications, Home, the row-1 list and a post opened from it all
            // come from the cache.
            app.Phone.Offline(true);
            app.Phone.Refresh("fragment_notification_swipeRefreshLayoutoptions");
            Assert.Contains("\"Réforme de la TVA : ce qui change\"", app.Screen());
            app.Phone.Tap("menu_home");
            app.Phone.Refresh("list_container");
            Assert.Contains("#title TextView \"Closing guide 2026\"", app.Screen());
            app.Phone.Tap("menu_profile");
            app.Phone.Refresh("profile_swipeContainer");
            app.Phone.Tap(Profile + "[1]/text");
            Assert.Contains("\"Migration vers le cloud : bilan\"", app.Screen());
            app.Phone.Tap("text:Migration vers le cloud : bilan");
            var post = app.Screen();
            Assert.Contains("#APF_PostTitleTextView TextView \"Migration vers le cloud : bilan\"", post);
            Assert.Contains("#APF_PostHeaderTextView TextView \"Un an après, les résultats de la migration.\"", post);

            // Started again without network, the app opens on its cache; back online a refresh brings the platform.
            app.Phone.Restart();
            var home = app.Screen();
            Assert.Contains("activity: MainActivity", home);
            Assert.Contains("#title TextView \"Closing guide 2026\"", home);
            // Row 3 of the home list opens from the cache while the app is still offline.
            app.Phone.Tap("home_fragment_main_recyclerview[3]/title");
            Assert.Contains("#APF_PostTitleTextView TextView \"Closing guide 2026\"", app.Screen());
            // Back online, a refresh shows the server's English feed header.
            app.Phone.Offline(false);
            app.Phone.Back();
            app.Phone.Refresh("list_container");
            Assert.Contains("#list_title_category_txt TextView \"On top\"", app.Screen());
            app.Phone.Tap("menu_profile");
            app.Phone.Refresh("profile_swipeContainer");
            app.Phone.Scroll(Profile);
            // Turning offline mode off empties all three cached views; Cached reads once here, so
            // they must already be cleared.
            app.Phone.Check(Profile + "[10]/customSwitch", false);
            Assert.Equal(0, Cached(app, "IsHome") + Cached(app, "IsBookmarked") + Cached(app, "IsNotification"));
        }

        [Fact]
        public void OfflineMode_Off_AirplaneModeShowsNoInternetEmptyStatesAndNoCrash()
        {
            // With offline mode off and no network, each tab's refresh shows the no-internet
            // state, the app URL line stays, and a restart opens on the empty state without an
            // error.
            using var app = OpenProfile(new TestApp(), "jdupont", "Jean2026!");
            app.Phone.Scroll(Profile);
            app.Phone.Check(Profile + "[10]/customSwitch", false);
            app.Phone.Offline(true);
            app.Phone.Refresh("profile_swipeContainer");
            var profile = app.Screen();
            Assert.Contains(NoInternet, profile);
            Assert.Contains("#applicationUrlAndVersionNumberTxtV TextView \"" + app.Url, profile);
            app.Phone.Tap("menu_home");
            app.Phone.Refresh("list_container");
            Assert.Contains(NoInternet, app.Screen());
            app.Phone.Tap("menu_notification");
            app.Phone.Tap("closeBtn");
            app.Phone.Refresh("fragment_notification_swipeRefreshLayoutoptions");
            Assert.Contains(NoInternet, app.Screen());
            app.Phone.Restart();
            var home = app.Screen();
            Assert.Contains(NoInternet, home);
            Assert.DoesNotContain("app error", home);
        }

        [Fact]
        public void OfflineMode_ABookmarkPushedOutOfTheTwentyHomePostsKeptStaysInTheBookmarks()
        {
            // 21 English posts on the home page; the oldest, bookmarked, is the one past the 20 kept.
            using var app = OpenProfile(new TestApp(DataWith("home-overflow", d =>
            {
                // Every post is put in one language, and two clones of post 103 with new ids and
                // later dates are added, pushing the oldest post past the kept ones.
                foreach (var p in d["Posts"]) p["Lang"] = 2;
                for (int i = 0; i < 2; i++)
                {
                    var post = d["Posts"].First(p => (int)p["Id"] == 103).DeepClone();
                    post["Id"] = 140 + i;
                    post["Date"] = "2026-12-1" + (5 + i) + "T09:00:00";
                    ((JArray)d["Posts"]).Add(post);
                }
                ((JArray)d["Bookmarks"]).Add(new JObject { ["Id"] = 3, ["User"] = 2, ["Post"] = 114, ["Date"] = "2026-12-12T08:00:00" });
            })), "jdupont", "Jean2026!");
            app.Phone.Scroll(Profile);
            // The row-15 list loads the three bookmarks into the cache before Home is scrolled.
            app.Phone.Tap(Profile + "[15]/text");
            Assert.Equal(3, Cached(app, "IsBookmarked", 3));
            app.Phone.Tap("menu_home");
            // Three scrolls load further pages; the home cache stops at 20 posts while the
            // bookmark count stays at 3.
            for (int i = 0; i < 3; i++)
                app.Phone.Scroll("home_fragment_main_recyclerview");
            Assert.Equal(20, Cached(app, "IsHome", 20));
            Assert.Equal(3, Cached(app, "IsBookmarked", 3));

            // Offline, the bookmark list still shows the bookmarked post that fell out of the home
            // cache.
            app.Phone.Offline(true);
            app.Phone.Tap("menu_profile");
            app.Phone.Refresh("profile_swipeContainer");
            app.Phone.Tap(Profile + "[1]/text");
            Assert.Contains("\"Webinaire : lire un bilan\"", app.Screen());
        }

        // Job 6
        [Fact]
        public void Tutorials_PrivacyPolicyAndAppInfo_RowsOpenTheirPagesAndTheBrowser()
        {
            using var app = OpenProfile(new TestApp(), "jdupont", "Jean2026!");
            app.Phone.Scroll(Profile);
            var rows = app.Screen();
            // The info line shows the server URL and the app version, split by an escaped newline
            // in the dump.
            Assert.Contains("#applicationUrlAndVersionNumberTxtV TextView \"" + app.Url + "\\nVersion 1.0.0.0\"", rows);
            // This account has no "New post" row.
            Assert.DoesNotContain("\"New post\"", rows);

            // Row 12 opens the notifications tutorial with English images; swiping shows a second
            // page that has no title text.
            app.Phone.Tap(Profile + "[12]/text");
            Assert.Contains("#tutoItemImageView ImageView src=notifications_tuto_1_en", app.Screen());
            app.Phone.Swipe("viewpagerId", true);
            var page = app.Screen();
            Assert.Contains("#tutoItemImageView ImageView src=notifications_tuto_2_en", page);
            Assert.DoesNotContain("tutoItemTitleTextView", page);
            app.Phone.Tap("closeBtn");
            // Row 13 opens the themes tutorial.
            app.Phone.Tap(Profile + "[13]/text");
            Assert.Contains("#tutoItemImageView ImageView src=thematics_tuto_1_en", app.Screen());
            app.Phone.Tap("closeBtn");

            // Row 16 opens the server's privacy page in the browser.
            app.Phone.Tap(Profile + "[16]/text");
            Assert.Contains("browser: " + app.Url + "/Medias/pages/privacy.html", app.Screen());
        }

        [Fact]
        public void Tutorials_WithoutAServerLinkThePrivacyPolicyOpensTheVendorPage_StarterHasNoTutorialRows()
        {
            // With every language's PrivacyLink null, the privacy row opens a fixed vendor page;
            // for this account it is row 18, after a "New post" row.
            using (var app = OpenProfile(new TestApp(DataWith("nolink", d => { foreach (var l in d["Languages"]) l["PrivacyLink"] = null; })), "lmartin", "Lea2026!x"))
            {
                app.Phone.Scroll(Profile);
                Assert.Contains("#text TextView \"New post\"", app.Screen());
                app.Phone.Tap(Profile + "[18]/text");
                Assert.Contains("browser: https://www.vendor.example/en/platform-privacy-policy/", app.Screen());
            }
            // The starter data set signs in with no tutorial, and its profile lacks the tutorials,
            // platforms and offline sections.
            using (var app = new TestApp("starter.json"))
            {
                app.Connect().SignIn("starter", "Starter2026!");
                Assert.DoesNotContain("TutorialFragment", app.Screen());
                app.Phone.Tap("menu_profile");
                app.Phone.Scroll(Profile);
                var rows = app.Screen();
                Assert.Contains("#lable TextView \"LANGUAGES\"", rows);
                Assert.DoesNotContain("TUTORIALS", rows);
                Assert.DoesNotContain("MY PLATFORMS", rows);
                Assert.DoesNotContain("OFFLINE MODE", rows);
            }
        }

        // Job 7
        [Fact]
        public void SignOutAndDeleteAccount_ConfirmedOnly_SignOutClearsTheUserAndADeletedAccountCannotSignIn()
        {
            using var app = OpenProfile(new TestApp(), "lmartin", "Lea2026!x");
            app.Phone.Scroll(Profile);
            // Sign-out asks first, and No keeps the profile on screen.
            app.Phone.Tap(Profile + "[19]/btnDisconnection");
            Assert.Contains("dialog: \"Sign out\" \"Do you really want to sign out?\"", app.Screen());
            app.Phone.Dialog("No");
            Assert.Contains("fragments: ProfileFragment", app.Screen());
            app.Phone.Tap(Profile + "[19]/btnDisconnection");
            // Yes returns to sign-in with the login filled in, removes the user id from
            // preferences and empties the home cache.
            app.Phone.Dialog("Yes");
            Assert.Contains("#loginUserEditText EditText \"lmartin\"", app.Screen());
            Assert.DoesNotContain("\"UserId\"", File.ReadAllText(Path.Combine(app.DataDir, "preferences.json")));
            Assert.Equal(0, Cached(app, "IsHome"));

            app.SignIn("lmartin", "Lea2026!x");
            app.Phone.Tap("menu_profile");
            app.Phone.Scroll(Profile);
            // Deletion asks first: Cancel leaves the server account in place, while Delete marks
            // it deleted and returns to sign-in, where the old credentials then fail.
            app.Phone.Tap(Profile + "[20]/btnDeleteMyAccount");
            app.Phone.Dialog("Cancel");
            Assert.False(User(app, "lmartin").Deleted);
            app.Phone.Tap(Profile + "[20]/btnDeleteMyAccount");
            app.Phone.Dialog("Delete");
            Assert.Contains("activity: LoginActivity", app.Screen());
            app.SignIn("lmartin", "Lea2026!x");
            Assert.Contains("toast: Incorrect login or password.", app.Screen());
        }

        [Fact]
        public void SignOut_OnAnSsoPlatform_ReturnsToTheSignInChoiceWithTheBundledTheme()
        {
            // The platform gets SSO with a sign-in choice page, so the app starts on that choice
            // screen.
            using var app = new TestApp(DataWith("sso", d => { d["Platform"]["HasSSO"] = true; d["Platform"]["IntermediateLoginPage"] = true; }));
            app.Connect();
            app.Phone.Tap("loginChoicePlatformBtn");
            app.SignIn();
            app.Phone.Tap("closeBtn");
            app.Phone.Tap("menu_profile");
            // The signed-in platform's color is stored in preferences; after sign-out the choice
            // screen returns and the stored color is the bundled one.
            Assert.Contains("\"MainAndroidColor\":\"#1E5AA8\"", File.ReadAllText(Path.Combine(app.DataDir, "preferences.json")));
            app.Phone.Scroll(Profile);
            app.Phone.Tap(Profile + "[17]/btnDisconnection");
            app.Phone.Dialog("Yes");
            Assert.Contains("activity: LoginChoiceActivity", app.Screen());
            Assert.Contains("\"MainAndroidColor\":\"#00355e\"", File.ReadAllText(Path.Combine(app.DataDir, "preferences.json")));
        }
    }
}
