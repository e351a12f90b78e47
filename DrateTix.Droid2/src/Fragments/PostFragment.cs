/*
 * Shows a single post full screen. It fetches the post by id, records it as read, and fills a
 * fixed layout: header image, date, source link, title, header text, a main-tag badge, the HTML
 * body, wrapping rows of tag and hashtag buttons, attachment buttons, and buttons for PDFs taken
 * out of the body. OnActivityCreated starts LoadPostLayoutAsync, which stores the result in _Post;
 * every Load and Populate method afterwards reads that field, so they only work once it is
 * non-null. Tag and hashtag buttons navigate to result fragments, and attachment and PDF buttons
 * download the file and hand it to an external viewer through a content URI. While loading or
 * downloading, the overlay is shown and the scroll view's Clickable flag is off, and finally
 * blocks restore both.
 */
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.CoordinatorLayout.Widget;
using Google.Android.Material.FloatingActionButton;
using HtmlAgilityPack;
using DrateTix.Core.Utils;
using DrateTix.Core.ViewModels;
using DrateTix.Droid2.Components;
using DrateTix.Droid2.Fragments;
using DrateTix.Droid2.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using KBSuite.ApiMobileDTO;
using DrateTix.Core.Helpers;
using AndroidX.Fragment.App;
using AndroidX.Core.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using Com.Bumptech.Glide.Request;
using Com.Bumptech.Glide;
using Android.Content.Res;
using DrateTix.DataAccess;
using Orientation = Android.Widget.Orientation;

namespace DrateTix.Droid2.Fragments
{
    /// <summary>
    /// Keeps the ids it was created with and the post fetched from them. Views are looked up from
    /// _Fragment each time a populate method runs, so every such method needs OnCreateView to have
    /// run first.
    /// </summary>
    public class PostFragment : BaseFragment
    {
        
        #region --PRIVATE PROPERTIES--

        /// <summary>
        /// Set by LoadPostLayoutAsync. FindAndRemoveEmbeddedPdfsFromPostText rewrites its body
        /// text, LoadPostTags and LoadPostHashtags reorder its lists in place, and
        /// PostFavoriteBtn_Click flips its IsBookmarked flag.
        /// </summary>
        private Post _Post;
        private int _PostId;
        /// <summary>
        /// Both optional ids are used only as arguments to the read statistic call in SetPostAsRead
        /// and may stay null.
        /// </summary>
        private int? _NewsletterSendingId;
        private int? _PostNotificationId;

        private View _Fragment;
        private ImageView PostHeaderImage;
        private ImageButton PostBackBtn;
        private ImageButton PostActionBtn;
        private ImageButton PostFavoriteBtn;
        private TextView PostTagTextView;
        private TextView PostDateTextView;
        private TextView PostTitleTextView;
        private TextView PostHeaderTextView;
        private TextView PostSourceTextView;
        private Android.Webkit.WebView PostBodyWebView;

        /// <summary>
        /// Spacing in pixels, used for the margins around tag, hashtag and attachment views and in
        /// the row-width sum of the wrapping layout.
        /// </summary>
        private int _Padding = 10;
        #endregion

        #region --CONSTRUCTORS--

        /// <summary>
        /// The activity is kept for inflation context, assets, navigation and toasts. Nothing is
        /// loaded here; the post is fetched only when OnActivityCreated runs.
        /// </summary>
        public PostFragment(MainActivity mainActivity, int postId, int? newsletterSendingId = null, int? postNotificationId = null)
        {
            _MainActivity = mainActivity;
            _PostId = postId;
            _NewsletterSendingId = newsletterSendingId;
            _PostNotificationId = postNotificationId;
        }


        #endregion

        #region --METHODS--

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Tracks the display with the post id as a property before the layout is inflated.
            AppCenterHelper.TrackEvent("Display post view", nameof(PostFragment), "OnCreate", new Dictionary<string, string>() {
                {"PostId", _PostId.ToString() }
            });

            // attachToRoot is false because the fragment manager adds the returned view to the
            // container itself.
            _Fragment = inflater.Inflate(Resource.Layout.fragment_post, container, false);
            SetViewParent(_Fragment, _MainActivity);

            return _Fragment;
        }

