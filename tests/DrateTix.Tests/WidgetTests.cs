/*
 * Checks the home-screen news widget against the test's own server, by reading its rendered text
 * through Phone.Widget and tapping its header button, rows or error panel. Publish adds a post
 * through the API, as the platform's own site would. The last test calls ToHumanDate directly for
 * the dates the widget rows show.
 */
using System;
using DrateTix.Core.Utils;
using DrateTix.DataAccess;
using KBSuite.ApiMobileDTO;
using Xunit;

namespace DrateTix.Tests
{
    /// <summary>Job: the home-screen "My news" widget.</summary>
    public class WidgetTests
    {
        [Fact]
        public void ListsTheUsersLatestPostsRefreshAddsANewPostAndATapOpensIt()
        {
            // Signs in with the default account and no tutorial step; the widget is read without
            // the app on screen.
            using var app = new TestApp();
            app.Connect().SignIn();
            var widget = app.Phone.Widget();
            // Once signed in, the header shows the platform's name and the rows list the latest
            // posts.
            Assert.Contains("news_widget_header_title \"DrateTix Groupe\"", widget);
            Assert.Contains("[0] post_item_publish_datetime \"12/12/2026 09:00\" post_item_titlte \"Closing guide 2026\"", widget);
            Assert.DoesNotContain("error_text", widget);

            // An admin publishes on the platform; the widget's refresh button lists it first, "Just now".
            Publish(app.Url, "Widget news of the day");
            // The refresh button fetches the list again, so row 0 is the new post when it is
            // tapped.
            app.Phone.WidgetTap("btn_news_header_refresh");
            app.Phone.WidgetTap(0);
            var screen = app.Screen();
            Assert.Contains("fragments: PostFragment", screen);
            Assert.Contains("#APF_PostTitleTextView TextView \"Widget news of the day\"", screen);
            // The widget's row 0 now dates the new post "Just now".
            Assert.Contains("[0] post_item_publish_datetime \"Just now\" post_item_titlte \"Widget news of the day\"", app.Phone.Widget());
        }

        [Fact]
        public void SignedOutOfflineOrPlatformDownShowsTheErrorPanelWhoseTapOpensTheFirstScreen()
        {
            // Never connected: a default header, the error panel and no rows.
            using var app = new TestApp();
            var widget = app.Phone.Widget();
            Assert.Contains("news_widget_header_title \"KB Platform\"", widget);
            Assert.Contains("error_text \"An error occurred. Please try again.\"", widget);
            Assert.DoesNotContain("[0]", widget);

            // Each tap on the error panel opens the first screen still to be passed: the URL
            // screen, then after Connect the login screen.
            app.Phone.WidgetTap("widget_error_layout");
            Assert.Contains("activity: UrlVerificationActivity", app.Screen());

            app.Connect();
            Assert.Contains("error_text", app.Phone.Widget());
            app.Phone.WidgetTap("widget_error_layout");
            Assert.Contains("activity: LoginActivity", app.Screen());

            app.SignIn();
            // Offline, the panel shows; back online, the rows return.
            app.Phone.Offline(true);
            Assert.Contains("error_text", app.Phone.Widget());
            app.Phone.Offline(false);
            Assert.DoesNotContain("error_text", app.Phone.Widget());

            // With the server down the panel shows again, and its tap opens the no-access screen.
            app.StopServer();
            widget = app.Phone.Widget();
            Assert.Contains("error_text \"An error occurred. Please try again.\"", widget);
            Assert.DoesNotContain("[0]", widget);
            app.Phone.WidgetTap("widget_error_layout");
            Assert.Contains("activity: NoPlatformAccessActivity", app.Screen());
            // Restarted so the test ends with a running server for Dispose to stop.
            app.StartServer();
        }

        [Fact]
        public void RowDatesReadRelativeWithinADayElseTheFullDate()
        {
            var now = DateTime.Now;
            // Within the span the widget shows relative times in whole units rounded down: 5.5
            // minutes reads 5 and 3.5 hours reads 3. A time two hours ahead still reads "Just
            // now".
            Assert.Equal("Just now", now.AddSeconds(-30).ToHumanDate(true, "en"));
            Assert.Equal("Just now", now.AddHours(2).ToHumanDate(true, "en"));
            Assert.Equal("About 5 minute(s) ago", now.AddMinutes(-5.5).ToHumanDate(true, "en"));
            Assert.Equal("About 3 hour(s) ago", now.AddHours(-3.5).ToHumanDate(true, "en"));
            Assert.Equal("Il y a 3 heure(s) environ", now.AddHours(-3.5).ToHumanDate(true, "fr"));
            var old = new DateTime(2026, 3, 5, 14, 7, 0);
            // Past that span it shows the full date with 24-hour time, month first in English and
            // day first in French.
            Assert.Equal("03/05/2026 14:07", old.ToHumanDate(true, "en"));
            Assert.Equal("05/03/2026 14:07", old.ToHumanDate(true, "fr"));
        }

        // A post published on the platform by its admin (user 1), as the platform's own site would.
        private static void Publish(string url, string title)
        {
            var client = new ApiClientPost();
            client.Init(url, "<API_LOGIN>", "<API_PASSWORD>", 10, null, null);
            // No tags are given. .Result blocks until the server answers, and NotNull checks that
            // an id came back.
            var id = client.SuggestPost(new PostSuggest { Title = title, Type = PostSuggestType.Upload, UserId = 1, LanguageId = 2, GlobalTopicId = 1 }).Result;
            Assert.NotNull(id);
        }
    }
}
