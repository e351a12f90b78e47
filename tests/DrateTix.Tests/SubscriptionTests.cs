/*
 * Drives the signed-in app on the device runner with typed commands against the test's own
 * platform server, then checks both the screen text and what the server stored. SignedIn builds a
 * TestApp, connects and signs in. Every later step goes through Run, which fails the test at the
 * first refused command and returns the screen after the last one. Publish adds new posts through
 * an API client aimed at the same server URL, so they reach the feed as notifications. Eventually
 * polls server state for push-token changes the app sends without waiting, and each test disposes
 * its own TestApp.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DrateTix.Core.Helpers;
using DrateTix.DataAccess;
using KBSuite.ApiMobileDTO;
using Xunit;

namespace DrateTix.Tests
{
    /// <summary>Jobs: subscriptions, the notifications feed and its badge, managing subscriptions, push registration.</summary>
    public class SubscriptionTests
    {
        /// <summary>
        /// View ids of the notifications list and the subscriptions list. Tests address a row as
        /// id, then index, then child id: Feed + "[0]/recycler_header_ImageBtn" is the header
        /// button in the feed's first row.
        /// </summary>
        const string Feed = "fragment_notification_recyclerview";
        const string Subs = "subscriptionsRecyclerView";

        // The app signed in (jdupont: one subscription, tag Finance; admin: Produits, Incidents of the other topic,
        // an inactive search), past the first tutorial.
        static TestApp SignedIn(string login = "jdupont", string password = "Jean2026!")
        {
            // Each call starts a new server and a new device data folder, and the caller owns the
            // app and must dispose it.
            var app = new TestApp();
            app.Connect().SignIn(login, password);
            // Goes through Run, so a missing closeBtn fails here rather than at the test's first
            // tap.
            Run(app, "tap closeBtn");
            return app;
        }

        // Runs device commands as a user types them; a command the screen refuses fails the test.
        static string Run(TestApp app, params string[] lines)
        {
            // Commands run in order, and Phone.Run returns null for an accepted one. Assert.Null
            // throws on the first other result, so the lines after it never run.
            foreach (var line in lines)
                Assert.Null(app.Phone.Run(line));
            // The screen is read once, after the last command; with no lines it is just the
            // current screen.
            return app.Screen();
        }

        // A client of the test's server, as the app builds them.
        static T Client<T>(TestApp app) where T : ApiClientBase, new()
        {
            var client = new T();
            // The client points at app.Url and uses the same cache path as the app's Settings.
            client.Init(app.Url, "<API_LOGIN>", "<API_PASSWORD>", 10, Settings.LocalPathCacheDb, null);
            return client;
        }

        // The admin publishes n posts on tag Finance (French, first topic): each notifies jdupont's subscription.
        static void Publish(TestApp app, int n)
        {
            // With n = 3 this posts "Note 1", "Note 2" and "Note 3". .Result blocks until the
            // server answers, and NotNull fails the test when no id comes back.
            for (int i = 1; i <= n; i++)
                Assert.NotNull(Client<ApiClientPost>(app).SuggestPost(new PostSuggest { Title = "Note " + i, Text = "<p>note</p>", UserId = 1, LanguageId = 1, GlobalTopicId = 1, TagsIds = new List<int> { 20 }, Type = PostSuggestType.Upload }).Result);
        }

        // A token's delete is sent without being awaited by the app: the server gets it a moment later.
        static void Eventually(Func<bool> condition)
        {
            // Polls up to 50 times, 100 ms apart, so about five seconds in all; a condition that
            // is already true returns without sleeping.
            for (int i = 0; i < 50 && !condition(); i++)
                Thread.Sleep(100);
            // Checked once more after the loop, so the latest state decides the assert.
            Assert.True(condition());
        }

        /// <summary>
        /// Taps the notifications tab, then closeBtn, as SignedIn does for the main screen.
        /// </summary>
        static void OpenFeed(TestApp app) => Run(app, "tap menu_notification", "tap closeBtn");

        [Fact]
        public void SubscribesToACategoryATagAndASearchThenUnsubscribesAndSubscribesAgain()
        {
            using var app = SignedIn();
            // Opens the first category from settings. Its button reads Subscribe before
            // subscribing and Unsubscribe after, each time the category is opened.
            Run(app, "tap menu_more_settings", "tap recyclerView[0]/actionBtn");
            Assert.Contains("#btnSubscribe TextView \"Subscribe\"", app.Screen());
            Assert.Contains("toast: You are now subscribed to this category.", Run(app, "tap btnSubscribe"));
            Run(app, "tap recyclerView[0]/actionBtn");
            Assert.Contains("#btnSubscribe TextView \"Unsubscribe\"", app.Screen());
            Assert.Contains("toast: You are no longer subscribed to this category.", Run(app, "tap btnSubscribe"));
            // Both taps run in one Run: reopen and subscribe again, so the category is subscribed
            // for the list check at the end.
            Assert.Contains("toast: You are now subscribed to this category.", Run(app, "tap recyclerView[0]/actionBtn", "tap btnSubscribe"));

            // Reaches a tag through a category's menu and its all-posts list, then toggles its
            // subscription three times, ending subscribed.
            Run(app, "tap recyclerView[1]/label", "tap menuItemRecylerView[2]/recycler_cell_menuItem_tag_label",
                "tap menuItemRecylerView[1]/recycler_cell_menuItem_seeAllPosts_label", "tap actionBtn");
            Assert.Contains("toast: You are now subscribed to this tag.", Run(app, "tap btnSubscribe"));
            Assert.Contains("toast: You are no longer subscribed to this tag.", Run(app, "tap actionBtn", "tap btnSubscribe"));
            Assert.Contains("toast: You are now subscribed to this tag.", Run(app, "tap actionBtn", "tap btnSubscribe"));
            // A tag opened from a post shows the user's subscription when it is opened again.
            Run(app, "tap menu_home", "tap home_fragment_main_recyclerview[3]/title", "tap text:Comptabilité", "tap actionBtn");
            Assert.Contains("toast: You are now subscribed to this tag.", Run(app, "tap btnSubscribe"));
            // Going back and reopening the same tag shows Unsubscribe, so the subscription is
            // shown again on reopening.
            Assert.Contains("#btnSubscribe TextView \"Unsubscribe\"", Run(app, "back", "tap text:Comptabilité", "tap actionBtn"));
            Run(app, "tap btnClose");

            // Searches "mobile"; row 1 of the results offers a subscription to that search.
            Run(app, "tap menu_search", "tap searchHeaderEditText", "type SearchOpened_Recycler[0]/searchEdt mobile", "done SearchOpened_Recycler[0]/searchEdt");
            Assert.Contains("\"SUBSCRIBE TO \"mobile\"\"", app.Screen());
            // The dialog field is addressed by its current text "mobile" and gets the label
            // "Mobile news". The row then shows the label instead of the query.
            Run(app, "tap SearchResultFragment_RecyclerView[1]/ViewHolder_SearchResult_Subscription_Text", "type text:mobile Mobile news", "dialog Confirm");
            Assert.Contains("\"SUBSCRIBED \"Mobile news\"\"", app.Screen());

            // The subscriptions screen lists the account's existing Finance subscription plus the
            // three made here; the checks go by label, not by order.
            var subs = Run(app, "tap menu_notification", "tap closeBtn", "tap " + Feed + "[0]/recycler_header_ImageBtn");
            foreach (var label in new[] { "Mobile news", "Logiciels", "Métiers", "Finance" })
                Assert.Contains("#subscriptionIsRead TextView \"" + label + "\"", subs);
        }

        [Fact]
        public void ASearchSubscriptionIsSentOnlyWithALabelAndItsRowTurnsAlertsOffAndOn()
        {
            using var app = SignedIn();
            Run(app, "tap menu_search", "tap searchHeaderEditText", "type SearchOpened_Recycler[0]/searchEdt mobile", "done SearchOpened_Recycler[0]/searchEdt");
            const string row = "tap SearchResultFragment_RecyclerView[1]/ViewHolder_SearchResult_Subscription_Text";
            // Two spaces as the label: Confirm with a blank label leaves the row unsubscribed.
            Run(app, row, "type text:mobile  ", "dialog Confirm");
            Assert.Contains("\"SUBSCRIBE TO \"mobile\"\"", app.Screen());
            // Cancel sends nothing either, so the server holds no search subscription for user 2,
            // the signed-in account.
            Run(app, row, "dialog Cancel");
            Assert.DoesNotContain(app.ServerData.Subscriptions, s => s.Kind == "Search" && s.User == 2);

            Run(app, row, "type text:mobile Mobile news", "dialog Confirm");
            // Assert.Single also fails on duplicates, so one Confirm makes exactly one
            // subscription.
            var sub = Assert.Single(app.ServerData.Subscriptions, s => s.Kind == "Search" && s.User == 2);
            Assert.Equal(("mobile", "Mobile news", true), (sub.Search, sub.Label, sub.Active));
            // sub is kept and read again after each tap, so these checks see changes to that same
            // stored object. A tap on a subscribed row turns its alerts off and shows SUBSCRIBE TO
            // again, and the next tap turns them back on.
            Assert.Contains("\"SUBSCRIBE TO \"mobile\"\"", Run(app, row));
            Assert.False(sub.Active);
            Assert.Contains("\"SUBSCRIBED \"Mobile news\"\"", Run(app, row));
            Assert.True(sub.Active);

            // Offline, the tap is refused with a toast and Active stays as it was.
            Assert.Contains("toast: No internet connection", Run(app, "offline on", row));
            Assert.True(sub.Active);
        }

        [Fact]
        public void TheFeedListsTheSubscriptionsPostsPageByPageAndOpeningItClearsTheBadges()
        {
            using var app = SignedIn();
            // Ten new posts, so "Note 10" is the latest.
            Publish(app, 10);
            // Leaving home and coming back shows the count the app fetched, both in the tab title
            // and as the badge.
            var home = Run(app, "tap menu_search", "tap menu_home");
            Assert.Contains("\"Notifications\"(menu_notification)[17]", home);
            Assert.Contains("badge: 17", home);

            var feed = Run(app, "tap menu_notification", "tap closeBtn");
            // The title is followed by a space and no count: opening the feed clears both badges.
            Assert.Contains("\"Notifications\"(menu_notification) ", feed);
            Assert.Contains("badge: 0", feed);
            Assert.Contains("#recycler_header_txtHeader AppCompatTextView \"Notifications\"", feed);
            Assert.Contains("\"Note 10\"", feed);
            // An older post is not on the first page. Scrolling to the end twice loads the later
            // pages until all 18 rows are in.
            Assert.DoesNotContain("Charte du télétravail", feed);
            feed = Run(app, "scroll " + Feed + " end", "scroll " + Feed + " end");
            Assert.Contains("RecyclerView 18 of 18 rows", feed);
            Assert.Contains("\"Charte du télétravail\"", feed);
            // After the feed is opened and scrolled, no notification of user 2 is left unread on
            // the server.
            Assert.Equal(0, app.ServerData.Notifications.Count(n => n.User == 2 && !n.Read));
        }

        [Fact]
        public void OfflineWithTheCacheOffAndWithoutSubscriptionsTheFeedShowsItsEmptyStates()
        {
            using (var app = SignedIn())
            {
                // Turns off the profile switch at row 10 (the cache, by the test's name) and goes
                // offline, so the refreshed feed has neither server nor cache.
                Run(app, "tap menu_profile", "scroll profile_RecyclerView end", "check profile_RecyclerView[10]/customSwitch off", "offline on");
                var feed = Run(app, "tap menu_notification", "tap closeBtn", "refresh fragment_notification_swipeRefreshLayoutoptions");
                Assert.Contains("#emptystate_message_textview TextView \"Check your connection and try again.\"", feed);
                // No cached post is shown in place of the empty state.
                Assert.DoesNotContain("Guide de clôture", feed);
            }
            // A second account with no subscription: the feed and the subscriptions screen each
            // show their own empty text.
            using (var app = SignedIn("lmartin", "Lea2026!x"))
            {
                OpenFeed(app);
                Assert.Contains("Posts of your subscriptions will show up here.", app.Screen());
                Assert.Contains("Subscribe to a category, a tag or a search", Run(app, "tap " + Feed + "[0]/recycler_header_ImageBtn"));
            }
        }

        [Fact]
        public void ManagesSubscriptionsBellKeptOnReopenLabelOpensItsPostsSwipeDeletes()
        {
            using var app = SignedIn();
            OpenFeed(app);
            Run(app, "tap " + Feed + "[0]/recycler_header_ImageBtn");
            Assert.Contains("\"Manage my subscriptions\"", app.Screen());
            // Tapping the bell of row 2 (Finance) changes its icon to subscriptions_alert, and the
            // icon is kept when the screen is closed and reopened.
            Assert.Contains("src=subscriptions_alert", Run(app, "tap " + Subs + "[2]/subscriptionAlertBtn"));
            var reopened = Run(app, "tap " + Subs + "[0]/config_header_image_btn", "tap " + Feed + "[0]/recycler_header_ImageBtn");
            Assert.Contains("#subscriptionAlertBtn ImageButton src=subscriptions_alert", reopened);
            // A second tap turns it back.
            Assert.Contains("src=profil_active_notification", Run(app, "tap " + Subs + "[2]/subscriptionAlertBtn"));

            // Tapping the row itself opens that subscription's posts, with its label as header and
            // "Subscription" as subtitle.
            var posts = Run(app, "tap " + Subs + "[2]/subscriptionLayout");
            Assert.Contains("#recycler_header_txtHeader AppCompatTextView \"Finance\"", posts);
            Assert.Contains("#recycler_header_subtitle AppCompatTextView \"Subscription\"", posts);
            Assert.Contains("\"Guide de clôture comptable 2026\"", posts);

            // Back on the list, a left swipe asks before deleting, and No keeps the row.
            Run(app, "tap " + Feed + "[0]/recycler_header_backImageBtn", "swipe " + Subs + "[2] left");
            Assert.Contains("dialog: \"Finance\" \"Do you want to delete this subscription?\"", app.Screen());
            Assert.Contains("\"Finance\"", Run(app, "dialog No"));
            // Offline, the swipe is refused at once with a toast and no dialog.
            var offline = Run(app, "offline on", "swipe " + Subs + "[2] left");
            Assert.Contains("toast: Check your connection and try again.", offline);
            Assert.DoesNotContain("dialog:", offline);
            // The connection drops before the user confirms: the delete fails and says so.
            var failed = Run(app, "offline off", "swipe " + Subs + "[2] left", "offline on", "dialog Yes");
            Assert.Contains("toast: An error occurred. Please try again.", failed);
            Assert.Contains("\"Finance\"", failed);
            // Online, Yes deletes the subscription: the list shows its empty state and the server
            // holds no subscription for user 2.
            var deleted = Run(app, "offline off", "swipe " + Subs + "[2] left", "dialog Yes");
            Assert.Contains("Subscribe to a category, a tag or a search", deleted);
            Assert.DoesNotContain(app.ServerData.Subscriptions, s => s.User == 2);
        }

        [Fact]
        public void ASubscriptionOfAnotherTopicOffersTheChangeOfPlatformThenOpensItsPosts()
        {
            // The admin account has subscriptions on two topics.
            using var app = SignedIn("admin", "Admin2026!");
            OpenFeed(app);
            var subs = Run(app, "tap " + Feed + "[0]/recycler_header_ImageBtn");
            // The list groups subscriptions by topic, with this header above the other topic's
            // rows.
            Assert.Contains("#subscriptionListViewLastItem TextView \"FILIALE INDUSTRIE\"", subs);
            // Row 3 belongs to the other topic, so tapping it asks to change platform instead of
            // opening it.
            Assert.Contains("\"Incidents is not available on the current platform.\"", Run(app, "tap " + Subs + "[3]/subscriptionLayout"));
            // Switching opens the subscription's posts and stores the other topic, 2, in
            // Settings.GlobalTopicId.
            Assert.Contains("\"Procédure en cas d'incident chimique\"", Run(app, "dialog Switch to Filiale Industrie"));
            Assert.Equal(2, Settings.GlobalTopicId);
        }

        [Fact]
        public void PushTokenIsSentAfterSignInDeletedBySwitchingOffSentAgainAndATapOpensThePost()
        {
            using var app = SignedIn();
            // After sign-in the token is sent flagged as Android, with the id the app stored in
            // Settings.Token.
            Eventually(() => app.ServerData.Tokens.Any(t => t.User == 2 && t.IsAndroid && t.Id == Settings.Token));
            // The profile switch at row 8 turns pushes off, which deletes every token of user 2;
            // turning it on sends the token again.
            Run(app, "tap menu_profile", "scroll profile_RecyclerView end", "check profile_RecyclerView[8]/customSwitch off");
            Eventually(() => !app.ServerData.Tokens.Any(t => t.User == 2));
            Run(app, "check profile_RecyclerView[8]/customSwitch on");
            Eventually(() => app.ServerData.Tokens.Any(t => t.User == 2 && t.Id == Settings.Token));

            // Push data arrive as string pairs, and the app opens post 102 straight from them.
            app.Phone.Notify(new Dictionary<string, string> { ["postId"] = "102", ["postNotificationId"] = "5" });
            var post = app.Screen();
            Assert.Contains("fragments: PostFragment", post);
            Assert.Contains("#APF_PostTitleTextView TextView \"Réforme de la TVA : ce qui change\"", post);
        }

        [Fact]
        public void ATokenThatCouldNotBeSentOfflineIsSentAtTheNextLaunch()
        {
            using var app = SignedIn();
            Eventually(() => app.ServerData.Tokens.Any(t => t.User == 2));
            // The switch goes off first, so no token of user 2 is left before the offline step.
            Run(app, "tap menu_profile", "scroll profile_RecyclerView end", "check profile_RecyclerView[8]/customSwitch off");
            Eventually(() => !app.ServerData.Tokens.Any(t => t.User == 2));
            // Switched on while offline, the token cannot be sent; with the connection back, the
            // restart sends it.
            Run(app, "offline on", "check profile_RecyclerView[8]/customSwitch on", "offline off", "restart");
            Eventually(() => app.ServerData.Tokens.Any(t => t.User == 2 && t.Id == Settings.Token));
        }

        [Fact]
        public void ALaunchWithNotificationsBlockedResetsTheSwitchAndDeletesTheToken()
        {
            using var app = SignedIn();
            Eventually(() => app.ServerData.Tokens.Any(t => t.User == 2));
            // Blocks notifications in the phone's settings, then relaunches the app.
            app.Phone.Notifications(false);
            app.Phone.Restart();
            // At launch the app finds notifications blocked: it deletes the token, clears
            // Settings.NotificationsActivated and shows the switch off with a hint.
            Eventually(() => !app.ServerData.Tokens.Any(t => t.User == 2));
            Assert.False(Settings.NotificationsActivated);
            var profile = Run(app, "tap menu_profile", "scroll profile_RecyclerView end");
            Assert.Contains("\"Notifications are blocked for this app in your phone settings.\"", profile);
            Assert.Contains("#customSwitch Switch off", profile);
        }

        [Fact]
        public void APushForAPostOfAnotherTopicAsksToSwitchAndOpensItAfterwards()
        {
            using var app = SignedIn("admin", "Admin2026!");
            // Post 130 belongs to the other topic, so the push asks to change platform first.
            app.Phone.Notify(new Dictionary<string, string> { ["postId"] = "130", ["postNotificationId"] = "9" });
            Assert.Contains("\"The post \"Procédure en cas d'incident chimique\" is not available on the current platform.\"", app.Screen());
            // Switching opens that post itself.
            var post = Run(app, "dialog Switch to Filiale Industrie");
            Assert.Contains("#APF_PostTitleTextView TextView \"Procédure en cas d'incident chimique\"", post);

            // Offline, the push still opens its post (no platform check without the server).
            Run(app, "offline on");
            app.Phone.Notify(new Dictionary<string, string> { ["postId"] = "131", ["postNotificationId"] = "10" });
            Assert.Contains("fragments: PostFragment", app.Screen());
        }
    }
}