        /// <summary>
        /// Declared async void because it overrides a lifecycle callback. LoadPostLayoutAsync wraps
        /// its work in try/catch, so failures there end in an empty state instead of reaching this
        /// void method.
        /// </summary>
        public async override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            await LoadPostLayoutAsync();
        }

        public async Task LoadPostLayoutAsync()
        {
            try
            {
                // Clears any earlier empty state and blocks interaction before the network calls,
                // so a reload through this method starts from a neutral screen.
                HideEmptyState();
                ShowFragmentOverlay();
                EnablePostLayoutTouch(false);

                // Set post as read
                if(!Settings.IsStarter)
                {
                    // Awaited before the fetch, so the read statistic and notification update are
                    // sent first. SetPostAsRead catches its own errors, so a failure there does
                    // not stop the post from loading.
                    await SetPostAsRead();
                }

                // The connection state and the cache setting are passed to the client, and a null
                // result is handled below as offline or not found. If Settings.UserId has no
                // value, .Value throws and the catch shows the not-found empty state.
                _Post = await Api.GetClient<ApiClientPost>().GetPost(_PostId, Settings.UserId.Value, Settings.LanguageId, ConnectivityTest.CheckConnection(), Settings.CacheIsActive);

                if (_Post != null)
                {
                    // The scroll view is made visible again here because
                    // PostFragmentShowEmptyState sets it Invisible after an earlier failure.
                    var PostLayoutScrollView = _Fragment.FindViewById<ScrollView>(Resource.Id.APF_PostLayoutScrollView);
                    PostLayoutScrollView.Visibility = ViewStates.Visible;

                    InitPostView();
                }
                else
                {
                    // Connectivity is checked again to pick the message. Offline gets the
                    // no-connection state with no error report; online means the server returned
                    // nothing, which is reported as an error.
                    if (!ConnectivityTest.CheckConnection())
                    {
                        PostFragmentShowEmptyState(Core.ViewModels.eTypeEmptyState.NoInternetConnection);
                    }
                    else
                    {
                        PostFragmentShowEmptyState(Core.ViewModels.eTypeEmptyState.NoPostListFound);
                        AppCenterHelper.TrackError(nameof(PostFragment), nameof(OnCreate), new Exception("Post is null. Post Id is : " + _PostId.ToString()));
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception ends here with the generic not-found state, including one thrown
                // while filling views in InitPostView.
                PostFragmentShowEmptyState(Core.ViewModels.eTypeEmptyState.NoPostListFound);
                AppCenterHelper.TrackError(nameof(PostFragment), nameof(OnCreate), ex);
            }
            finally
            {
                // Runs on success and on failure, so the overlay is lifted and touch restored
                // after every load attempt.
                HideFragmentOverlay();
                EnablePostLayoutTouch(true);
            }
        }

        /// <summary>
        /// Invisible rather than Gone keeps the scroll view's space in the layout while the base
        /// class shows the empty state.
        /// </summary>
        public void PostFragmentShowEmptyState(eTypeEmptyState state)
        {
            var PostLayoutScrollView = _Fragment.FindViewById<ScrollView>(Resource.Id.APF_PostLayoutScrollView);
            PostLayoutScrollView.Visibility = ViewStates.Invisible;

            ShowEmptyState(state);
        }

        /// <summary>
        /// Order matters. Texts are filled before the body, and within LoadPostTexts the date comes
        /// before the source, because the source step appends to the date text. Exceptions from
        /// steps that do not catch their own errors reach LoadPostLayoutAsync and replace the whole
        /// view with the empty state.
        /// </summary>
        public void InitPostView()
        {
            LoadPostHeaderImage();

            SetImageButtons();

            LoadPostTexts();

            LoadPostBody();

            LoadPostTags();

            LoadPostHashtags();

            LoadPostAttachments();

        }

        public void LoadPostHeaderImage()
        {
            PostHeaderImage = _Fragment.FindViewById<ImageView>(Resource.Id.APF_PostHeaderImage);

            // Loading is delegated to CustomImageView with the post's header image value and a
            // placeholder drawable.
            CustomImageView.InitCustomImageView(PostHeaderImage, _Post.Datas.HeaderImage, Resource.Drawable.place_holder_post);
        }

        public void SetImageButtons()
        {
            PostBackBtn = _Fragment.FindViewById<ImageButton>(Resource.Id.APF_PostBackBtn);       

            // Alpha 99 out of 255 gives a translucent primary-colored background.
            PostBackBtn.SetBackgroundColor(new Android.Graphics.Color(Colors.Primary.R, Colors.Primary.G, Colors.Primary.B, 99));
            PostBackBtn.Click += PostBackBtn_Click;

            PostActionBtn = _Fragment.FindViewById<ImageButton>(Resource.Id.APF_PostActionBtn);

            // With sharing disabled the share button is hidden; otherwise it gets the same
            // translucent background as the back button.
            if(Settings.PostShareState == ePostShare.Disabled)
            {
                PostActionBtn.Visibility = ViewStates.Gone;
            }
            else
            {
                PostActionBtn.Visibility = ViewStates.Visible;
                PostActionBtn.SetBackgroundColor(new Android.Graphics.Color(Colors.Primary.R, Colors.Primary.G, Colors.Primary.B, 99));
            }

            PostActionBtn.Click += PostActionBtn_Click;

            PostFavoriteBtn = _Fragment.FindViewById<ImageButton>(Resource.Id.APF_PostFavoriteBtn);

            // The icon reflects the fetched bookmark state. Starter users get the button hidden
            // and no click handler, so they cannot change bookmarks from here.
            SetFavoriteBtn(_Post.IsBookmarked);
        
            if(Settings.IsStarter)
            {
                PostFavoriteBtn.Visibility = ViewStates.Gone;
            }
            else
            {
                PostFavoriteBtn.Visibility = ViewStates.Visible;
                PostFavoriteBtn.Click += PostFavoriteBtn_Click;
            }
        }

        void SetFavoriteBtn(bool isBookmarked)
        {
            // Picks the bookmarked or not-bookmarked drawable from the flag passed in rather than
            // from _Post. This lets PostFavoriteBtn_Click show the new state before it flips the
            // field.
            var favBtnImage = ContextCompat.GetDrawable(_MainActivity.ApplicationContext, isBookmarked ? Resource.Drawable.post_bookmarked_icon : Resource.Drawable.post_bookmark_icon);
            PostFavoriteBtn.SetImageDrawable(favBtnImage);
        }

        public void LoadPostTexts()
        {
            #region --DATE--

            // The date runs first because PopulatePostSourceTextView later appends a separator to
            // the date text.
            PopulatePostDate();

            #endregion

            #region --SOURCE--

            PopulatePostSourceTextView();

            #endregion

            #region --TITLE--

            PopulatePostTitle();

            #endregion

            #region --HEADER--

            PopulatePostHeader();

            #endregion

            #region --TAG--

            PopulatePostTag();

            #endregion

        }

        private void PopulatePostDate()
        {
            PostDateTextView = _Fragment.FindViewById<TextView>(Resource.Id.APF_PostPublicDateTextView);

            // ToHumanDate formats the public date. The bold typeface is set after the helper call,
            // so it is the typeface the view ends up with.
            CustomTextView.InitCustomTextView(
                PostDateTextView, _MainActivity.Assets,
                Core.Utils.Date.ToHumanDate(_Post.Datas.PublicDate, true),
                noUpperCase: true, 10, Colors.WarmGreyColorCode);

            PostDateTextView.Typeface = Fonts.BoldTextStyle(_MainActivity.Assets);
        }

        private void PopulatePostTitle()
        {
            PostTitleTextView = _Fragment.FindViewById<TextView>(Resource.Id.APF_PostTitleTextView);

            CustomTextView.InitCustomTextView
            (
                PostTitleTextView, _MainActivity.Assets,
                _Post.Datas.Title,
                noUpperCase: true, 20, Colors.BlackColorCode
            );
        }

        private void PopulatePostHeader()
        {
            PostHeaderTextView = _Fragment.FindViewById<TextView>(Resource.Id.APF_PostHeaderTextView);

            // A null, empty or whitespace header hides the view instead of leaving an empty line.
            if (!string.IsNullOrWhiteSpace(_Post.Datas.RawHeaderText))
            {
                CustomTextView.InitCustomTextView
                (
                    PostHeaderTextView, _MainActivity.Assets,
                    _Post.Datas.RawHeaderText,
                    noUpperCase: true, 12, Colors.BlackColorCode
                );

                PostHeaderTextView.Typeface = Fonts.RegularTextStyle(_MainActivity.Assets);
            }
            else
            {
                PostHeaderTextView.Visibility = ViewStates.Gone;
            }
        }

        private void PopulatePostSourceTextView()
        {
            PostSourceTextView = _Fragment.FindViewById<TextView>(Resource.Id.APF_PostSourceTextView);

            // Only the first source is used. It is shown when it has a label or a URL, and a
            // whitespace label falls back to the translated Source text. With no usable source,
            // the view is hidden at the end of the method.
            if (_Post.Sources?.Count > 0 )
            {
                if(_Post.Sources[0].Label != null || _Post.Sources[0].Url != null)
                {
                    PostSourceTextView.Visibility = ViewStates.Visible;

                    var sourceLabel = "";

                    if (!string.IsNullOrWhiteSpace(_Post.Sources[0].Label))
                        sourceLabel = _Post.Sources[0].Label;
                    else
                        sourceLabel = Core.Translations.Texts.Source;

                    PostSourceTextView.TextSize = 10;
                    PostSourceTextView.SetTextColor(Colors.WarmGrey);
                    PostSourceTextView.Typeface = Fonts.BoldTextStyle(_MainActivity.Assets);

                    if (!string.IsNullOrWhiteSpace(_Post.Sources[0].Url))
                    {
                        try
                        {
                            // The URL and label are joined into an anchor and parsed in legacy
                            // HTML mode. A parse failure is only written to the console.
                            PostSourceTextView.TextFormatted = Html.FromHtml("<a href=\"" + _Post.Sources[0].Url + "\">" + sourceLabel + "</a>", FromHtmlOptions.ModeLegacy);
                        }
                        catch(Exception ex)
                        {
                            System.Console.WriteLine(ex);

                        }

                        // LinkMovementMethod makes the anchor span respond to taps and open its
                        // link.
                        PostSourceTextView.MovementMethod = LinkMovementMethod.Instance;
                    }
                    else
                        PostSourceTextView.Text = sourceLabel;

                    // Separate it between post Publish date
                    // ({Date} , {Source})
                    PostDateTextView.Text += ", ";

                    // Returning here skips the hide step below. That step runs only when there are
                    // no sources or the first source has neither label nor URL.
                    return;
                }
            }

            PostSourceTextView.Visibility = ViewStates.Gone;
        }

        private void PopulatePostTag()
        {
            PostTagTextView = _Fragment.FindViewById<TextView>(Resource.Id.APF_PostTagTextView);

            if (_Post.Tags?.Count > 0)
            {
                // Main tags sort first because OrderByDescending puts true before false, then
                // labels go alphabetically. PostTagTextView_Click uses the same ordering, so a tap
                // opens the tag shown.
                var mainTag = _Post.Tags.OrderByDescending(x => x.IsMain).ThenBy(x => x.Label).Select(x => x.Label).FirstOrDefault();

                PostTagTextView.Text = mainTag.ToUpper();

                PostTagTextView.Typeface = Fonts.SemiBoldTextStyle(_MainActivity.Assets);
                PostTagTextView.TextSize = 10;

                var background =  PostTagTextView.Background;
                // SrcAtop tints the existing background drawable with the primary color while
                // keeping its shape.
                background.SetColorFilter(new Android.Graphics.PorterDuffColorFilter(Utils.Colors.Primary, Android.Graphics.PorterDuff.Mode.SrcAtop));

                PostTagTextView.Visibility = ViewStates.Visible;

                // Removing the handler first leaves exactly one subscription if this method runs
                // again on the same view.
                PostTagTextView.Click -= PostTagTextView_Click;
                PostTagTextView.Click += PostTagTextView_Click;
            }
            else
            {
                PostTagTextView.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Builds a tag menu item from the top-sorted tag and navigates to its result list. Any
        /// failure is only tracked, and the user stays on the post.
        /// </summary>
        private void PostTagTextView_Click(object sender, EventArgs e)
        {
            try
            {
                if (_Post.Tags?.Count != 0)
                {
                    var mainTag = _Post.Tags.OrderByDescending(x => x.IsMain).ThenBy(x => x.Label).FirstOrDefault();

                    Fragment fragment = new MenuItemResultFragment(_MainActivity, new KBSuite.ApiMobileDTO.MenuItem()
                    {
                        Id = mainTag.Id,
                        Label = mainTag.Label,
                        Type = KBSuite.ApiMobileDTO.eMenuItemType.Tag
                    });

                    _MainActivity.NavigateToFragment(fragment, nameof(MenuItemResultFragment));
                }
            }
            catch (Exception ex)
            {
                AppCenterHelper.TrackError(nameof(PostFragment), nameof(PostTagTextView_Click), ex);
            }
        }

        public void LoadPostBody()
        {
            // Must run before the body is read below. It strips PDF iframes from _Post.Datas.Text
            // and returns their sources, which become buttons instead of embedded frames.
            var iframeLinks = FindAndRemoveEmbeddedPdfsFromPostText();

            PostBodyWebView = _Fragment.FindViewById<Android.Webkit.WebView>(Resource.Id.APF_PostBodyWebView);
            // The body HTML goes through IPFiltering before loading. The asset base URL lets
            // relative references in that HTML resolve against the app's assets folder.
            var personalizedHtml = IPFiltering.PersonalizePostHtmlForMobileWebViewDroid(_Post.Datas.Text);
            PostBodyWebView.LoadDataWithBaseURL("file:///android_asset", personalizedHtml, "text/html", "UTF-8", null);
            PostBodyWebView.Settings.JavaScriptEnabled = true;

            InsertEmbededPdfsAsWebViewsInsideItsLinearLayout(iframeLinks);
        }

        /// <summary>
        /// Lays out tag buttons in rows that wrap by measured width. Buttons collect in Rows until
        /// the next one would exceed the container width. The collected buttons then go into a new
        /// horizontal LinearLayout, with weights proportional to their widths. Errors are written
        /// to the console and leave any rows already added in place.
        /// </summary>
        public void LoadPostTags()
        {
            try
            {
                LinearLayout tagsLayout = _Fragment.FindViewById<LinearLayout>(Resource.Id.APF_PostTagsLinearLayout);

                if (_Post.Tags?.Count > 0)
                {
                    tagsLayout.Visibility = ViewStates.Visible;

                    // Row capacity in pixels, read from the container's current width.
                    int MaxWidth = tagsLayout.Width;
                    List<Button> Rows = new List<Button>();
                    int totalWidthPadding = 0;

                    // Main tags come first because false sorts before true in OrderBy(!IsMain);
                    // labels follow alphabetically. The sorted list replaces _Post.Tags, so the
                    // Last() checks below follow this order.
                    _Post.Tags = _Post.Tags
                        .OrderBy(x => !x.IsMain)
                        .ThenBy(x => x.Label)
                        .ThenBy(x => x.Label.Length)
                        .ToList();


                    foreach (PostTag Tag in _Post.Tags)
                    {
                        Button btn = new Button(_MainActivity)
                        {
                            Text = Tag.Label,
                            Typeface = Fonts.ItalicTextStyle(_MainActivity.Assets),
                            TextAlignment = TextAlignment.Center,
                            Ellipsize = TextUtils.TruncateAt.End,
                        };

                        // buttonWidth below is taken from this measurement.
                        btn.Measure(50, 50);

                        // Main tags are white on primary and the others black on light grey, both
                        // on the same rounded shape tinted with SrcAtop.
                        if (Tag.IsMain)
                        {
                            btn.SetTextColor(Colors.White);

                            btn.SetBackgroundResource(Resource.Drawable.rounded_shape);

                            var backGround = btn.Background;
                            backGround.SetColorFilter(new Android.Graphics.PorterDuffColorFilter(Utils.Colors.Primary, Android.Graphics.PorterDuff.Mode.SrcAtop));
                        }
                        else
                        {
                            btn.SetTextColor(Utils.Colors.Black);
                            btn.SetBackgroundResource(Resource.Drawable.rounded_shape);

                            var backGround = btn.Background;
                            backGround.SetColorFilter(new Android.Graphics.PorterDuffColorFilter(Utils.Colors.PinkishGreyTwo, Android.Graphics.PorterDuff.Mode.SrcAtop));
                        }

                        // 24 is in raw pixels, not scaled units, because of ComplexUnitType.Px.
                        btn.SetTextSize(Android.Util.ComplexUnitType.Px, 24); // Set font size

                        btn.SetAllCaps(false);
                        btn.SetPadding(5, 0, 5, 0);

                        btn.SetLines(1);

                        int buttonWidth = btn.MeasuredWidth; // Get button width

                        // The lambda captures this iteration's Tag, so each button opens its own
                        // tag's result list.
                        btn.Click += (c, d) =>
                        {
                            Fragment fragment = new MenuItemResultFragment(_MainActivity, new KBSuite.ApiMobileDTO.MenuItem()
                            {
                                Id = Tag.Id,
                                Label = Tag.Label,
                                Type = KBSuite.ApiMobileDTO.eMenuItemType.Tag
                            });

                            _MainActivity.NavigateToFragment(fragment, nameof(MenuItemResultFragment));
                        };

                        // Example with MaxWidth 600, _Padding 10 and widths 200, 250, 180. First:
                        // 0+200+0+10=210 fits, total 200. Second: 200+250+10+10=470 fits, total
                        // 450. Third: 450+180+20+10=660 exceeds 600, so the first two buttons are
                        // flushed into a row and the third starts the next one with total 180.
                        // Each pending button adds one _Padding, plus one more for the new button.
                        if (totalWidthPadding + buttonWidth + (Rows.Count * _Padding) + _Padding > MaxWidth)
                        {
                            LinearLayout linearLayout = new LinearLayout(_MainActivity)
                            {
                                Orientation = Orientation.Horizontal
                            };

                            foreach (Button b in Rows)
                            {
                                int bWidth = b.MeasuredWidth;
                                // Width 0 with a weight lets the row share its space by weight; a
                                // 200 px button in a 600 px container gets weight 0.333.
                                LinearLayout.LayoutParams layoutParams = new LinearLayout.LayoutParams(0, 50);

                                layoutParams.SetMargins(0, _Padding, _Padding, _Padding);
                                layoutParams.Weight = (float)bWidth / MaxWidth;

                                linearLayout.AddView(b, layoutParams);
                            }

                            linearLayout.SetGravity(GravityFlags.FillHorizontal);
                            tagsLayout.AddView(linearLayout);

                            // A fresh list starts the next row. The button that overflowed is then
                            // placed according to whether it is the last tag.
                            Rows = new List<Button>();
                            totalWidthPadding = 0;

                            // If the overflowing button is the last tag, it gets its own row at
                            // weight 1 so it fills the width. Otherwise it starts the new row, and
                            // its width becomes the running total.
                            if (Tag == _Post.Tags.Last())
                            {
                                LinearLayout.LayoutParams layoutParams = new LinearLayout.LayoutParams(0, 50);

                                layoutParams.SetMargins(0, _Padding, _Padding, _Padding);
                                layoutParams.Weight = 1;
                                LinearLayout horizontalLayout = new LinearLayout(_MainActivity)
                                {
                                    Orientation = Orientation.Horizontal
                                };

                                horizontalLayout.AddView(btn, layoutParams);

                                horizontalLayout.SetGravity(GravityFlags.FillHorizontal);
                                tagsLayout.AddView(horizontalLayout);
                            }
                            else
                            {
                                Rows.Add(btn);
                                totalWidthPadding = buttonWidth;
                            }
                        }
                        else if (Tag == _Post.Tags.Last())
                        {
                            // A last tag that still fits joins the pending row, and the row is
                            // flushed at once, since no later iteration would add it. A single tag
                            // takes this path or the overflow path and still ends up in a row.
                            Rows.Add(btn);

                            LinearLayout linearLayout = new LinearLayout(_MainActivity)
                            {
                                Orientation = Orientation.Horizontal
                            };

                            foreach (Button b in Rows)
                            {
                                int bWidth = b.MeasuredWidth;
                                LinearLayout.LayoutParams layoutParams = new LinearLayout.LayoutParams(0, 50);

                                layoutParams.SetMargins(0, _Padding, _Padding, _Padding);
                                layoutParams.Weight = (float)bWidth / MaxWidth;

                                linearLayout.AddView(b, layoutParams);
                            }

                            linearLayout.SetGravity(GravityFlags.FillHorizontal);
                            tagsLayout.AddView(linearLayout);
                        }
                        else
                        {
                            // A middle tag that fits stays pending, and its width is added to the
                            // running total.
                            Rows.Add(btn);
                            totalWidthPadding += buttonWidth;
                        }
                    }
                }
                else
                {
                    tagsLayout.Visibility = ViewStates.Gone;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are only printed. LoadPostLayoutAsync never sees them, so the rest of
                // the post still shows.
                System.Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Uses the same wrapping layout as LoadPostTags, applied to hashtag strings sorted
        /// alphabetically. Buttons show a leading # and open the hashtag result list with the bare
        /// text.
        /// </summary>
        public void LoadPostHashtags()
        {
            try
            {
                LinearLayout hashtagsLayout = _Fragment.FindViewById<LinearLayout>(Resource.Id.APF_PostHashtagsLinearLayout);

                if (_Post.Hashtags?.Count > 0)
                {
                    hashtagsLayout.Visibility = ViewStates.Visible;

                    int MaxWidth = hashtagsLayout.Width;
                    List<Button> Rows = new List<Button>();
                    int totalWidthPadding = 0;

                    // The sorted list replaces _Post.Hashtags, so the Last() checks below match
                    // the order of iteration.
                    _Post.Hashtags = _Post.Hashtags
                        .OrderBy(x => x)
                        .ThenBy(x => x.Length)
                        .ToList();


                    foreach (string hashtag in _Post.Hashtags)
                    {
                        Button btn = new Button(_MainActivity)
                        {
                            Text = "#" + hashtag,
                            Typeface = Fonts.SemiBoldTextStyle(_MainActivity.Assets),
                            TextAlignment = TextAlignment.Center,
                            Ellipsize = TextUtils.TruncateAt.End,
                        };

                        btn.Measure(50, 50);

                        btn.SetTextColor(Colors.Primary);


                        // Tints the default button background with the primary color and sets its
                        // alpha to 40 of 255, giving a faint fill behind primary-colored text.
                        var backGround = btn.Background;
                        backGround.SetColorFilter(new Android.Graphics.PorterDuffColorFilter(Utils.Colors.Primary, Android.Graphics.PorterDuff.Mode.SrcAtop));
                        backGround.SetAlpha(40);

                        btn.SetTextSize(Android.Util.ComplexUnitType.Px, 24); // Set font size
                        
                        btn.SetAllCaps(false);
                        btn.SetPadding(5, 0, 5, 0);

                        btn.SetLines(1);

                        int buttonWidth = btn.MeasuredWidth; // Get button width

                        btn.Click += (c, d) =>
                        {
                            // The captured hashtag has no # prefix; only the button text adds it.
                            Fragment fragment = new HashtagResultFragment(_MainActivity, hashtag);

                            _MainActivity.NavigateToFragment(fragment, nameof(HashtagResultFragment));
                        };

                        // Same test as for tags: the running width, plus this button, plus one
                        // _Padding per pending button and one more, must fit in MaxWidth.
                        if (totalWidthPadding + buttonWidth + (Rows.Count * _Padding) + _Padding > MaxWidth)
                        {
                            LinearLayout linearLayout = new LinearLayout(_MainActivity)
                            {
                                Orientation = Orientation.Horizontal
                            };

                            foreach (Button b in Rows)
                            {
                                int bWidth = b.MeasuredWidth;
                                LinearLayout.LayoutParams layoutParams = new LinearLayout.LayoutParams(0, 50);

                                layoutParams.SetMargins(0, _Padding, _Padding, _Padding);
                                layoutParams.Weight = (float)bWidth / MaxWidth;

                                linearLayout.AddView(b, layoutParams);
                            }

                            linearLayout.SetGravity(GravityFlags.FillHorizontal);
                            hashtagsLayout.AddView(linearLayout);

                            Rows = new List<Button>();
                            totalWidthPadding = 0;

                            // An overflowing last hashtag gets a row of its own at weight 1.
                            if (hashtag == _Post.Hashtags.Last())
                            {
                                LinearLayout.LayoutParams layoutParams = new LinearLayout.LayoutParams(0, 50);

                                layoutParams.SetMargins(0, _Padding, _Padding, _Padding);
                                layoutParams.Weight = 1;
                                LinearLayout horizontalLayout = new LinearLayout(_MainActivity)
                                {
                                    Orientation = Orientation.Horizontal
                                };

                                horizontalLayout.AddView(btn, layoutParams);

                                horizontalLayout.SetGravity(GravityFlags.FillHorizontal);
                                hashtagsLayout.AddView(horizontalLayout);

                            }
                            else
                            {
                                Rows.Add(btn);
                                totalWidthPadding = buttonWidth;
                            }
                        }
                        else if (hashtag == _Post.Hashtags.Last())
                        {
                            // A last hashtag that still fits closes the pending row here.
                            Rows.Add(btn);

                            LinearLayout linearLayout = new LinearLayout(_MainActivity)
                            {
                                Orientation = Orientation.Horizontal
                            };

                            foreach (Button b in Rows)
                            {
                                int bWidth = b.MeasuredWidth;
                                LinearLayout.LayoutParams layoutParams = new LinearLayout.LayoutParams(0, 50);

                                layoutParams.SetMargins(0, _Padding, _Padding, _Padding);
                                layoutParams.Weight = (float)bWidth / MaxWidth;

                                linearLayout.AddView(b, layoutParams);
                            }

                            linearLayout.SetGravity(GravityFlags.FillHorizontal);
                            hashtagsLayout.AddView(linearLayout);
                        }
                        else
                        {
                            Rows.Add(btn);
                            totalWidthPadding += buttonWidth;
                        }

                    }
                }
                else
                {
                    hashtagsLayout.Visibility = ViewStates.Gone;
                }
            }
            catch (Exception ex)
            {
                // As with tags, errors are only printed and do not stop the rest of the view.
                System.Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Adds a title, singular or plural depending on whether there is exactly one attachment.
        /// Then it adds one full-width button per attachment that downloads and opens it.
        /// Exceptions here are not caught locally and reach LoadPostLayoutAsync.
        /// </summary>
        public void LoadPostAttachments()
        {
            LinearLayout attachmentsLayout = _Fragment.FindViewById<LinearLayout>(Resource.Id.APF_PostAttachmentsLinearLayout);

            if (_Post.Attachments?.Count > 0)
            {
                attachmentsLayout.Visibility = ViewStates.Visible;

                // The title and the buttons are sized to the container's current width in pixels.
                int MaxWidth = attachmentsLayout.Width;

                LinearLayout.LayoutParams Layoutparams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
                Layoutparams.SetMargins(0, _Padding, _Padding, _Padding);

                var attachmentsTitle = new TextView(_MainActivity);
                attachmentsTitle.SetWidth(MaxWidth);
                attachmentsTitle.LayoutParameters = Layoutparams;
                CustomTextView.InitCustomTextView(attachmentsTitle, _MainActivity.Assets, 
                    _Post.Attachments.Count == 1 ? Core.Translations.Texts.Attachment : Core.Translations.Texts.Attachments,
                    noUpperCase: false, 15, Colors.BlackColorCode);

                attachmentsLayout.AddView(attachmentsTitle);

                foreach (PostLink attach in _Post.Attachments)
                {
                    LinearLayout.LayoutParams ButtonLayoutParams = new LinearLayout.LayoutParams(MaxWidth, 50);
                    ButtonLayoutParams.SetMargins(0, _Padding, 0, _Padding);
                    // With a blank label, the text falls back to the last URL segment; a URL
                    // ending in /files/report.docx shows report.docx.
                    Button btn = new Button(_MainActivity)
                    {
                        Text = string.IsNullOrWhiteSpace(attach.Label) ? attach.Url.Split('/').Last() : attach.Label,
                        Typeface = Fonts.ItalicTextStyle(_MainActivity.Assets),
                        TextAlignment = TextAlignment.Center,
                        Ellipsize = TextUtils.TruncateAt.End
                    };
                    
                    btn.SetWidth(MaxWidth);
                    btn.SetTextColor(Utils.Colors.PinkishGreyTwo);
                    btn.SetBackgroundResource(Resource.Drawable.round_border_shape);
                    btn.SetTextSize(Android.Util.ComplexUnitType.Px, 24); // Set font size
                    btn.SetAllCaps(false);
                    btn.SetPadding(5, 0, 5, 0);

                    btn.SetLines(1);
                    // Each button captures its own attachment URL and runs the shared
                    // download-and-open flow.
                    btn.Click += async (c, d) =>
                        {
                            await OnPostAttachementOrPdfClickAsync(attach.Url);
                        };

                    attachmentsLayout.AddView(btn, ButtonLayoutParams);
                }
            }
            else
            {
                attachmentsLayout.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Parses the body with HtmlAgilityPack and removes every iframe whose src has a .pdf
        /// extension. It writes the edited HTML back to _Post.Datas.Text and returns the removed
        /// src values in document order. A null or empty body returns an empty list and leaves the
        /// text unchanged.
        /// </summary>
        public List<string> FindAndRemoveEmbeddedPdfsFromPostText()
        {
            List<string> iframeLinks = new List<string>();

            try
            {
                if(!string.IsNullOrEmpty(_Post.Datas.Text))
                {
                    var doc = new HtmlDocument();
                    doc.LoadHtml(_Post.Datas.Text);

                    // ToArray takes a snapshot of the nodes, so removing them inside the loop does
                    // not alter the sequence being enumerated.
                    var iframeNodes = doc.DocumentNode.Descendants("iframe").ToArray();

                    foreach (HtmlNode iframeNode in iframeNodes)
                    {
                        if (iframeNode.Attributes.Contains("src"))
                        {
                            // FileInfo is used only to read the extension of the src string.
                            FileInfo fileInfo = new FileInfo(iframeNode.Attributes["src"].Value);

                            // The extension test is an exact, case-sensitive match, so a src
                            // ending in .pdf qualifies and one ending in .PDF does not.
                            if(!string.IsNullOrWhiteSpace(fileInfo.Extension) && (fileInfo.Extension == ".pdf"))
                            {
                                iframeLinks.Add(iframeNode.Attributes["src"].Value);

                                iframeNode.Remove();
                            }
                        }
                    }

                    // The text is written back only after the loop. If anything above throws, the
                    // original text stays in place and the links collected so far are still
                    // returned.
                    _Post.Datas.Text = doc.DocumentNode.InnerHtml;
                }
            }
            catch(Exception ex)
            {
                AppCenterHelper.TrackError(nameof(PostFragment), nameof(FindAndRemoveEmbeddedPdfsFromPostText), ex);
            }

            return iframeLinks;
        }

        /// <summary>
        /// For each PDF link removed from the body, adds a button titled with the file name.
        /// Tapping it downloads and opens the PDF. A link that is not a valid absolute URI throws
        /// in the Uri constructor; it is tracked and skipped, and the other links are still added.
        /// </summary>
        public void InsertEmbededPdfsAsWebViewsInsideItsLinearLayout(List<string> iframeLinks)
        {
            LinearLayout embeddedPdfsLayout = _Fragment.FindViewById<LinearLayout>(Resource.Id.APF_EmbeddedPdfsLinearLayout);

            if (iframeLinks?.Count > 0)
            {
                embeddedPdfsLayout.Visibility = ViewStates.Visible;

                int MaxWidth = embeddedPdfsLayout.Width;

                foreach(string link in iframeLinks)
                {
                    try
                    {
                        var linkUri = new Uri(link);

                        LinearLayout.LayoutParams layoutparams = new LinearLayout.LayoutParams(MaxWidth, 80);
                        // The vertical margins are twice _Padding, 20 px with the default value of
                        // 10.
                        layoutparams.SetMargins(5, _Padding * 2, 5, _Padding * 2);

                        // The title is the file name without its extension; a link whose path is
                        // /docs/annual-report.pdf gets the title annual-report.
                        var attachmentsTitle = new Button(_MainActivity)
                        {
                            Text = Path.GetFileNameWithoutExtension(linkUri.LocalPath),
                            Typeface = Fonts.ItalicTextStyle(_MainActivity.Assets),
                            Ellipsize = TextUtils.TruncateAt.End,
                            TextAlignment = TextAlignment.TextStart
                        };
                        attachmentsTitle.SetWidth(MaxWidth);
                        attachmentsTitle.SetTextColor(Utils.Colors.Primary);
                        attachmentsTitle.SetBackgroundColor(Utils.Colors.BackGround);
                        attachmentsTitle.SetTextSize(Android.Util.ComplexUnitType.Px, 30);
                        attachmentsTitle.SetAllCaps(false);
                        attachmentsTitle.SetPadding(10, 0, 10, 0);

                        // The lambda captures this iteration's link.
                        attachmentsTitle.Click += async (c, d) => 
                        {
                            await OnPostAttachementOrPdfClickAsync(link);
                        };

                        embeddedPdfsLayout.AddView(attachmentsTitle, layoutparams);
                    }
                    catch(Exception ex)
                    {
                        AppCenterHelper.TrackError(nameof(PostFragment), nameof(InsertEmbededPdfsAsWebViewsInsideItsLinearLayout), ex);
                    }
                }
            }
            else
            {
                embeddedPdfsLayout.Visibility = ViewStates.Gone;
            }
        }

        #region --OnClick--

        /// <summary>
        /// Sends the opposite of the current bookmark state, then updates the icon and only then
        /// flips _Post.IsBookmarked. If the API call throws, neither the icon nor the flag changes,
        /// and a generic error toast appears. Offline, nothing is sent and a no-internet toast is
        /// shown.
        /// </summary>
        async void PostFavoriteBtn_Click(object sender, EventArgs e)
        {
            var postViewModel = new PostViewModel();

            try
            {
                if (ConnectivityTest.CheckConnection())
                {
                    await postViewModel.UpdateUserPostFavStatus(_Post.Datas.Id, !_Post.IsBookmarked);

                    SetFavoriteBtn(!_Post.IsBookmarked);

                    _Post.IsBookmarked = !_Post.IsBookmarked;
                }
                else
                {
                    Toast.MakeText(_MainActivity, Core.Translations.Texts.NoInternet, ToastLength.Short).Show();
                }
            }
            catch(Exception ex)
            {
                AppCenterHelper.TrackError(nameof(PostFragment), nameof(PostFavoriteBtn_Click), ex, new Dictionary<string, string>()
                {
                    { "PostId", _PostId.ToString() }
                });

                Toast.MakeText(_MainActivity, Core.Translations.Texts.GeneralError, ToastLength.Short).Show();
            }
        }

        /// <summary>
        /// The shared link depends on the share setting: the post URL, the first source's URL, or
        /// an empty string when neither applies, such as Source mode with no sources. The title and
        /// raw header text are passed with it to the bottom sheet.
        /// </summary>
        void PostActionBtn_Click(object sender, EventArgs e)
        {
            string shareLink = "";

            if (Settings.PostShareState == ePostShare.URL)
            {
                shareLink = _Post.Url;
            }
            else if (Settings.PostShareState == ePostShare.Source)
            {
                if(_Post.Sources?.Count > 0)
                {
                    shareLink = _Post.Sources[0].Url;
                }
            }

            var bottomSheetDialog = PostShareBottomDialog.NewInstance(_Post.Datas.Title, _Post.Datas.RawHeaderText, shareLink, _MainActivity);
            bottomSheetDialog.Show(_MainActivity.SupportFragmentManager, "");
        }

        /// <summary>
        /// Delegates to the activity's back handling.
        /// </summary>
        void PostBackBtn_Click(object sender, EventArgs e)
        {
            _MainActivity.OnBackPressed();
        }

        /// <summary>
        /// Shows the overlay, downloads the file, saves it in the personal documents folder, then
        /// starts an external viewer through a FileProvider content URI. Any failure is tracked
        /// with the URL and shown as a generic error toast. The finally block always lifts the
        /// overlay.
        /// </summary>
        async Task OnPostAttachementOrPdfClickAsync(string fileUrl)
        {
            ShowFragmentOverlay();
            EnablePostLayoutTouch(false);

            try
            {
                // The URL downloaded is the one returned by IPFiltering.CheckURL, while the saved
                // file name below comes from the original fileUrl.
                var urlToDownload = IPFiltering.CheckURL(fileUrl);

                AppCenterHelper.TrackEvent("Download file attachment/PDF - Post view", nameof(PostFragment), nameof(LoadPostAttachments), new Dictionary<string, string>() 
                {
                    { "AttachmentUrl", urlToDownload }
                });

                // Download and open the file
                using var client = new System.Net.WebClient();
                var documentsFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
                // Path.GetFileName keeps the last URL segment, so a URL ending in
                // /files/report.pdf saves as report.pdf. A later download with the same name
                // overwrites the earlier file.
                string filePath = System.IO.Path.Combine(documentsFolder, System.IO.Path.GetFileName(fileUrl));

                // The completed handler writes the downloaded bytes to filePath. Write errors are
                // only printed to the console.
                client.DownloadDataCompleted += (s, e) =>
                {
                    try
                    {
                        var bytes = e.Result;
                        System.IO.File.WriteAllBytes(filePath, bytes);
                    }
                    catch (Exception ex)
                    {
                        System.Console.WriteLine(ex);
                    }
                };

                Uri uri = new Uri(urlToDownload);
                // A failed download throws at this await and goes to the catch. The file is opened
                // only after the await returns.
                await client.DownloadDataTaskAsync(uri);

                Java.IO.File file = new Java.IO.File(filePath);
                file.SetReadable(true);

                // Open the file
                Android.Net.Uri fileUri;
                string mimeType = "";
                string fileExtension = Path.GetExtension(filePath);
                switch (fileExtension.ToLower())
                {
                    case ".txt":
                        mimeType = "text/plain";
                        break;
                    case ".doc":
                    case ".docx":
                        mimeType = "application/msword";
                        break;
                    case ".pdf":
                        mimeType = "application/pdf";
                        break;
                    case ".xls":
                    case ".xlsx":
                        mimeType = "application/vnd.ms-excel";
                        break;
                    case ".jpg":
                    case ".jpeg":
                        mimeType = "image/jpeg";
                        break;
                    case ".png":
                        mimeType = "image/png";
                        break;
                    default:
                        mimeType = "*/*";
                        break;
                }

                // The authority is the package name plus .fileprovider. It must match a provider
                // declared in the app manifest, or GetUriForFile throws.
                fileUri = FileProvider.GetUriForFile(_MainActivity, _MainActivity.ApplicationContext.PackageName + ".fileprovider", file);

                Intent intent = new Intent(Intent.ActionView);
                intent.SetDataAndType(fileUri, mimeType);
                intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTop);
                // GrantReadUriPermission lets the receiving app read the content URI without
                // storage permission.
                intent.AddFlags(ActivityFlags.GrantReadUriPermission);
                StartActivity(intent);
            }
            catch (Exception ex)
            {
                AppCenterHelper.TrackError(nameof(PostFragment), nameof(OnPostAttachementOrPdfClickAsync), ex,
                    new Dictionary<string, string>()
                    {
                        {"Attachment / Pdf Url", fileUrl }
                    });

                Toast.MakeText(_MainActivity, Core.Translations.Texts.GeneralError, ToastLength.Short).Show();
            }
            finally
            {
                HideFragmentOverlay();
                EnablePostLayoutTouch(true);
            }
        }

        #endregion

        /// <summary>
        /// Sends the read statistic with the optional newsletter and notification ids and the
        /// global topic id, then marks this post's notifications as read. The calls run in
        /// sequence, so a failure in the first skips the second. Failures are only tracked.
        /// </summary>
        public async Task SetPostAsRead()
        {
            // Ajouter statistique Read pour le post
            try
            {
                await Api.GetClient<ApiClientPost>().SavePostReadStatistic(_PostId, Settings.UserId.Value, Settings.LanguageId, true, _NewsletterSendingId, _PostNotificationId, Settings.GlobalTopicId); 
                await Api.GetClient<ApiClientNotification>().SetPostNotificationsAsRead(_PostId, Settings.UserId.Value);
            }
            catch (Exception ex)
            {
                AppCenterHelper.TrackError(nameof(PostFragment), "Error on set post as read", ex);
            }
        }

        /// <summary>
        /// Toggles only the scroll view's Clickable flag. Callers pair false with showing the
        /// overlay and true with hiding it.
        /// </summary>
        public void EnablePostLayoutTouch(bool enable)
        {
            var PostLayoutScrollView = _Fragment.FindViewById<ScrollView>(Resource.Id.APF_PostLayoutScrollView);

            PostLayoutScrollView.Clickable = enable;
        }

        #endregion
    }
}
