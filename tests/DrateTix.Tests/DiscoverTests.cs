/*
 * End-to-end xUnit tests drive a signed-in app through the discover tab, the search screens and
 * the categories or list menu. Each test reads the rendered screen back as text and asserts on
 * substrings, regex matches and row counts such as "8 of 12 rows". Each test builds its own
 * TestApp through SignedIn and disposes it with a using declaration. French and SecondPlatform
 * change profile settings through the phone before a test navigates. Widget paths like
 * "menuItemRecylerView[2]/recycler_cell_menuItem_tag_label" index a row of a list and then a view
 * inside it, so the taps depend on row order. Offline toggles check the same screens in their
 * network-failure states.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Device;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DrateTix.Tests
{
    /// <summary>Jobs: discover by tag category, search posts, browse the categories menu, the posts of a tag or hashtag.</summary>
    public class DiscoverTests
    {
        // Signs in (closing the first tutorial if one shows) and lands on the home page.
        static TestApp SignedIn(string login = "jdupont", string password = "Jean2026!", string data = "platform.json")
        {
            var app = new TestApp(data).Connect().SignIn(login, password);
            // The first tutorial does not show on every sign-in, so its close button is tapped
            // only when the screen text contains "#closeBtn"; HomeFeedTests checks for the
            // tutorial fragment name instead.
            if (app.Screen().Contains("#closeBtn"))
                app.Phone.Tap("closeBtn");
            return app;
        }

        // The user picks French in the profile (the platform's French posts are the many ones).
        static void French(Phone phone)
        {
            // Row 9 of the profile list is picked after a scroll, while SecondPlatform picks row 7
            // without one; spinner index 0 is the French entry.
            phone.Tap("menu_profile");
            phone.Scroll("profile_RecyclerView");
            phone.Pick("profile_RecyclerView[9]/spinner", 0);
        }

        // The admin switches to the second platform ("Filiale Industrie": menu in list mode, an empty category).
        static void SecondPlatform(Phone phone)
        {
            // Spinner index 1 on profile row 7 selects the second platform; both tests that call
            // this sign in as the admin account first.
            phone.Tap("menu_profile");
            phone.Pick("profile_RecyclerView[7]/spinner", 1);
        }

        /// <summary>
        /// Counts non-overlapping regex matches, so the pattern is a regular expression, not
        /// literal text: a screen with four "#Search_Tag TextView" lines gives 4.
        /// </summary>
        static int Count(string screen, string pattern) => Regex.Matches(screen, pattern).Count;

        /// <summary>
        /// Tapping a tab moves the view pager and replaces the tiles with that category's tags; the
        /// first tile of the Produits tab then opens a tag result list titled Logiciels.
        /// </summary>
        [Fact]
        public void DiscoverByTagCategory_TabsSwitchTilesAndATileOpensItsTagPosts()
        {
            using var app = SignedIn();
            app.Phone.Tap("menu_search");
            var screen = app.Screen();
            Assert.Contains("#tabs TabLayout *\"Métiers\" \"Produits\" \"Ressources humaines\"", screen);
            Assert.Contains("#Search_Tag TextView \"FINANCE\"", screen);

            // Checking page 1 together with the absence of FINANCE shows the tiles were swapped,
            // not appended to the first tab's tiles.
            app.Phone.Tap("text:Produits");
            screen = app.Screen();
            Assert.Contains("#viewpager ViewPager page 1", screen);
            Assert.Contains("\"LOGICIELS\"", screen);
            Assert.DoesNotContain("\"FINANCE\"", screen);

            app.Phone.Tap("Search_SuggestedTagsRecycler[0]/Search_SuggestedImage");
            screen = app.Screen();
            Assert.Contains("fragments: MenuItemResultFragment", screen);
            Assert.Contains("#postTitle TextView \"Logiciels\"", screen);
            Assert.Contains("\"Internal mobile app released\"", screen);
        }

        /// <summary>
        /// Submits a query, loads a second page by scrolling, edits the query from the results
        /// header, then clears the search history through its confirmation dialog.
        /// </summary>
        [Fact]
        public void SearchPosts_PageByPageEditTheQueryAndClearTheLastSearches()
        {
            using var app = SignedIn();
            // French is selected first because the query and the page counts below rely on the
            // larger French post set.
            French(app.Phone);
            app.Phone.Tap("menu_search");
            app.Phone.Tap("searchHeaderEditText");
            Assert.Contains("fragments: SearchOpenedFragment", app.Screen());
            // The query is submitted by Done on the field just typed into, which moves the screen
            // to the search results.
            app.Phone.Type("SearchOpened_Recycler[0]/searchEdt", "de");
            app.Phone.Done("SearchOpened_Recycler[0]/searchEdt");
            var screen = app.Screen();
            Assert.Contains("#searchEdt EditText \"de\"", screen);
            // The results start with a row offering to subscribe to the query itself, ahead of the
            // posts.
            Assert.Contains("S'ABONNER À \"de\"", screen);
            // The header, the subscription row, page 1's 10 posts and the loading row after them.
            Assert.Contains(" of 13 rows", screen);
            // The first scroll reaches the loading row, which asks for page 2; the second shows its posts.
            app.Phone.Scroll("SearchResultFragment_RecyclerView");
            app.Phone.Scroll("SearchResultFragment_RecyclerView");
            screen = app.Screen();
            // 16 rows after two scrolls, against 13 before, shows that page 2 arrived.
            Assert.Contains("RecyclerView 16 of 16 rows", screen);
            Assert.Contains("\"Webinaire : lire un bilan\"", screen);

            // The results list keeps its own search field in row 0; a new query there replaces the
            // results rather than adding to them, leaving 3 rows.
            app.Phone.Type("SearchResultFragment_RecyclerView[0]/searchEdt", "télétravail");
            app.Phone.Done("SearchResultFragment_RecyclerView[0]/searchEdt");
            screen = app.Screen();
            Assert.Contains("RecyclerView 3 of 3 rows", screen);
            Assert.Contains("\"Charte du télétravail\"", screen);

            // Cancelling returns to the opened search screen, where the last query is listed under
            // the recent searches.
            app.Phone.Tap("SearchResultFragment_RecyclerView[0]/searchCancel");
            screen = app.Screen();
            Assert.Contains("\"RECHERCHES RÉCENTES\"", screen);
            Assert.Contains("#SearchOpened_Search TextView \"télétravail\"", screen);
            // Row 1 carries the arrows that open the clear-history dialog; nothing is removed
            // until Tout effacer is chosen.
            app.Phone.Tap("SearchOpened_Recycler[1]/OpenCloseArrows");
            Assert.Contains("dialog: \"Effacer l'historique\"", app.Screen());
            app.Phone.Dialog("Tout effacer");
            screen = app.Screen();
            // The last searches are gone; the trends stay.
            Assert.Matches("\\[1\\]\\s+#tvSectionLabel AppCompatTextView \"RECHERCHES RÉCENTES\"\\s+\\[2\\]\\s+#tvSectionLabel AppCompatTextView \"TENDANCES\"", screen);
            // With no recent searches left, the arrows row that opened the dialog is gone as well,
            // and the regex above requires the two section labels to follow each other with only
            // whitespace between.
            Assert.DoesNotContain("#OpenCloseArrows", screen);
        }

        /// <summary>
        /// In the grid menu, row 0 of a level is its header and row 1 its see-all-posts row, so the
        /// first tag of a level is row 2: Finance under Métiers, then Comptabilité under Finance.
        /// </summary>
        [Fact]
        public void BrowseMenu_GridThenLevelsWithBreadcrumbAndBackThenALeafOpensItsPosts()
        {
            using var app = SignedIn();
            app.Phone.Tap("menu_more_settings");
            var screen = app.Screen();
            Assert.Contains("#mainHeader TextView \"CATEGORIES\"", screen);
            Assert.Contains("#label TextView \"MÉTIERS\"", screen);

            app.Phone.Tap("recyclerView[0]/label");
            screen = app.Screen();
            Assert.Contains("#recycler_cell_tagCategoryResult_header_txt TextView \"Métiers\"", screen);
            Assert.Contains("\"See all posts\"", screen);
            app.Phone.Tap("menuItemRecylerView[2]/recycler_cell_menuItem_tag_label");
            screen = app.Screen();
            Assert.Contains("#recycler_cell_tagCategoryResult_header_txt TextView \"Finance\"", screen);
            // The breadcrumb under the Finance header shows the parent level's name, Métiers.
            Assert.Contains("#recycler_cell_tagCategoryResult_header_menuitempath TextView \"Métiers\"", screen);
            Assert.Contains("\"Comptabilité\"", screen);

            // Comptabilité has no sub-level, so tapping it opens its posts instead of another menu
            // level.
            app.Phone.Tap("menuItemRecylerView[2]/recycler_cell_menuItem_tag_label");
            screen = app.Screen();
            Assert.Contains("#postTitle TextView \"Comptabilité\"", screen);
            Assert.Contains("\"Closing guide 2026\"", screen);

            // The posts header back button returns to the Finance level, and the level header's
            // back button goes one level up to Métiers; Back then leaves the levels for the grid,
            // whose second tile is Produits.
            app.Phone.Tap("fragment_recyclerview[0]/backBtn");
            app.Phone.Tap("menuItemRecylerView[0]/recycler_cell_tagCategoryResult_header_back_btn");
            Assert.Contains("#recycler_cell_tagCategoryResult_header_txt TextView \"Métiers\"", app.Screen());
            // After several levels back, the next level opened is the only screen shown.
            app.Phone.Back();
            app.Phone.Tap("recyclerView[1]/label");
            screen = app.Screen();
            // The trailing newline makes the match fail if another fragment name follows
            // MenuItemFragment on that line, which is how the test sees that no earlier level is
            // left stacked.
            Assert.Contains("fragments: MenuItemFragment\n", screen);
            Assert.Contains("#recycler_cell_tagCategoryResult_header_txt TextView \"Produits\"", screen);
        }

        /// <summary>
        /// The edits bring the #finance posts to twelve, so the hashtag list needs a second page,
        /// while the Finance tag's own list holds eleven posts.
        /// </summary>
        [Fact]
        public void PostsOfATagPageByPageThenAHashtagOfOneOfThem()
        {
            // 12 French posts carry #finance: two pages.
            using var app = SignedIn(data: TestApp.DataWith("hashtag-pages", data =>
            {
                // Ids 101 through 110 inclusive are ten posts; each gets a new one-element JArray,
                // replacing whatever Hashtags it held. No post is added or removed, so the query
                // is not materialized first, unlike the removal in HomeFeedTests.
                foreach (var post in data["Posts"].Where(p => (int)p["Id"] >= 101 && (int)p["Id"] <= 110))
                    post["Hashtags"] = new JArray("finance");
            }));
            French(app.Phone);
            app.Phone.Tap("menu_more_settings");
            app.Phone.Tap("recyclerView[0]/label");
            app.Phone.Tap("menuItemRecylerView[2]/recycler_cell_menuItem_tag_label");
            // Row 1 of the Finance level is its see-all-posts row, listing the posts of Finance
            // and its sub-tags; the single scroll loads the second page.
            app.Phone.Tap("menuItemRecylerView[1]/recycler_cell_menuItem_seeAllPosts_label");
            app.Phone.Scroll("fragment_recyclerview");
            var screen = app.Screen();
            Assert.Contains("#postTitle TextView \"Finance\"", screen);
            // 11 posts under Finance and its sub-tags, on two pages, after the header row.
            Assert.Contains("#fragment_recyclerview RecyclerView 12 of 12 rows", screen);
            Assert.Contains("\"Webinaire : lire un bilan\"", screen);

            // Row 1 is the first post under the header; the #finance link inside it opens the
            // hashtag result list.
            app.Phone.Tap("fragment_recyclerview[1]/title");
            app.Phone.Tap("text:#finance");
            screen = app.Screen();
            Assert.Contains("#HashtagResultHeaderViewHolder_Label TextView \"#finance\"", screen);
            // The header, page 1's 10 posts and the loading row after them.
            Assert.Contains("#hashtagResultRecyclerView RecyclerView 8 of 12 rows", screen);
            // The back button in the hashtag header returns to the post the hashtag was opened
            // from, not to the tag list.
            app.Phone.Tap("hashtagResultRecyclerView[0]/HashtagResultHeaderViewHolder_BackBtn");
            Assert.Contains("fragments: PostFragment", app.Screen());
        }

        /// <summary>
        /// Métiers' see-all-posts row lists one post after the header, giving 2 rows; after going
        /// back and dropping the network, the same row shows the connection message instead of a
        /// list.
        /// </summary>
        [Fact]
        public void PostsOfACategory_ThenOfflineTheNetworkState()
        {
            using var app = SignedIn();
            app.Phone.Tap("menu_more_settings");
            app.Phone.Tap("recyclerView[0]/label");
            app.Phone.Tap("menuItemRecylerView[1]/recycler_cell_menuItem_seeAllPosts_label");
            var screen = app.Screen();
            Assert.Contains("#postTitle TextView \"Métiers\"", screen);
            Assert.Contains("\"Closing guide 2026\"", screen);
            Assert.Contains("#fragment_recyclerview RecyclerView 2 of 2 rows", screen);

            app.Phone.Tap("fragment_recyclerview[0]/backBtn");
            // Offline is turned on while the level is still shown, so its see-all row can still be
            // tapped and the posts load is what meets the missing network.
            app.Phone.Offline(true);
            app.Phone.Tap("menuItemRecylerView[1]/recycler_cell_menuItem_seeAllPosts_label");
            Assert.Contains("\"Check your connection and try again.\"", app.Screen());
        }

        [Fact]
        public void Discover_OfflineShowsTheNetworkStateAndACategoryWithoutTagsItsEmptyState()
        {
            // Offline before the search tab opens, the discover screen shows the connection
            // message and no tag tiles.
            using var app = SignedIn("admin", "Admin2026!");
            app.Phone.Offline(true);
            app.Phone.Tap("menu_search");
            var screen = app.Screen();
            Assert.Contains("#emptystate_message_textview TextView \"Check your connection and try again.\"", screen);
            Assert.DoesNotContain("#Search_SuggestedTagsRecycler", screen);

            // Back online, the second platform's Événements category has no tags: its list has 0
            // rows and the message is the no-tags one, not the network one.
            app.Phone.Offline(false);
            SecondPlatform(app.Phone);
            app.Phone.Tap("menu_search");
            Assert.Contains("#tabs TabLayout *\"Sécurité\" \"Événements\"", app.Screen());
            app.Phone.Tap("text:Événements");
            screen = app.Screen();
            Assert.Contains("#Search_SuggestedTagsRecycler RecyclerView 0 of 0 rows", screen);
            Assert.Contains("#emptystate_message_textview TextView \"There are no tags in this category yet.\"", screen);
            Assert.DoesNotContain("Check your connection", screen);
        }

        /// <summary>
        /// With the starter data the discover tab has no tabs row and four top-level tags, and the
        /// menu tab opens its single menu item's level in place, so the header has no back button.
        /// </summary>
        [Fact]
        public void Starter_OnePageOfTopLevelTagsAndTheSingleMenuItemOpensInPlace()
        {
            using var app = SignedIn("starter", "Starter2026!", "starter.json");
            app.Phone.Tap("menu_search");
            var screen = app.Screen();
            Assert.DoesNotContain("#tabs", screen);
            Assert.Equal(4, Count(screen, "#Search_Tag TextView"));

            app.Phone.Tap("menu_more_settings");
            screen = app.Screen();
            Assert.Contains("#recycler_cell_tagCategoryResult_header_txt TextView \"Thématiques\"", screen);
            Assert.DoesNotContain("header_back_btn", screen);
            app.Phone.Tap("menuItemRecylerView[5]/recycler_cell_menuItem_tag_label");
            screen = app.Screen();
            // A tag without posts: the Starter empty state, and no action button.
            Assert.Contains("#postTitle TextView \"Archives\"", screen);
            Assert.Contains("\"There are no posts in this theme yet.\"", screen);
            Assert.DoesNotContain("#actionBtn", screen);
        }

        /// <summary>
        /// A blank query, a quoted phrase with no match, a refresh on the empty result, the phrase
        /// in the right order and a history clear made offline run in that order on one app.
        /// </summary>
        [Fact]
        public void Search_BlankQueryDoesNothingPhraseWithoutMatchKeepsItsEmptyStateAndClearingOfflineToasts()
        {
            using var app = SignedIn();
            app.Phone.Tap("menu_search");
            app.Phone.Tap("searchHeaderEditText");
            // A query of spaces only is not submitted: the opened search screen stays.
            app.Phone.Type("SearchOpened_Recycler[0]/searchEdt", "   ");
            app.Phone.Done("SearchOpened_Recycler[0]/searchEdt");
            Assert.Contains("fragments: SearchOpenedFragment", app.Screen());

            // A quoted phrase matches as a whole: both words are in "Training plan 2027", not in this order.
            app.Phone.Type("SearchOpened_Recycler[0]/searchEdt", "\"plan training\"");
            app.Phone.Done("SearchOpened_Recycler[0]/searchEdt");
            var screen = app.Screen();
            Assert.Contains("\"No post matches your search.\"", screen);
            // Binding the empty-state list asks for no further page, which would drop its empty-state row.
            Assert.Contains("#SearchResultFragment_RecyclerView RecyclerView 3 of 3 rows", screen);
            // A pull to refresh on the empty result keeps the same 3 rows, so refreshing does not
            // drop the empty-state row either.
            app.Phone.Refresh("SearchResultFragment_RefreshLayout");
            Assert.Contains("RecyclerView 3 of 3 rows", app.Screen());
            // The same two words in the order of the title now match, showing that the phrase
            // match depends on word order.
            app.Phone.Type("SearchResultFragment_RecyclerView[0]/searchEdt", "\"training plan\"");
            app.Phone.Done("SearchResultFragment_RecyclerView[0]/searchEdt");
            Assert.Contains("\"Training plan 2027\"", app.Screen());

            app.Phone.Tap("SearchResultFragment_RecyclerView[0]/searchCancel");
            // The history is cleared while offline: a toast reports the missing connection, and
            // the quoted query is still listed with its quotes kept inside the displayed text.
            app.Phone.Offline(true);
            app.Phone.Tap("SearchOpened_Recycler[1]/OpenCloseArrows");
            app.Phone.Dialog("Clear all");
            screen = app.Screen();
            Assert.Contains("No internet connection", screen);
            Assert.Contains("#SearchOpened_Search TextView \"\"plan training\"\"", screen);
        }

        /// <summary>
        /// The second platform's menu is a list, not a grid. A row that is a page opens its
        /// children with no see-all-posts row, so its first child is row 1. That child's own level
        /// has the see-all row and puts its first tag at row 2.
        /// </summary>
        [Fact]
        public void Menu_ListModeLevelsAndOfflinePullShowsTheNetworkState()
        {
            using var app = SignedIn("admin", "Admin2026!");
            SecondPlatform(app.Phone);
            app.Phone.Tap("menu_more_settings");
            var screen = app.Screen();
            Assert.Contains("#mainHeader TextView \"MENU\"", screen);
            Assert.Contains("#generalMenuRecyclerView RecyclerView 3 of 3 rows", screen);
            // A page is not clickable: no "see all posts" row; its child is.
            app.Phone.Tap("generalMenuRecyclerView[2]/recycler_cell_menuItem_tag_label");
            screen = app.Screen();
            Assert.Contains("header_txt TextView \"Documentation\"", screen);
            Assert.DoesNotContain("See all posts", screen);
            app.Phone.Tap("menuItemRecylerView[1]/recycler_cell_menuItem_tag_label");
            screen = app.Screen();
            Assert.Contains("header_menuitempath TextView \"Documentation\"", screen);
            Assert.Contains("\"See all posts\"", screen);
            app.Phone.Tap("menuItemRecylerView[2]/recycler_cell_menuItem_tag_label");
            Assert.Contains("#postTitle TextView \"Archives\"", app.Screen());

            // Three Backs go from Archives' posts back through both levels to the menu list; the
            // offline pull then replaces the list with the network message.
            app.Phone.Back();
            app.Phone.Back();
            app.Phone.Back();
            app.Phone.Offline(true);
            app.Phone.Refresh("swipeRefreshLayout");
            screen = app.Screen();
            Assert.Contains("#emptystate_message_textview TextView \"Check your connection and try again.\"", screen);
            Assert.DoesNotContain("\"Documentation\"", screen);
        }
    }
}
