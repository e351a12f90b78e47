/*
 * Drives the app through app.Phone to test three user flows: opening platform links, sharing URLs
 * or files into the app, and writing a post. Each test builds its own TestApp and signs in,
 * through SignedIn or by hand. Assertions then search the screen, which is a text dump of widget
 * ids, texts, dialog lines and toasts. CloseTutorials runs after every navigation that may show a
 * first-use tutorial and returns the screen it settles on, so Open and NewPost hand callers a
 * screen to assert on directly. PhoneFile makes throwaway copies of the server's media so pickers
 * and shares get real files.
 */
using System;
using System.IO;
using Xunit;

namespace DrateTix.Tests
{
    /// <summary>Jobs: open a platform link, share into the app, write a post.</summary>
    public class LinksShareNewPostTests
    {
        // A host of the app's link filter: the server gets the whole url to identify, nothing calls that host.
        const string Link = "https://demo.knowledge-hub.example";
        /// <summary>
        /// Toast expected when an account without the right to suggest posts shares into the app;
        /// it is checked for both a URL share and a file share.
        /// </summary>
        const string NoAccess = "toast: You are not allowed to suggest posts.";

        /// <summary>
        /// Connects, signs in with the given account and clears any first-use tutorials, so each
        /// test starts from a settled screen; the caller owns and disposes the returned app.
        /// </summary>
        static TestApp SignedIn(string login, string password)
        {
            var app = new TestApp();
            app.Connect().SignIn(login, password);
            CloseTutorials(app);
            return app;
        }

        // The tutorials shown the first time (home, new post) are closed.
        static string CloseTutorials(TestApp app)
        {
            // The screen is read again after each close because one tutorial can follow another;
            // when none shows, the first read is returned untouched.
            var screen = app.Screen();
            while (screen.Contains("fragments: TutorialFragment"))
            {
                app.Phone.Tap("closeBtn");
                screen = app.Screen();
            }
            return screen;
        }

        static string Open(TestApp app, string path)
        {
            // The path is appended to the link host, so "/post/121" becomes the full link the
            // phone opens and the app passes on.
            app.Phone.Open(Link + path);
            return CloseTutorials(app);
        }

