/*
 * End-to-end xUnit tests sign in through Home and close the tutorial when its fragment is on
 * screen. They then check the home feed, its configuration screen, post reading, sharing and
 * bookmarks by asserting on the screen text. Several tests start from a data file edited through
 * TestApp.DataWith, so paging and settings cases get their own post, bookmark or platform values.
 * Some tests switch the profile language to French through the spinner at profile row 9. One
 * assertion reaches the server side through ServerData.Stats, and offline toggles check that
 * failed actions leave the screen as it was.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DrateTix.Tests
{
    /// <summary>Jobs: the home feed, its configuration, reading, sharing and bookmarking posts (issue 12).</summary>
    public class HomeFeedTests
    {
        /// <summary>Signs in as jdupont and closes the first-run tutorial: the Home tab is shown.</summary>
        private static TestApp Home(string dataFile = "platform.json", string login = "jdupont", string password = "Jean2026!")
        {
            // Connect comes before SignIn in the chain; the tutorial fragment is closed only when
            // it is on screen, since it does not show on every sign-in.
            var app = new TestApp(dataFile).Connect().SignIn(login, password);
            if (app.Screen().Contains("TutorialFragment"))
                app.Phone.Tap("closeBtn");
            return app;
        }

        /// <summary>
        /// The platform name, the On top slider and the All news list all show the same top post;
        /// after a pull to refresh and a tap on the Home tab, a different post's title is asserted.
        /// </summary>
        [Fact]
        public void HomeFeedShowsPlatformNameSliderAndAllNewsAndRefreshes()
        {
            using var app = Home();
            var s = app.Screen();
            Assert.Contains("#today_txt TextView \"DrateTix Groupe\"", s);
            Assert.Contains("\"On top\"", s);
            Assert.Contains("\"All news\"", s);
            Assert.Contains("#title TextView \"Closing guide 2026\"", s);
            Assert.Contains("#no_top_card_title TextView \"Closing guide 2026\"", s);
            app.Phone.Refresh("list_container");
            app.Phone.Tap("menu_home");
            Assert.Contains("#title TextView \"Remote work charter\"", app.Screen());
        }

        [Fact]
        public void HomeFeedAndBookmarksPageByPageAndHomeScrollsBackToTop()
        {
            // jdupont gets 9 more bookmarks: 11, two pages.
            using var app = Home(TestApp.DataWith("bookmark-pages", data =>
            {
                // Ids 106 through 114 inclusive make nine bookmarks, each appended after the
                // current last one, for the user with Id 2 and pointing at the post of the same
                // id.
                for (int id = 106; id <= 114; id++)
                    data["Bookmarks"].Last.AddAfterSelf(new JObject { ["Id"] = id, ["User"] = 2, ["Post"] = id, ["Date"] = "2026-12-01T00:00:00" });
            }));
            // French has 15 posts: two pages of 10.
            app.Phone.Tap("menu_profile");
            // Row 9 of the profile is reached after a scroll, and spinner index 0 switches to
            // French before the feed is read.
            app.Phone.Scroll("profile_RecyclerView");
            app.Phone.Pick("profile_RecyclerView[9]/spinner", 0);
            // The header, the slider, the title, page 1's 10 posts and the loading row after them.
            Assert.Contains("RecyclerView 8 of 14 rows", app.Screen());
            // The first scroll reaches the loading row and the second shows page 2: 18 rows are
            // the 3 top rows and all 15 posts, with no loading row left.
            app.Phone.Scroll("home_fragment_main_recyclerview");
            app.Phone.Scroll("home_fragment_main_recyclerview");
            var s = app.Screen();
            Assert.Contains("RecyclerView 18 of 18 rows", s);
            Assert.Contains("\"Webinaire : lire un bilan\"", s);
            // Tapping Home again scrolls back to the top: 8 rows show, while the 18 loaded rows
            // are kept.
            app.Phone.Tap("menu_home");
            Assert.Contains("RecyclerView 8 of 18 rows", app.Screen());

            app.Phone.Tap("menu_profile");
            app.Phone.Scroll("profile_RecyclerView");
            // The French label of the bookmarks row is tapped, as the profile is now in French.
            app.Phone.Tap("text:Favoris");
            // The header, page 1's 10 posts and the loading row after them.
            Assert.Contains("#bookmarks_main_recyclerView RecyclerView 8 of 12 rows", app.Screen());
        }

        /// <summary>
        /// Ten posts fill page 1 exactly; the scroll asks for page 2, which brings none, so the
        /// list ends with 3 top rows and 10 posts, 13 rows, and no loading row.
        /// </summary>
        [Fact]
        public void HomeFeedWhoseLastPageIsExactlyFullEndsOnItsTenthPost()
        {
            // French with 10 posts: the second page brings none and ends the paging.
            using var app = Home(TestApp.DataWith("home-ten", data =>
            {
                // Ids 110 through 114 are five posts; ToList copies the matches first, so removing
                // them does not change the sequence being enumerated.
                foreach (var post in data["Posts"].Where(p => (int)p["Id"] >= 110 && (int)p["Id"] <= 114).ToList()) post.Remove();
            }));
            app.Phone.Tap("menu_profile");
            app.Phone.Scroll("profile_RecyclerView");
            app.Phone.Pick("profile_RecyclerView[9]/spinner", 0);
            app.Phone.Scroll("home_fragment_main_recyclerview");
            var s = app.Screen();
            Assert.Contains("RecyclerView 13 of 13 rows", s);
            Assert.Contains("\"Charte du télétravail\"", s);
            Assert.DoesNotContain("progress_bar_load", s);
        }

        [Fact]
        public void HomeFeedEmptyStatesOfflineWithoutCacheAndWithNoPosts()
        {
            // Two apps run in turn, each disposed at the end of its block before the next starts:
            // the first shows an offline empty state, the second a platform with no posts to show.
            using (var app = Home())
            {
                app.Phone.Tap("menu_profile");
                app.Phone.Scroll("profile_RecyclerView");
                // The switch on profile row 10 is turned off before going offline; the refresh
                // then shows an empty state and none of the earlier posts.
                app.Phone.Check("profile_RecyclerView[10]/customSwitch", false);
                app.Phone.Offline(true);
                app.Phone.Tap("menu_home");
                app.Phone.Refresh("list_container");
                var s = app.Screen();
                Assert.Contains("emptystate_message_textview", s);
                Assert.DoesNotContain("Closing guide 2026", s);
            }
            // The Starter platform has only French posts: in English it has none, and no slider.
            using (var app = Home("starter.json", "starter", "Starter2026!"))
            {
                var s = app.Screen();
                Assert.Contains("\"There are no posts to show yet.\"", s);
                Assert.DoesNotContain("On top", s);
            }
        }

        [Fact]
        public void ConfigureHomeTextOnlyAddThemeAndSwipeItAway()
        {
            using var app = Home();
            // Row 0 of the feed holds the config button; no theme row is listed before one is
            // added.
            app.Phone.Tap("home_fragment_main_recyclerview[0]/config_btn");
            Assert.DoesNotContain("homePageConfigThemeTxt", app.Screen());
            // Choosing text-only at row 2 and leaving through the header button shows the feed
            // with text-only tag labels.
            app.Phone.Check("HomePagconfigRecyclerView[2]/textOnlyDisplayRadioBtn", true);
            app.Phone.Tap("HomePagconfigRecyclerView[0]/config_header_image_btn");
            Assert.Contains("#onlyText_tag TextView", app.Screen());

            app.Phone.Tap("menu_more_settings");
            // Row 1 of the categories menu opens a sheet whose button adds the theme to the home
            // page with a toast; opened again, the same button reads Remove from home page.
            app.Phone.Tap("recyclerView[1]/actionBtn");
            app.Phone.Tap("btnAddThematic");
            Assert.Contains("toast:", app.Screen());
            app.Phone.Tap("recyclerView[1]/actionBtn");
            Assert.Contains("#btnAddThematic TextView \"Remove from home page\"", app.Screen());
            app.Phone.Tap("btnClose");
            app.Phone.Tap("menu_home");
            var home = app.Screen();
            // Once a theme is added, the feed shows only that theme's posts: a Produits post is
            // there and the earlier top post is not.
            Assert.Contains("\"(on your themes)\"", home);
            Assert.Contains("\"Internal mobile app released\"", home);
            Assert.DoesNotContain("\"Closing guide 2026\"", home);

            app.Phone.Tap("home_fragment_main_recyclerview[0]/config_btn");
            Assert.Contains("#homePageConfigThemeTxt TextView \"Produits\"", app.Screen());
            // Row 4 is the theme row; a swipe asks for confirmation, and No keeps the theme.
            app.Phone.Swipe("HomePagconfigRecyclerView[4]", true);
            Assert.Contains("dialog: \"Produits\"", app.Screen());
            app.Phone.Dialog("No");
            Assert.Contains("#homePageConfigThemeTxt TextView \"Produits\"", app.Screen());
            // The connection drops before the user confirms: the hide fails and says so.
            app.Phone.Swipe("HomePagconfigRecyclerView[4]", true);
            app.Phone.Offline(true);
            app.Phone.Dialog("Yes");
            var failed = app.Screen();
            Assert.Contains("toast: An error occurred. Please try again.", failed);
            Assert.Contains("#homePageConfigThemeTxt TextView \"Produits\"", failed);
            // Back online, the same swipe and Yes hide the theme, and leaving the config brings
            // the earlier top post back to the feed.
            app.Phone.Offline(false);
            app.Phone.Swipe("HomePagconfigRecyclerView[4]", true);
            app.Phone.Dialog("Yes");
            Assert.DoesNotContain("homePageConfigThemeTxt", app.Screen());
            app.Phone.Tap("HomePagconfigRecyclerView[0]/config_header_image_btn");
            Assert.Contains("\"Closing guide 2026\"", app.Screen());
        }

        [Fact]
        public void ReadPostShowsItsPartsAndOpensAttachment()
        {
            using var app = Home();
            // Row 3 of the feed is the first post card; opening it shows the title, header, tags
            // and attachment button, and records a Read stat for post 120.
            app.Phone.Tap("home_fragment_main_recyclerview[3]/title");
            var s = app.Screen();
            Assert.Contains("fragments: PostFragment", s);
            Assert.Contains("#APF_PostTitleTextView TextView \"Closing guide 2026\"", s);
            Assert.Contains("#APF_PostHeaderTextView TextView \"Steps and calendar of the year-end closing.\"", s);
            Assert.Contains("#APF_PostTagTextView TextView", s);
            Assert.Contains("Button \"Closing checklist\"", s);
            // The read is recorded on the server.
            Assert.Contains(app.ServerData.Stats, stat => stat.Kind == "Read" && stat.Post == 120);
            app.Phone.Tap("text:Closing checklist");
            Assert.Contains("checklist-cloture.pdf (application/pdf)", app.Screen());
            // An attachment whose file the platform no longer has: the download fails with a toast.
            app.Phone.Back();
            app.Phone.Tap("home_fragment_main_recyclerview[4]/title");
            app.Phone.Tap("text:Install guide");
            Assert.Contains("toast: An error occurred.", app.Screen());
            // The source link of a post opens the browser.
            app.Phone.Open("https://demo.knowledge-hub.example/post/100");
            app.Phone.Tap("APF_PostSourceTextView");
            Assert.Contains("browser: https://www.example.org/cloture-2026", app.Screen());
            // A PDF embedded in the body opens as an attachment does.
            app.Phone.Tap("text:procedure-cloture");
            Assert.Matches("open: file://.*/procedure-cloture.pdf \\(application/pdf\\)", app.Screen());
        }

        [Fact]
        public void PostNotFoundShowsItsEmptyState()
        {
            using var app = Home();
            // A notification payload whose postId matches no post opens the post screen on its
            // empty state, without a title.
            app.Phone.Notify(new System.Collections.Generic.Dictionary<string, string> { ["postId"] = "999999" });
            var s = app.Screen();
            Assert.Contains("fragments: PostFragment", s);
            Assert.Contains("emptystate_message_textview", s);
            Assert.DoesNotContain("APF_PostTitleTextView", s);
        }

        [Fact]
        public void ShareFromCardGivesTitleAndLink()
        {
            using var app = Home();
            // The shared text joins the title, the header and the post address under app.Url with
            // " | ".
            app.Phone.Tap("home_fragment_main_recyclerview[3]/actionButton");
            app.Phone.Tap("btnShareText");
            var s = app.Screen();
            Assert.Contains("share: Closing guide 2026 | Steps and calendar of the year-end closing. | " + app.Url + "/post/120", s);
        }

        [Fact]
        public void ShareOffHidesTheCardAndPostShareButtons()
        {
            // With post sharing disabled on the platform, neither the card's action button nor the
            // post screen's action button is shown.
            using var app = Home(TestApp.DataWith("home-share-off", data => data["Platform"]["PostShareState"] = "Disabled"));
            Assert.DoesNotContain("#actionButton", app.Screen());
            app.Phone.Tap("home_fragment_main_recyclerview[3]/title");
            var s = app.Screen();
            Assert.Contains("#APF_PostTitleTextView TextView \"Closing guide 2026\"", s);
            Assert.DoesNotContain("APF_PostActionBtn", s);
        }

        [Fact]
        public void IpFilteringKeepsThePlatformPortInMediaUrls()
        {
            // With IP filtering on, media URLs start with app.Url, port included, and carry a
            // bypass query parameter.
            using var app = Home(TestApp.DataWith("home-ip-filtering", data => data["Platform"]["HasIPFiltering"] = true));
            Assert.Contains("#background ImageView src=" + app.Url + "/Medias/images/post.png?bypass=", app.Screen());
        }

        [Fact]
        public void BookmarkFromPostThenListInProfileAndOfflineChangesNothing()
        {
            // This account starts with no bookmarks. Offline, the bookmark button only raises a
            // toast and keeps the empty icon; online it switches to the bookmarked icon, and the
            // post then appears in the profile's bookmarks list.
            using var app = Home(login: "lmartin", password: "Lea2026!x");
            app.Phone.Tap("menu_profile");
            app.Phone.Scroll("profile_RecyclerView");
            app.Phone.Tap("text:Bookmarks");
            Assert.Contains("emptystate_message_textview", app.Screen());
            app.Phone.Tap("menu_home");
            app.Phone.Tap("home_fragment_main_recyclerview[3]/title");
            Assert.Contains("src=post_bookmark_icon", app.Screen());
            app.Phone.Offline(true);
            app.Phone.Tap("APF_PostFavoriteBtn");
            var off = app.Screen();
            Assert.Contains("toast:", off);
            Assert.Contains("src=post_bookmark_icon", off);
            app.Phone.Offline(false);
            app.Phone.Tap("APF_PostFavoriteBtn");
            Assert.Contains("src=post_bookmarked_icon", app.Screen());
            app.Phone.Tap("menu_profile");
            app.Phone.Scroll("profile_RecyclerView");
            app.Phone.Tap("text:Bookmarks");
            Assert.Contains("\"Closing guide 2026\"", app.Screen());
        }
    }
}