        // A copy of one of the server's media files, as a file on the phone.
        static string PhoneFile(string media, string name)
        {
            // A fresh folder per call lets the same target name, such as photo.png, be created
            // twice in one test without File.Copy failing on an existing file, while keeping the
            // name the app shows for the attachment.
            var path = Path.Combine(Path.GetTempPath(), "dratetix-links-" + Guid.NewGuid().ToString("N"), name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // Source files come from the Data/Medias folder beside the test binaries.
            File.Copy(Path.Combine(AppContext.BaseDirectory, "Data", "Medias", media), path);
            return path;
        }

        /// <summary>
        /// kind is the label of the source chosen in the attachment dialog, such as "Document" or
        /// "Gallery".
        /// </summary>
        static void AddAttachment(TestApp app, string kind, string file)
        {
            app.Phone.Tap("addAttachmentBtn");
            app.Phone.Dialog(kind);
            app.Phone.PickFile(file);
        }

        static void AddTag(TestApp app, string text)
        {
            // Types a prefix, then picks the first suggestion, so the tag added is whichever one
            // the list shows first for that prefix.
            app.Phone.Type("tagAutocompleteTxtView", text);
            app.Phone.Pick("tagAutocompleteTxtView", 0);
        }

        static string NewPost(TestApp app)
        {
            app.Phone.Tap("menu_profile");
            // Scrolling brings the post row into view before the screen is searched for it.
            app.Phone.Scroll("profile_RecyclerView");
            // The row reads "Create a new post" or "Suggest a post" depending on the account's
            // rights; the label found on screen decides which one is tapped.
            app.Phone.Tap(app.Screen().Contains("\"Create a new post\"") ? "text:Create a new post" : "text:Suggest a post");
            return CloseTutorials(app);
        }

        // Job 21
        [Fact]
        public void OpenLink_WhileSignedOut_OpensThePostAfterSignIn_ALinkOfAPlatformTheUserCannotUseOffersNoSwitch()
        {
            using var app = new TestApp();
            app.Connect();
            // While signed out, the link first leads to sign-in; after SignIn the app still opens
            // the linked post.
            app.Phone.Open(Link + "/post/121");
            Assert.Contains("activity: LoginActivity", app.Screen());
            app.SignIn();
            var screen = CloseTutorials(app);
            Assert.Contains("fragments: PostFragment", screen);
            Assert.Contains("#APF_PostTitleTextView TextView \"Internal mobile app released\"", screen);

            // Post 130 belongs to a platform this account cannot use, so neither a switch dialog
            // nor the post appears.
            screen = Open(app, "/post/130");
            Assert.DoesNotContain("dialog:", screen);
            Assert.DoesNotContain("Procédure en cas d'incident chimique", screen);
        }

        [Fact]
        public void OpenLink_EachKindOpensItsScreen_AndALinkOfAnUnknownKindOpensHome()
        {
            using var app = SignedIn("admin", "Admin2026!");
            // A newsletter article link with two ids opens the post screen, as a plain post link
            // does.
            var screen = Open(app, "/article-de-newsletter/120/77");
            Assert.Contains("#APF_PostTitleTextView TextView \"Closing guide 2026\"", screen);

            // A search link fills the search field with the q value and shows the matching
            // results.
            screen = Open(app, "/search?q=mobile");
            Assert.Contains("fragments: SearchResultFragment", screen);
            Assert.Contains("#searchEdt EditText \"mobile\"", screen);
            Assert.Contains("\"Internal mobile app released\"", screen);

            screen = Open(app, "/hashtag/closing");
            Assert.Contains("#HashtagResultHeaderViewHolder_Label TextView \"#closing\"", screen);
            Assert.Contains("#title TextView \"Closing guide 2026\"", screen);

            screen = Open(app, "/thematique/21");
            Assert.Contains("fragments: MenuItemResultFragment", screen);
            Assert.Contains("#postTitle TextView \"Comptabilité\"", screen);

            // A home link without an item opens the Menu tab.
            Assert.Contains("fragments: GeneralMenuFragment", Open(app, "/home"));

            // In the link filter (/tag) but of no kind the platform knows: Home.
            screen = Open(app, "/tag/5");
            // A link kind the platform does not know falls back to Home without any dialog.
            Assert.Contains("fragments: HomePageFragment", screen);
            Assert.DoesNotContain("dialog:", screen);
        }

        [Fact]
        public void OpenLink_ToAPostOfAnotherPlatform_OffersTheSwitch_StayKeepsHome_SwitchOpensThePost()
        {
            using var app = SignedIn("admin", "Admin2026!");
            var screen = Open(app, "/post/130");
            // The dialog line has an empty title followed by a message naming the post.
            Assert.Contains("dialog: \"\" \"The post \"Procédure en cas d'incident chimique\" is not available on the current platform.\"", screen);
            // Staying keeps Home on screen; the same link is then opened again to try the other
            // choice.
            app.Phone.Dialog("Stay on the current platform");
            Assert.Contains("fragments: HomePageFragment", app.Screen());

            Open(app, "/post/130");
            // Switching opens the post; tutorials from the new platform's first load are closed
            // before the check.
            app.Phone.Dialog("Switch to Filiale Industrie");
            screen = CloseTutorials(app);
            Assert.Contains("fragments: PostFragment", screen);
            Assert.Contains("#APF_PostTitleTextView TextView \"Procédure en cas d'incident chimique\"", screen);
        }

        // Job 22
        [Fact]
        public void ShareUrl_OpensANewPostPrefilledFromTheGrabbedPage()
        {
            using var app = SignedIn("lmartin", "Lea2026!x");
            // The shared text has words around the URL; only the URL becomes the source, and the
            // title, header, image and body are grabbed from that page.
            app.Phone.Share("Regardez " + app.Url + "/Medias/pages/actualite.html");
            var screen = CloseTutorials(app);
            Assert.Contains("fragments: NewPostFragment", screen);
            Assert.Contains("#sourceUrlTextView TextView \"" + app.Url + "/Medias/pages/actualite.html\"", screen);
            Assert.Contains("#createPostTitleEditText EditText \"Salon de l'innovation 2027\"", screen);
            Assert.Contains("#createPostHearderTextEditText EditText \"Le salon ouvre ses portes le 12 mars.\"", screen);
            Assert.Contains("#headerImageImageView ImageView src=" + app.Url + "/Medias/images/post.png", screen);
            Assert.Contains("#createPostTextEditText EditText \"Le salon réunit 40 exposants.\\nInscription sur le portail.\"", screen);
            // This account gets the suggest button rather than a publish button.
            Assert.Contains("#suggestToAdminsBtn Button \"Suggest to watchers\"", screen);
        }

        [Fact]
        public void ShareFiles_AreAttached_AndAnUrlTheServerCannotGrabShowsTheErrorAndKeepsTheUrlInTheText()
        {
            using var app = SignedIn("lmartin", "Lea2026!x");
            // Sharing two files opens a new post that lists both as attachments under the names
            // given to PhoneFile.
            app.Phone.ShareFiles(PhoneFile("images/post.png", "photo.png"), PhoneFile("files/procedure-cloture.pdf", "rapport.pdf"));
            var screen = CloseTutorials(app);
            Assert.Contains("#customTextViewWithDeleteBtnTextView TextView \"photo.png\"", screen);
            Assert.Contains("#customTextViewWithDeleteBtnTextView TextView \"rapport.pdf\"", screen);

            var pdf = app.Url + "/Medias/files/checklist-cloture.pdf";
            // A second share, of a PDF URL, cannot be grabbed, so an error dialog shows.
            app.Phone.Share(pdf);
            Assert.Contains("dialog: \"Error\" \"This page could not be grabbed. You can still write the post yourself.\"", app.Screen());
            app.Phone.Dialog("OK");
            screen = app.Screen();
            // After OK the URL sits in the body and the title is empty. The attachments shared
            // before are gone, because the share starts a new post.
            Assert.Contains("#createPostTextEditText EditText \"" + pdf + "\"", screen);
            Assert.Contains("#createPostTitleEditText EditText \"\"", screen);
            Assert.DoesNotContain("photo.png", screen);
        }

        [Fact]
        public void Share_ByAUserWithoutTheRightToSuggest_ShowsNoAccessAndHomeStays()
        {
            using var app = SignedIn("jdupont", "Jean2026!");
            app.Phone.Share(app.Url + "/Medias/pages/actualite.html");
            var screen = app.Screen();
            // A URL share shows the no-access toast and Home stays; a file share is then refused
            // the same way.
            Assert.Contains(NoAccess, screen);
            Assert.Contains("fragments: HomePageFragment", screen);
            app.Phone.ShareFiles(PhoneFile("images/post.png", "photo.png"));
            Assert.Contains(NoAccess, app.Screen());
        }

        // Job 23
        [Fact]
        public void WritePost_AnAdminPublishesWithACameraImageATagAndADocument_AndThePostIsOnHome()
        {
            using var app = SignedIn("admin", "Admin2026!");
            var screen = NewPost(app);
            // An admin's form offers a draft button.
            Assert.Contains("#saveAsDraftBtn Button \"Save as draft\"", screen);
            app.Phone.Type("createPostTitleEditText", "Inventaire annuel");
            app.Phone.Type("createPostHearderTextEditText", "Le calendrier de l'inventaire.");
            app.Phone.Type("createPostTextEditText", "Comptage le 30 décembre #inventaire");
            app.Phone.Tap("headerImageTakeAPictureBtn");
            app.Phone.Dialog("Camera");
            app.Phone.PickFile(PhoneFile("images/post.png", "photo.png"));
            // The camera pick turns up as a jpg named Photo_ in NewPostFiles, even though the
            // picked file is a png.
            Assert.Matches("#headerImageImageView ImageView src=file://.*/NewPostFiles/Photo_.*\\.jpg", app.Screen());
            app.Phone.Type("tagAutocompleteTxtView", "Co");
            // Typing "Co" lists tag suggestions, and the first one is picked.
            Assert.Contains("suggestion 0: \"Comptabilité Métiers\"", app.Screen());
            app.Phone.Pick("tagAutocompleteTxtView", 0);
            AddAttachment(app, "Document", PhoneFile("files/procedure-cloture.pdf", "rapport.pdf"));
            // Publishing confirms with a dialog; the post is then opened from Home.
            app.Phone.Tap("saveAndPublishBtn");
            Assert.Contains("\"Your post has been published.\"", app.Screen());
            app.Phone.Dialog("OK");

            app.Phone.Tap("menu_home");
            app.Phone.Tap("text:Inventaire annuel");
            screen = app.Screen();
            // The tag shows in upper case on the post, the hashtag in the body becomes a button
            // and the attachment becomes a button named by its file.
            Assert.Contains("#APF_PostTagTextView TextView \"COMPTABILITÉ\"", screen);
            Assert.Contains("#APF_PostHeaderTextView TextView \"Le calendrier de l'inventaire.\"", screen);
            Assert.Contains("Button \"#inventaire\"", screen);
            Assert.Contains("Button \"rapport.pdf\"", screen);
        }

        [Fact]
        public void WritePost_AnEmptyTitleSendsNothing_ACancelledPickAddsNothing_RemovedTagsAndFilesAreDropped()
        {
            using var app = SignedIn("admin", "Admin2026!");
            NewPost(app);
            // Publishing with no title shows the inline error and no dialog, because nothing is
            // sent.
            app.Phone.Tap("saveAndPublishBtn");
            var screen = app.Screen();
            Assert.Contains("#createPostTitleErrorMessageTextView TextView \"The title is required\"", screen);
            Assert.DoesNotContain("dialog:", screen);

            app.Phone.Tap("addAttachmentBtn");
            app.Phone.Dialog("Document");
            // Cancelling a document pick and a gallery pick for the header leaves no attachment
            // row and no header image.
            app.Phone.CancelPick();
            app.Phone.Tap("headerImageTakeAPictureBtn");
            app.Phone.Dialog("Gallery");
            app.Phone.CancelPick();
            screen = app.Screen();
            Assert.DoesNotContain("customTextViewWithDeleteBtn", screen);
            Assert.DoesNotContain("#headerImageImageView ImageView src=", screen);

            AddTag(app, "Fi");
            AddAttachment(app, "Gallery", PhoneFile("images/post.png", "photo.png"));
            // The tag's remove button and the attachment's delete button drop both from the form.
            app.Phone.Tap("customTagImageBtn");
            app.Phone.Tap("customTextViewWithDeleteBtnImageBtn");
            screen = app.Screen();
            Assert.DoesNotContain("customTagTextView", screen);
            Assert.DoesNotContain("photo.png", screen);

            app.Phone.Type("createPostTitleEditText", "Note sans tag");
            // The draft is saved and confirmed but does not appear on Home.
            app.Phone.Tap("saveAsDraftBtn");
            Assert.Contains("\"Your post has been saved as a draft.\"", app.Screen());
            app.Phone.Dialog("OK");
            app.Phone.Tap("menu_home");
            Assert.DoesNotContain("Note sans tag", app.Screen());
        }

        [Fact]
        public void WritePost_TagSuggestionsNarrowAsTheUserTypesOn_EvenWithoutNetwork()
        {
            using var app = SignedIn("admin", "Admin2026!");
            NewPost(app);
            app.Phone.Type("tagAutocompleteTxtView", "Fi");
            Assert.Contains("suggestion 1: \"Fiscalité Métiers\"", app.Screen());
            // With the network gone, typing on still narrows the list that was already received.
            app.Phone.Offline(true);
            app.Phone.Type("tagAutocompleteTxtView", "Fis");
            var screen = app.Screen();
            // Suggestion 0 follows the typed "Fis", the newline ends the match at its closing
            // quote, and no Finance entry remains.
            Assert.Contains("\"Fis\" suggestion 0: \"Fiscalité Métiers\"\n", screen);
            Assert.DoesNotContain("Finance", screen);
        }

        [Fact]
        public void WritePost_APlainUserSuggestsAGrabbedPageWithoutTags_AndItStaysOffHome()
        {
            using var app = SignedIn("lmartin", "Lea2026!x");
            var screen = NewPost(app);
            // A plain user's form has no tag field and no publish button.
            Assert.DoesNotContain("tagAutocompleteTxtView", screen);
            Assert.DoesNotContain("saveAndPublishBtn", screen);
            AddAttachment(app, "Document", PhoneFile("files/procedure-cloture.pdf", "budget-2027.pdf"));
            // The grab dialog takes a URL and fills the form from that page.
            app.Phone.Tap("grabBtn");
            app.Phone.Type("text:URL", app.Url + "/Medias/pages/actualite.html");
            app.Phone.Dialog("Confirm");
            // The grab starts a new post: the attachment picked before is neither shown nor sent.
            screen = app.Screen();
            Assert.Contains("#createPostTitleEditText EditText \"Salon de l'innovation 2027\"", screen);
            Assert.DoesNotContain("budget-2027.pdf", screen);
            // Suggesting sends the post for review, so it does not show on Home.
            app.Phone.Tap("suggestToAdminsBtn");
            Assert.Contains("\"Your post has been sent to the watchers for review.\"", app.Screen());
            app.Phone.Dialog("OK");
            app.Phone.Tap("menu_home");
            Assert.DoesNotContain("Salon de l'innovation 2027", app.Screen());
        }
    }
}
