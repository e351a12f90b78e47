/*
 * Drives a screen for composing a post, starting from a grabbed post (PostGrab) and an optional
 * list of attachments that the constructor turns into the working draft through InitPostObject.
 * After the view is inflated, LoadNewPostLayoutAsync fetches the current user first, because the
 * post-admin flag decides whether the tag section appears and which save buttons show. Only then
 * does it fill each section from Post. The user can re-grab a URL to refill the fields, or add a
 * header image, tags and attachments; camera, gallery and document pickers are started with the
 * activity's request codes, and their results come back through the public Get/Set methods. Chosen
 * tags and attachments are kept in SelecetedTags and PostAttachments, and camera output goes to a
 * private folder that is emptied on load and on detach. CheckAndSendNewPost validates the title,
 * assembles a PostSuggest from the editors and sends it with a type chosen by the pressed button.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Provider;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.Fragment.App;

using Bumptech.Glide;

using Java.IO;
using Java.Lang;
using DrateTix.Core.Helpers;
using DrateTix.Core.Translations;
using DrateTix.Core.Utils;
using DrateTix.Core.ViewModels;
using DrateTix.DataAccess;
using DrateTix.Droid2.Components;
using DrateTix.Droid2.Utils;

using KBSuite.ApiMobileDTO;

using Fragment = AndroidX.Fragment.App.Fragment;
using ICharSequence = Java.Lang.ICharSequence;
using Object = Java.Lang.Object;
using Settings = DrateTix.Core.Helpers.Settings;

namespace DrateTix.Droid2.Fragments
{
    public class NewPostFragment : BaseFragment
    {
        /// <summary>
        /// Root view inflated in OnCreateView; every FindViewById lookup in the Init methods goes
        /// through it, so none of them may run before OnCreateView has set it.
        /// </summary>
        private View _Fragment;
        /// <summary>
        /// Working draft built by InitPostObject. Its fields seed the editors, but at send time
        /// only Url and HeaderImageFile are read from it; everything else comes from the editors.
        /// </summary>
        private PostSuggest Post;
        /// <summary>
        /// Grab error text of the PostGrab most recently passed to InitPostObject; when it is not
        /// blank, CheckPostGrabErrorMessage shows the error alert.
        /// </summary>
        private string PostGrabErrorMessage;
        /// <summary>
        /// Set from the fetched user in LoadNewPostLayoutAsync and read by InitTags and
        /// InitSaveButtons, so it must be assigned before InitNewPostView runs; it stays false if
        /// the fetch fails.
        /// </summary>
        private bool _UserIsPostAdmin;
        /// <summary>
        /// Folder for camera output, set by SetFilePath; FileProvider URIs point into it,
        /// DeleteFileFromUri looks only here, and EmptyNewPostFolder clears it.
        /// </summary>
        private string NewPostFolderPath;

        /// <summary>
        /// Tags picked from the autocomplete list. Their ids are sent with the post and excluded
        /// from later lookups; InitPostObject replaces the list with an empty one.
        /// </summary>
        public List<TagAutoComplete> SelecetedTags;
        /// <summary>
        /// Attachments currently shown as chips; each item's Id equals the Tag stored on its chip's
        /// remove button, which is how RemoveAttachment finds it.
        /// </summary>
        public List<PostAttachment> PostAttachments;

        private ScrollView MainScrollView;
        private TextView HeaderTxt;
        private TextView SourceLabelTxt;
        private TextView TitleLabelTxt;
        private TextView HeaderTextLabelTxt;
        private TextView HeaderImageLabelTxt;
        private TextView TextLabelTxt;
        private TextView AttachmentLabelTxt;
        private TextView TagLabelTxt;
        private TextView SourceUrlTextView;
        private TextView TitleErrorMessage;
        private ImageButton CloseBtn;
        private ImageButton GrabBtn;
        private ImageButton AddImageBtn;
        private ImageButton RemoveImageBtn;
        private ImageButton AddAttachmentsBtn;
        private Button SaveAndPublishBtn;
        private Button SaveAsDraftBtn;
        private Button SuggestToAdminsBtn;
        private EditText GrabEditTxt;
        private EditText TitleEditTxt;
        private EditText HeaderTextEditTxt;
        private EditText HeaderImageEditTxt;
        private EditText TextEditTxt;
        private AutoCompleteTextView TagEditTxt;
        private ImageView HeaderImage;
        private LinearLayout GrabLinearLayout;
        private LinearLayout AttachmentZoneLinearLayout;
        private LinearLayout TagZoneLinearLayout;
        /// <summary>
        /// EditText created inside the grab dialog each time it opens; the positive button reads
        /// its text, and CloseGrabUrlKeyboard uses its window token.
        /// </summary>
        private EditText _GrabUrl;
        /// <summary>
        /// FileProvider URI handed to the camera for the header photo; SetImageFromCamera reads it
        /// once the capture returns.
        /// </summary>
        private Android.Net.Uri _HeaderImage_Camera_Uri;
        private TagAdapter _TagAdapter;
        /// <summary>
        /// Next local attachment id. It is only ever incremented in this class, never reset, so ids
        /// stay distinct even after a grab empties PostAttachments.
        /// </summary>
        private int _AttachmentCounter;
        /// <summary>
        /// Camera output URIs for attachment photos and videos; each is set when the capture is
        /// started and cleared back to null after its result has been handled.
        /// </summary>
        private Android.Net.Uri _Attachment_Camera_Image_Uri;
        private Android.Net.Uri _Attachment_Camera_Video_Uri;
        /// <summary>
        /// Loading overlay, looked up on the first ShowNewPostLoadingOverlay call; it stays null
        /// until then, which is why HideNewPostLoadingOverlay checks it.
        /// </summary>
        private RelativeLayout Overlay;

        /// <summary>
        /// Builds Post right away, so OnCreateView can already read Post.Url and Post.Attachments;
        /// a null attachments argument becomes an empty list.
        /// </summary>
        public NewPostFragment(MainActivity mainActivity, PostGrab post, List<PostSuggestAttachment> attachments = null)
        {
            _MainActivity = mainActivity;
            InitPostObject(post, attachments);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Post.Attachments is never null at this point, because InitPostObject substitutes an
            // empty list; a null Url is sent as an empty string.
            AppCenterHelper.TrackEvent("Create A New Post", "NewPostFragment", "OnCreateView",
               new Dictionary<string, string> { { "url", Post.Url ?? string.Empty }, { "Number of attachments", Post.Attachments.Count.ToString() } }
            );
            // attachToRoot is false so the fragment machinery, not the inflater, attaches the view
            // to the container.
            _Fragment = inflater.Inflate(Resource.Layout.newpost, container, false);
            SetViewParent(_Fragment, _MainActivity);
            return _Fragment;
        }

        /// <summary>
        /// async void lifecycle override. The error alert and the tutorial run only after the
        /// layout task has finished, so both appear over an already built screen;
        /// LoadNewPostLayoutAsync catches its own exceptions.
        /// </summary>
        public override async void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            await LoadNewPostLayoutAsync();
            CheckPostGrabErrorMessage();
            LoadNewPostCreationTutorialIfNecessairy();
        }

        public override void OnDetach()
        {
            base.OnDetach();
            // Deletes leftover camera captures once the fragment leaves its activity.
            EmptyNewPostFolder();
        }

        /// <summary>
        /// Fetches the user, prepares the temp folder, builds every section and then adds the
        /// constructor's attachments. Any exception swaps the screen for the error empty state, and
        /// the overlay is hidden whether or not it succeeds.
        /// </summary>
        public async Task LoadNewPostLayoutAsync()
        {
            try
            {
                HideEmptyState();
                ShowFragmentOverlay();

                // Settings.UserId is a nullable value; if it has none, .Value throws
                // InvalidOperationException, which lands in the catch below.
                User user = await Api.GetClient<ApiClientUser>().GetUser(Settings.UserId.Value);

                // Must come before InitNewPostView, because InitTags and InitSaveButtons branch on
                // this flag.
                _UserIsPostAdmin = user.IsPostAdmin;

                // Runs before the views are built, so NewPostFolderPath exists before any camera
                // button can be tapped, and files left from an earlier session are removed.
                SetFilePath();
                InitNewPostView();

                // Only attachments passed to the constructor arrive here; a later grab calls
                // InitPostObject without attachments. A null list makes the comparison false, so
                // nothing is added.
                if (Post.Attachments?.Count > 0)
                    AddPostSuggestAttachments(Post.Attachments);
            }
            catch (System.Exception ex)
            {
                // Covers both a failed user fetch and a failure while building the views, such as
                // a layout id that is missing.
                ShowEmptyState(eTypeEmptyState.Error);
                AppCenterHelper.TrackError("NewPostFragment", "LoadNewPostLayoutAsync", ex);
            }
            finally
            {
                HideFragmentOverlay();
            }
        }

        /// <summary>
        /// MainScrollView is looked up first because the tag focus handler and the send path scroll
        /// it. InitTags and InitSaveButtons depend on _UserIsPostAdmin having been set already.
        /// </summary>
        public void InitNewPostView()
        {
            MainScrollView = _Fragment.FindViewById<ScrollView>(Resource.Id.MainScrollview);

            InitHeader();
            InitSource();
            InitTitle();
            InitHeaderText();
            InitHeaderImage();
            InitText();
            InitTags();
            InitAttachments();
            InitSaveButtons();
        }

        /// <summary>
        /// Uses a NewPostFiles subfolder of the Personal special folder: it is created on first use
        /// and emptied on every later load.
        /// </summary>
        public void SetFilePath()
        {
            var externalFilesPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            NewPostFolderPath = System.IO.Path.Combine(externalFilesPath, "NewPostFiles");

            if (!System.IO.Directory.Exists(NewPostFolderPath))
            {
                System.IO.Directory.CreateDirectory(NewPostFolderPath);
            }
            else
            {
                // An existing folder can still hold captures from an earlier session that never
                // reached OnDetach, so it is cleared here.
                EmptyNewPostFolder();
            }
        }

        #region Header
        public void InitHeader()
        {
            HeaderTxt = _Fragment.FindViewById<TextView>(Resource.Id.headerTextView);
            CustomTextView.InitCustomTextView(HeaderTxt, _MainActivity.Assets, Texts.NewPost, true, 20, Colors.BlackColorCode);
            HeaderTxt.Typeface = Utils.Fonts.BoldTextStyle(_MainActivity.Assets);

            CloseBtn = _Fragment.FindViewById<ImageButton>(Resource.Id.closeBtn);
            CloseBtn.Click += CloseBtn_Click;
        }

        private void CloseBtn_Click(object sender, System.EventArgs e)
        {
            // Closing goes through the activity's normal back handling, just as the device back
            // button would.
            _MainActivity.OnBackPressed();
        }
        #endregion

        #region Source or Url
        public void InitSource()
        {
            SourceLabelTxt = _Fragment.FindViewById<TextView>(Resource.Id.createPostSourceTextView);
            CustomTextView.InitCustomTextView(SourceLabelTxt, _MainActivity.Assets, Texts.Source, false, 15, Colors.GreyishColorCode, Fonts.MontserratSemiBoldFont);

            SourceUrlTextView = _Fragment.FindViewById<TextView>(Resource.Id.sourceUrlTextView);

            GrabLinearLayout = _Fragment.FindViewById<LinearLayout>(Resource.Id.grabLinearLayout);

            SetGrabOrSource();
        }

        /// <summary>
        /// With a URL, shows it as a tappable link and hides the grab row; without one, shows the
        /// grab row and wires its handlers. ReInitPostByGrabIt calls it again after each grab.
        /// </summary>
        public void SetGrabOrSource()
        {
            if (!string.IsNullOrWhiteSpace(Post.Url))
            {
                GrabLinearLayout.Visibility = ViewStates.Gone;
                SourceUrlTextView.Visibility = ViewStates.Visible;

                SourceUrlTextView.TextSize = 10;
                SourceUrlTextView.SetTextColor(Colors.WarmGrey);
                SourceUrlTextView.Typeface = Utils.Fonts.BoldTextStyle(_MainActivity.Assets);

                try
                {
                    // Builds a single anchor whose href and text are both the URL. If parsing
                    // throws, the exception is only written to the console and the view keeps its
                    // earlier text.
                    SourceUrlTextView.TextFormatted = Html.FromHtml("<a href=\"" + Post.Url + "\">" + Post.Url + "</a>", FromHtmlOptions.ModeLegacy);
                }
                catch (System.Exception ex)
                {
                    System.Console.WriteLine(ex);
                }

                // Without LinkMovementMethod the anchor would render but would not respond to
                // taps.
                SourceUrlTextView.MovementMethod = LinkMovementMethod.Instance;
            }
            else
            {
                GrabLinearLayout.Visibility = ViewStates.Visible;
                SourceUrlTextView.Visibility = ViewStates.Gone;

                GrabEditTxt = _Fragment.FindViewById<EditText>(Resource.Id.grabEmptyEditText);
                GrabEditTxt.Hint = Texts.GrabItDescription;
                GrabEditTxt.Typeface = Utils.Fonts.MediumTextStyle(_MainActivity.Assets);
                GrabEditTxt.TextSize = 12;

                // Both gaining focus and a tap open the URL dialog, so this field serves as a
                // trigger; the URL that is grabbed is read from the dialog's own EditText.
                GrabEditTxt.FocusChange += GrabEditTxt_FocusChange;
                GrabEditTxt.Click += GrabEditTxt_Click;

                GrabBtn = _Fragment.FindViewById<ImageButton>(Resource.Id.grabBtn);
                GrabBtn.Click += GrabBtn_Click;
            }
        }

        private void GrabEditTxt_Click(object sender, EventArgs e)
        {
            ShowGrabUrlAlert();
        }

        private void GrabEditTxt_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (e.HasFocus)
                ShowGrabUrlAlert();
        }

        private void GrabBtn_Click(object sender, System.EventArgs e)
        {
            ShowGrabUrlAlert();
        }

        /// <summary>
        /// Opens a dialog with a fresh URL field. Confirming it calls GrabPost, rebuilds the draft
        /// with InitPostObject, which also empties tags and attachments, shows the grab error alert
        /// if needed and refreshes the fields. Any failure in the request is logged and shown as a
        /// general error toast.
        /// </summary>
        public void ShowGrabUrlAlert()
        {
            try
            {
                // The grab field opens this dialog when it gains focus, so its keyboard is hidden
                // first. GrabEditTxt is set here, since this method is only reached from handlers
                // wired in the no-URL branch.
                CloseGrabEditTextUrlKeyboard();

                _GrabUrl = new EditText(_MainActivity)
                {
                    Hint = Texts.Url
                };
                _GrabUrl.SetMaxLines(1);
                _GrabUrl.SetTextColor(Android.Graphics.Color.Black);
                _GrabUrl.Typeface = Utils.Fonts.RegularTextStyle(_MainActivity.Assets);
                _GrabUrl.TextSize = 15;
                // The URI text variation asks for a URL-oriented keyboard.
                _GrabUrl.InputType = Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextVariationUri;

                var alert = new AlertDialog.Builder(_MainActivity);
                alert.SetView(_GrabUrl);
                alert.SetTitle(Texts.GrabIt);
                alert.SetMessage(Texts.GrabItMessage);
                alert.SetPositiveButton(Texts.Validate, async (senderAlert, args) =>
                 {
                     try
                     {
                         // The overlay makes the whole window ignore touches while the grab
                         // request is running; the finally block below restores it.
                         ShowNewPostLoadingOverlay();
                         CloseGrabUrlKeyboard();
                         PostGrab post = await Api.GetClient<ApiClientPost>().GrabPost(_GrabUrl.Text);
                         // Called without attachments, so Post.Attachments becomes empty and
                         // PostAttachments and SelecetedTags are replaced by new empty lists;
                         // ReInitPostByGrabIt then clears the chips to match.
                         InitPostObject(post);
                         // When the grab reports an error, InitPostObject has already added the
                         // URL to the end of the text, so the refreshed text still carries the
                         // source.
                         CheckPostGrabErrorMessage();
                         ReInitPostByGrabIt(post);
                     }
                     catch (System.Exception ex)
                     {
                         AppCenterHelper.TrackError("NewPostFragment", "GrabBtn_Click", ex);
                         Toast.MakeText(_MainActivity, Texts.GeneralError, ToastLength.Long).Show();
                     }
                     finally
                     {
                         HideNewPostLoadingOverlay();
                     }
                 });
                // Cancel only hides the keyboard; the dialog button closes the dialog on its own.
                alert.SetNegativeButton(Texts.Cancel, (senderAlert, args) =>
                {
                    CloseGrabUrlKeyboard();
                });

                Dialog dialog = alert.Create();
                dialog.Show();
            }
            catch (System.Exception ex)
            {
                AppCenterHelper.TrackError("NewPostFragment", "ShowGrabUrlAlert", ex);
            }
        }

        /// <summary>
        /// Hides the keyboard opened for the on-screen grab field, unlike CloseGrabUrlKeyboard,
        /// which targets the dialog's field.
        /// </summary>
        private void CloseGrabEditTextUrlKeyboard()
        {
            var inputMethodManager = (InputMethodManager)_MainActivity.GetSystemService(Context.InputMethodService);
            inputMethodManager.HideSoftInputFromWindow(GrabEditTxt.WindowToken, HideSoftInputFlags.None);
        }

        private void CloseGrabUrlKeyboard()
        {
            var inputMethodManager = (InputMethodManager)_MainActivity.GetSystemService(Context.InputMethodService);
            inputMethodManager.HideSoftInputFromWindow(_GrabUrl.WindowToken, HideSoftInputFlags.None);
        }
        #endregion

        #region Title
        /// <summary>
        /// The error label starts hidden and appears only when CheckNewPostTitle finds the title
        /// blank.
        /// </summary>
        private void InitTitle()
        {
            TitleLabelTxt = _Fragment.FindViewById<TextView>(Resource.Id.createPostTitleLabelTextView);
            CustomTextView.InitCustomTextView(TitleLabelTxt, _MainActivity.Assets, Texts.Title, false, 15, Colors.GreyishColorCode, Fonts.MontserratSemiBoldFont);

            TitleErrorMessage = _Fragment.FindViewById<TextView>(Resource.Id.createPostTitleErrorMessageTextView);
            CustomTextView.InitCustomTextView(TitleErrorMessage, _MainActivity.Assets, Texts.TitleIsMandatory, true, 10, Colors.PaleRedColorCode, Fonts.MontserratMediumFont);
            TitleErrorMessage.Visibility = ViewStates.Gone;

            TitleEditTxt = _Fragment.FindViewById<EditText>(Resource.Id.createPostTitleEditText);
            CustomEditText.InitCustomEditText(TitleEditTxt, _MainActivity.Assets, Texts.Title, 12, Colors.BlackColorCode, Fonts.MontserratRegularFont);
            SetTitelText();
            TitleEditTxt.FocusChange += TitleEditTxt_FocusChange;
            TitleEditTxt.EditorAction += TitleEditTxt_EditorAction;
        }

        /// <summary>
        /// Also called by ReInitPostByGrabIt to show the title of a newly grabbed post.
        /// </summary>
        public void SetTitelText()
        {
            TitleEditTxt.Text = Post.Title;
        }

        /// <summary>
        /// Validates the title as soon as the field loses focus.
        /// </summary>
        private void TitleEditTxt_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (!e.HasFocus)
                CheckNewPostTitle();
        }

        private void TitleEditTxt_EditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            // Leaving Handled false lets the default behaviour of the Done action still run after
            // the check.
            e.Handled = false;

            if (e.ActionId == ImeAction.Done)
                CheckNewPostTitle();
        }

        /// <summary>
        /// A title that is empty or whitespace-only fails. The error label and the error background
        /// are switched on or off to match, and the result gates sending in CheckAndSendNewPost.
        /// </summary>
        private bool CheckNewPostTitle()
        {
            if (string.IsNullOrWhiteSpace(TitleEditTxt.Text))
            {
                TitleErrorMessage.Visibility = ViewStates.Visible;
                TitleEditTxt.SetBackgroundResource(Resource.Drawable.custom_textview_edtx_error);
                return false;
            }
            else
            {
                TitleErrorMessage.Visibility = ViewStates.Gone;
                TitleEditTxt.SetBackgroundResource(Resource.Drawable.custom_textview_edtx);
                return true;
            }
        }
        #endregion

        #region HeaderText
        private void InitHeaderText()
        {
            HeaderTextLabelTxt = _Fragment.FindViewById<TextView>(Resource.Id.createPostHearderTextTextView);
            CustomTextView.InitCustomTextView(HeaderTextLabelTxt, _MainActivity.Assets, Texts.HeaderText, false, 15, Colors.GreyishColorCode, Fonts.MontserratSemiBoldFont);

            HeaderTextEditTxt = _Fragment.FindViewById<EditText>(Resource.Id.createPostHearderTextEditText);
            CustomEditText.InitCustomEditText(HeaderTextEditTxt, _MainActivity.Assets, "", 12, Colors.BlackColorCode, Fonts.MontserratRegularFont);
            HeaderTextEditTxt.Text = Post.HeaderText;
        }
        #endregion

        #region HeaderImage
        /// <summary>
        /// The header image can come either from a typed URL or from a camera or gallery file; the
        /// preview loads the URL only when the draft already has one.
        /// </summary>
        private void InitHeaderImage()
        {
            HeaderImageLabelTxt = _Fragment.FindViewById<TextView>(Resource.Id.createPostHeaderImageTextView);
            CustomTextView.InitCustomTextView(HeaderImageLabelTxt, _MainActivity.Assets, Texts.HeaderImage, false, 15, Colors.GreyishColorCode, Fonts.MontserratSemiBoldFont);

            HeaderImageEditTxt = _Fragment.FindViewById<EditText>(Resource.Id.createPostHeaderImageEditText);
            CustomEditText.InitCustomEditText(HeaderImageEditTxt, _MainActivity.Assets, Texts.HeaderImageURL, 12, Colors.BlackColorCode, Fonts.MontserratRegularFont);

            HeaderImageEditTxt.FocusChange += HeaderImageEditTxt_FocusChange;
            HeaderImageEditTxt.EditorAction += HeaderImageEditTxt_EditorAction;

            if (!string.IsNullOrWhiteSpace(Post.HeaderImageUrl))
                HeaderImageEditTxt.Text = Post.HeaderImageUrl;

            AddImageBtn = _Fragment.FindViewById<ImageButton>(Resource.Id.headerImageTakeAPictureBtn);
            AddImageBtn.Click += AddImageBtn_Click;

            RemoveImageBtn = _Fragment.FindViewById<ImageButton>(Resource.Id.headerImageRemovePictureBtn);
            RemoveImageBtn.Click += RemoveImageBtn_Click;

            HeaderImage = _Fragment.FindViewById<ImageView>(Resource.Id.headerImageImageView);
            if (!string.IsNullOrWhiteSpace(Post.HeaderImageUrl))
                Components.CustomImageView.InitCustomImageView(HeaderImage, Post.HeaderImageUrl, Resource.Drawable.photo_not_yet_loaded, false);
        }

        /// <summary>
        /// Losing focus reloads the preview from whatever URL is typed at that moment.
        /// </summary>
        private void HeaderImageEditTxt_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (!e.HasFocus)
            {
                EditText editText = (EditText)sender;
                InitHeaderImageViewWithUrl(editText.Text);
            }
        }

        /// <summary>
        /// The Done key reloads the preview too, and Handled stays false so the default Done
        /// behaviour still runs.
        /// </summary>
        private void HeaderImageEditTxt_EditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            e.Handled = false;

            if (e.ActionId == ImeAction.Done)
            {
                EditText editText = (EditText)sender;
                InitHeaderImageViewWithUrl(editText.Text);
            }
        }

        /// <summary>
        /// Null or whitespace input is passed on as string.Empty, so the image helper never
        /// receives null.
        /// </summary>
        public void InitHeaderImageViewWithUrl(string url)
        {
            if (!string.IsNullOrWhiteSpace(url))
                Components.CustomImageView.InitCustomImageView(HeaderImage, url, Resource.Drawable.photo_not_yet_loaded, false);
            else
                Components.CustomImageView.InitCustomImageView(HeaderImage, string.Empty, Resource.Drawable.photo_not_yet_loaded, false);
        }

        /// <summary>
        /// Offers camera or gallery for the header image. Moving focus to the text field first
        /// takes it off any field being edited, so the title check or the header URL preview runs
        /// through that field's blur handler.
        /// </summary>
        private void AddImageBtn_Click(object sender, System.EventArgs e)
        {
            try
            {
                TextEditTxt.RequestFocus();

                string[] options = new string[] { Texts.Camera, Texts.PhoneLibrary, Texts.Cancel };
                using (AlertDialog.Builder alert = new AlertDialog.Builder(_MainActivity))
                {
                    alert.SetTitle(Texts.AddPhoto);
                    alert.SetItems(options, (d, args) =>
                    {
                        // Index 0 is the camera and index 1 is the gallery with single selection;
                        // index 2, Cancel, matches neither branch, so the list closes without any
                        // action.
                        if (args.Which == 0)
                            TakeAPictureForImageHeader();

                        if (args.Which == 1)
                            SelectImageFromPhoneLibrary(false, _MainActivity.SELECT_FILE_HEADER_IMAGE);
                    });
                    alert.Show();
                }
            }
            catch (System.Exception ex)
            {
                AppCenterHelper.TrackError("NewPostFragment", "AddImageBtn_Click", ex);
            }
        }

        /// <summary>
        /// Clears both sources of a header image, the typed URL and the picked file, and then
        /// resets the preview with an empty URL.
        /// </summary>
        private void RemoveImageBtn_Click(object sender, System.EventArgs e)
        {
            HeaderImageEditTxt.Text = string.Empty;
            Post.HeaderImageFile = null;
            InitHeaderImageViewWithUrl(string.Empty);
        }

        /// <summary>
        /// Shows the picked image and keeps it as HeaderImageFile. The URL field is emptied so the
        /// sent post carries the file and an empty HeaderImageUrl; a null uri changes nothing.
        /// </summary>
        public void GetImageForHeader(Android.Net.Uri uri)
        {
            try
            {
                if (uri != null)
                {
                    Glide.With(HeaderImage.Context)
                    .Load(uri)
                    .Placeholder(Resource.Drawable.photo_not_yet_loaded)
                    .Error(Resource.Drawable.photo_not_yet_loaded)
                    .CenterInside().FitCenter()
                    .Into(HeaderImage);

                    Post.HeaderImageFile = Utility.GetPostSuggestAttachmentFromUri(uri, _MainActivity);
                    HeaderImageEditTxt.Text = string.Empty;
                }
            }
            catch (System.Exception ex)
            {
                AppCenterHelper.TrackError("NewPostFragment", "GetImageForHeader", ex);
            }
        }

        /// <summary>
        /// Handles a finished header capture using the URI stored by TakeAPictureForImageHeader.
        /// The captured file is not deleted here; it stays in NewPostFolderPath until
        /// EmptyNewPostFolder runs.
        /// </summary>
        public void SetImageFromCamera()
        {
            try
            {
                if (_HeaderImage_Camera_Uri != null)
                {
                    Glide.With(HeaderImage.Context)
                    .Load(_HeaderImage_Camera_Uri)
                    .Placeholder(Resource.Drawable.photo_not_yet_loaded)
                    .Error(Resource.Drawable.photo_not_yet_loaded)
                    .CenterInside().FitCenter()
                    .Into(HeaderImage);

                    Post.HeaderImageFile = Utility.GetPostSuggestAttachmentFromUri(_HeaderImage_Camera_Uri, _MainActivity);
                    HeaderImageEditTxt.Text = string.Empty;
                }

            }
            catch (System.Exception ex)
            {
                AppCenterHelper.TrackError("NewPostFragment", "SetImageFromCamera", ex);
            }
        }
        #endregion

        #region Text
        private void InitText()
        {
            TextLabelTxt = _Fragment.FindViewById<TextView>(Resource.Id.createPostTextTextView);
            CustomTextView.InitCustomTextView(TextLabelTxt, _MainActivity.Assets, Texts.Text, false, 15, Colors.GreyishColorCode, Fonts.MontserratSemiBoldFont);

            TextEditTxt = _Fragment.FindViewById<EditText>(Resource.Id.createPostTextEditText);
            CustomEditText.InitCustomEditText(TextEditTxt, _MainActivity.Assets, "", 12, Colors.BlackColorCode, Fonts.MontserratRegularFont);

            // Post.Text is treated as HTML, so formatting from a grabbed page is kept in the
            // editor.
            SetTextInEditTextAsHtml();
        }

        /// <summary>
        /// Parses Post.Text in legacy HTML mode. A blank Post.Text leaves the editor's current
        /// content as it is, and this holds when called from ReInitPostByGrabIt too.
        /// </summary>
        public void SetTextInEditTextAsHtml()
        {
            if (!string.IsNullOrWhiteSpace(Post.Text))
                TextEditTxt.TextFormatted = Html.FromHtml(Post.Text, FromHtmlOptions.ModeLegacy);
        }
        #endregion

        #region Tags
        /// <summary>
        /// The tag section exists only for post admins; for everyone else it is hidden and
        /// TagZoneLinearLayout, TagEditTxt and _TagAdapter stay null.
        /// </summary>
        private void InitTags()
        {
            LinearLayout TagLinearLayout = _Fragment.FindViewById<LinearLayout>(Resource.Id.taglinearLayout);

            if (_UserIsPostAdmin)
            {
                TagLinearLayout.Visibility = ViewStates.Visible;

                TagLabelTxt = _Fragment.FindViewById<TextView>(Resource.Id.createPostTagsTextView);
                CustomTextView.InitCustomTextView(TagLabelTxt, _MainActivity.Assets, Texts.Tags, false, 15, Colors.GreyishColorCode, Fonts.MontserratSemiBoldFont);

                TagZoneLinearLayout = _Fragment.FindViewById<LinearLayout>(Resource.Id.tagZoneLinearLayout);

                TagEditTxt = _Fragment.FindViewById<AutoCompleteTextView>(Resource.Id.tagAutocompleteTxtView);
                CustomEditText.InitCustomEditText(TagEditTxt, _MainActivity.Assets, Texts.Tags, 12, Colors.BlackColorCode, Fonts.MontserratRegularFont);
                _TagAdapter = new TagAdapter(_MainActivity);
                TagEditTxt.Adapter = _TagAdapter;
                TagEditTxt.TextChanged += async (sender, e) =>
                {
                    try
                    {
                        string searchTxt = TagEditTxt.Text;
                        // Lookups start at two characters and ask for at most 5 tags, leaving out
                        // the ids already selected. An empty or missing result leaves the earlier
                        // suggestions in place.
                        if (searchTxt?.Length >= 2)
                        {
                            var tagList = await Api.GetClient<ApiClientTag>().AutoCompleteTags(searchTxt, Settings.LanguageId, Settings.GlobalTopicId, SelecetedTags.Select(x => x.TagId).ToList(), 5);
                            if (tagList?.Count > 0)
                            {
                                // Results are wrapped in Java objects because the adapter and its
                                // filter hand them to Android through FilterResults.Values.
                                List<TagAutoCompleteJavaObject> newList = new List<TagAutoCompleteJavaObject>();
                                foreach (var item in tagList)
                                {
                                    newList.Add(new TagAutoCompleteJavaObject { Label = item.Label, TagId = item.TagId, TagCategoryLabel = item.TagCategoryLabel });
                                }
                                // Replaces the adapter's list and the filter's snapshot with these
                                // suggestions.
                                _TagAdapter.UpdateItems(newList);
                            }
                        }
                    }
                    catch (System.Exception ex)
                    {
                        AppCenterHelper.TrackError("NewPostFragment", "TextChanged", ex);
                        // A failed lookup shows a short toast, and the suggestions already shown
                        // remain in place.
                        Toast.MakeText(_MainActivity, Texts.GeneralError, ToastLength.Short).Show();
                    }
                };

                TagEditTxt.ItemClick += TagEditTxt_ItemClick;
                TagEditTxt.FocusChange += TagEditTxt_FocusChange;
            }
            else
            {
                TagLinearLayout.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// When the tag field gains focus, the page scrolls down by the scroll view's height,
        /// bringing the tag zone and the dropdown into view; any error is ignored.
        /// </summary>
        private void TagEditTxt_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            try
            {
                if (e.HasFocus)
                    MainScrollView.ScrollTo(0, MainScrollView.Height);
            }
            catch (System.Exception)
            {

            }
        }

        /// <summary>
        /// e.Position indexes _TagAdapter.Items, which PublishResults may have narrowed to the
        /// filtered matches, so the position lines up with the row that was tapped in the dropdown.
        /// </summary>
        private void TagEditTxt_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                TagAutoCompleteJavaObject curItem = _TagAdapter.Items[e.Position];

                SelecetedTags.Add(new TagAutoComplete()
                {
                    Label = curItem.Label,
                    TagId = curItem.TagId,
                    TagCategoryLabel = curItem.TagCategoryLabel
                });

                InputMethodManager inputMethodManager = (InputMethodManager)_MainActivity.GetSystemService(Context.InputMethodService);
                inputMethodManager.HideSoftInputFromWindow(TagEditTxt.WindowToken, HideSoftInputFlags.None);

                // Each chip is appended to the tag zone in the order the tags were picked.
                TagZoneLinearLayout.AddView(CreateTagView(curItem));

                // Clearing the text raises TextChanged with a length under two, so no new lookup
                // is sent.
                TagEditTxt.Text = string.Empty;
            }
            catch (System.Exception ex)
            {
                AppCenterHelper.TrackError("NewPostFragment", "TagEditTxt_ItemClick", ex);
            }
        }

        /// <summary>
        /// Inflates one chip with the tag label and a remove button. The tag id is stored on the
        /// button so ImgBtn_Click can find the matching entry in SelecetedTags.
        /// </summary>
        private View CreateTagView(TagAutoCompleteJavaObject curTag)
        {
            // load new view
            var TagView = Android.Views.View.Inflate(Context, Resource.Layout.custom_tag_item, null);

            //set text
            TextView TagItemTxt = TagView.FindViewById<TextView>(Resource.Id.customTagTextView);
            CustomTextView.InitCustomTextView(TagItemTxt, _MainActivity.Assets, curTag.Label, true, 14, Colors.WhiteColorCode, Fonts.MontserratMediumFont);

            //set remove button image ressources
            ImageButton removeTagBtn = TagView.FindViewById<ImageButton>(Resource.Id.customTagImageBtn);
            removeTagBtn.Tag = curTag.TagId;
            removeTagBtn.Click += ImgBtn_Click;
            return TagView;
        }

        /// <summary>
        /// Relies on the chip layout: the button's parent is a LinearLayout, and that layout's
        /// parent is the chip root added to the zone. When no selected tag matches the id, Remove
        /// receives null and the list is left unchanged.
        /// </summary>
        private void ImgBtn_Click(object sender, EventArgs e)
        {
            try
            {
                var closeBtn = (ImageButton)sender;

                var linearLayout = (LinearLayout)closeBtn.Parent;
                var tagView = (View)linearLayout.Parent;

                TagZoneLinearLayout.RemoveView(tagView);

                int tagId = Convert.ToInt32(closeBtn.Tag);
                SelecetedTags.Remove(SelecetedTags.Where(x => x.TagId == tagId).FirstOrDefault());
            }
            catch (System.Exception ex)
            {
                AppCenterHelper.TrackError("NewPostFragment", "ImgBtn_Click", ex);
            }
        }
        #endregion

        #region Attachment
        /// <summary>
        /// Only the label, the add button and the chip zone are set up here; chips are added later
        /// through AddPostSuggestAttachments.
        /// </summary>
        private void InitAttachments()
        {
            AttachmentLabelTxt = _Fragment.FindViewById<TextView>(Resource.Id.createPostAttachmentsTextView);
            CustomTextView.InitCustomTextView(AttachmentLabelTxt, _MainActivity.Assets, Texts.Attachments, false, 15, Colors.GreyishColorCode, Fonts.MontserratSemiBoldFont);

            AddAttachmentsBtn = _Fragment.FindViewById<ImageButton>(Resource.Id.addAttachmentBtn);
            AddAttachmentsBtn.Click += AddAttachmentsBtn_Click;

            AttachmentZoneLinearLayout = _Fragment.FindViewById<LinearLayout>(Resource.Id.attachmentZoneLinearLayout);
        }

        /// <summary>
        /// Index 0 picks documents, 1 takes a photo, 2 records a video and 3 picks several gallery
        /// images; 4, Cancel, matches no branch and does nothing.
        /// </summary>
        private void AddAttachmentsBtn_Click(object sender, System.EventArgs e)
        {
            try
            {
                string[] options = new string[] { Texts.Document, Texts.TakeAPicture, Texts.MakeAVideo, Texts.PhoneLibrary, Texts.Cancel };
                using (AlertDialog.Builder alert = new AlertDialog.Builder(_MainActivity))
                {
                    alert.SetTitle(Texts.AddFiles);
                    alert.SetItems(options, (d, args) =>
                    {
                        if (args.Which == 0)
                            SelectDocumentsForAttachment();
                        if (args.Which == 1)
                            TakeAPictureForAttachment();
                        if (args.Which == 2)
                            MakeAVideoForAttachment();
                        if (args.Which == 3)
                            SelectImageFromPhoneLibrary(true, _MainActivity.REQUEST_GALLERY_IMAGE_ATTACHMENT);
                    });
                    alert.Show();
                }
            }
            catch (System.Exception ex)
            {
                AppCenterHelper.TrackError("NewPostFragment", "AddImageBtn_Click", ex);
            }
        }

        /// <summary>
        /// Builds a chip and tags its remove button with the current counter before incrementing
        /// it. The caller must create the PostAttachment with that same counter value: with a
        /// counter of 3, the attachment gets Id 3, the button gets Tag 3, and the counter moves to
        /// 4.
        /// </summary>
        private View AddAttachmentToZone(PostAttachment attachment)
        {
            var attachmentView = Android.Views.View.Inflate(Context, Resource.Layout.custom_textview_with_delete_btn, null);

            TextView attachmentTxt = attachmentView.FindViewById<TextView>(Resource.Id.customTextViewWithDeleteBtnTextView);
            CustomTextView.InitCustomTextView(attachmentTxt, _MainActivity.Assets, attachment.FileName, true, 14, Colors.WhiteColorCode, Fonts.MontserratMediumFont);

            ImageButton removeAttachmentBtn = attachmentView.FindViewById<ImageButton>(Resource.Id.customTextViewWithDeleteBtnImageBtn);
            removeAttachmentBtn.Tag = _AttachmentCounter;
            removeAttachmentBtn.Click += RemoveAttachment;
            _AttachmentCounter++;

            return attachmentView;
        }

        /// <summary>
        /// Uses the same two-level parent walk as ImgBtn_Click, then removes the PostAttachment
        /// whose Id equals the button's Tag.
        /// </summary>
        private void RemoveAttachment(object sender, System.EventArgs e)
        {
            try
            {
                var closeBtn = (ImageButton)sender;

                var linearLayout = (LinearLayout)closeBtn.Parent;
                var attachmentView = (View)linearLayout.Parent;

                AttachmentZoneLinearLayout.RemoveView(attachmentView);

                int attachId = Convert.ToInt32(closeBtn.Tag);
                PostAttachments.Remove(PostAttachments.Where(x => x.Id == attachId).FirstOrDefault());
            }
            catch (System.Exception ex)
            {
                AppCenterHelper.TrackError("NewPostFragment", "RemoveAttachment", ex);
            }
        }

        /// <summary>
        /// The one entry point for every attachment source: constructor, documents, camera and
        /// gallery. For each item, it creates a PostAttachment whose Id is the current counter,
        /// then lets AddAttachmentToZone add the chip and advance the counter, keeping the Id and
        /// the button Tag equal.
        /// </summary>
        public void AddPostSuggestAttachments(List<PostSuggestAttachment> attachments)
        {
            foreach (var item in attachments)
            {
                PostAttachment attachment = new PostAttachment(_AttachmentCounter, item.FileName, item.Content, item.MimeType);
                PostAttachments.Add(attachment);

                View viewAttachment = AddAttachmentToZone(attachment);
                AttachmentZoneLinearLayout.AddView(viewAttachment);
            }
        }
        #endregion

        #region SaveButtons
        /// <summary>
        /// Each button background is cast to GradientDrawable to draw a 3-pixel stroke, so the
        /// layout must give these buttons shape drawables; an InvalidCastException would surface in
        /// the catch of LoadNewPostLayoutAsync.
        /// </summary>
        private void InitSaveButtons()
        {
            SaveAndPublishBtn = _Fragment.FindViewById<Button>(Resource.Id.saveAndPublishBtn);
            CustomButton.InitCustomButton(SaveAndPublishBtn, _MainActivity.Assets, Texts.SaveAndPublish, Fonts.MontserratMediumFont, 16.7f, Settings.MainAndroidColor, false);

            GradientDrawable drawableSaveAndPublish = (GradientDrawable)SaveAndPublishBtn.Background;
            drawableSaveAndPublish.SetStroke(3, Colors.Primary);

            SaveAsDraftBtn = _Fragment.FindViewById<Button>(Resource.Id.saveAsDraftBtn);
            CustomButton.InitCustomButton(SaveAsDraftBtn, _MainActivity.Assets, Texts.SaveAsDraft, Fonts.MontserratMediumFont, 16.7f, Settings.MainAndroidColor, false);

            GradientDrawable drawableSaveAsDraft = (GradientDrawable)SaveAsDraftBtn.Background;
            drawableSaveAsDraft.SetStroke(3, Colors.Primary);

            SuggestToAdminsBtn = _Fragment.FindViewById<Button>(Resource.Id.suggestToAdminsBtn);
            CustomButton.InitCustomButton(SuggestToAdminsBtn, _MainActivity.Assets, Texts.SuggestToWatchers, Fonts.MontserratMediumFont, 16.7f, Settings.MainAndroidColor, false);

            GradientDrawable drawableSuggestToAdmins = (GradientDrawable)SuggestToAdminsBtn.Background;
            drawableSuggestToAdmins.SetStroke(3, Colors.Primary);

            // Change btn visibility according to the admin state of the current user
            if (_UserIsPostAdmin)
            {
                SuggestToAdminsBtn.Visibility = ViewStates.Gone;
                SaveAndPublishBtn.Visibility = ViewStates.Visible;
                SaveAsDraftBtn.Visibility = ViewStates.Visible;
            }
            else
            {
                SaveAndPublishBtn.Visibility = ViewStates.Gone;
                SaveAsDraftBtn.Visibility = ViewStates.Gone;
                SuggestToAdminsBtn.Visibility = ViewStates.Visible;
            }

            // Publish sends the Upload type, draft sends BackOffice and suggest sends Suggest.
            SaveAndPublishBtn.Click += SaveAndPublishBtn_Click;
            SaveAsDraftBtn.Click += SaveAsDraftBtn_Click;
            SuggestToAdminsBtn.Click += SuggestToAdminsBtn_Click;
        }

        private void SaveAndPublishBtn_Click(object sender, System.EventArgs e)
        {
            CheckAndSendNewPost(PostSuggestType.Upload);
        }

        private void SaveAsDraftBtn_Click(object sender, System.EventArgs e)
        {
            CheckAndSendNewPost(PostSuggestType.BackOffice);
        }

        private void SuggestToAdminsBtn_Click(object sender, System.EventArgs e)
        {
            CheckAndSendNewPost(PostSuggestType.Suggest);
        }

        /// <summary>
        /// async void click path. A failed title check only scrolls to the top. Otherwise it builds
        /// a PostSuggest from the current editor contents, with only the header file and the Url
        /// taken from Post, sends it and shows a success or error alert. The overlay is hidden in
        /// every case.
        /// </summary>
        private async void CheckAndSendNewPost(PostSuggestType type)
        {
            try
            {
                if (CheckNewPostTitle())
                {
                    ShowNewPostLoadingOverlay();

                    var postToSend = new PostSuggest()
                    {
                        HeaderImageFile = Post.HeaderImageFile,
                        HeaderImageUrl = HeaderImageEditTxt.Text,
                        HeaderText = HeaderTextEditTxt.Text,
                        LanguageId = Settings.LanguageId,
                        TagsIds = SelecetedTags.Select(x => x.TagId).ToList(),
                        Title = TitleEditTxt.Text,
                        Type = type,
                        Url = Post.Url,
                        UserId = Settings.UserId.Value,
                        Attachments = new List<PostSuggestAttachment>(),
                        GlobalTopicId = Settings.GlobalTopicId
                    };

                    // The formatted editor content is turned back into HTML, with each line
                    // wrapped in its own paragraph.
                    postToSend.Text = Html.ToHtml(new SpannableString(TextEditTxt.TextFormatted), ToHtmlOptions.ParagraphLinesIndividual);

                    if (PostAttachments?.Count > 0)
                    {
                        // Local PostAttachment items are copied into plain PostSuggestAttachment
                        // objects, so their local Ids are not sent.
                        foreach (var x in PostAttachments)
                        {
                            postToSend.Attachments.Add(new PostSuggestAttachment()
                            {
                                Content = x.Content,
                                FileName = x.FileName,
                                MimeType = x.MimeType
                            });
                        }
                    }

                    int? postId = await Api.GetClient<ApiClientPost>().SuggestPost(postToSend);

                    // A null id counts as a failure and shows the same fixed error alert used for
                    // grab errors.
                    if (postId.HasValue)
                    {
                        if (type == PostSuggestType.Upload)
                            Core.Utils.AppState.HomePageNeedToReload = true;

                        ShowSuccessSentAlert(type);
                    }
                    else
                    {
                        ShowErrorAlert();
                    }
                }
                else
                {
                    // Scrolls back to the top, where the title and its error label are.
                    MainScrollView.SmoothScrollTo(0, 0);
                }
            }
            catch (System.Exception ex)
            {
                // Errors are logged and shown as a general error only while connected; without a
                // connection, the user gets the no-internet message and nothing is logged.
                if (ConnectivityTest.CheckConnection())
                {
                    AppCenterHelper.TrackError("NewPostFragment", "CheckAndSendNewPost", ex);
                    Toast.MakeText(_MainActivity, Texts.GeneralError, ToastLength.Long).Show();
                }
                else
                    Toast.MakeText(_MainActivity, Texts.NoInternet, ToastLength.Long).Show();
            }
            finally
            {
                HideNewPostLoadingOverlay();
            }
        }
        #endregion

        #region GetPicture / Documents / Camera
        /// <summary>
        /// Creates a unique file name from a new Guid inside NewPostFolderPath, exposes it through
        /// a FileProvider URI and asks the camera to write there. The authority is the package name
        /// plus ".fileprovider", so it must match the provider that is declared for the app.
        /// </summary>
        public void TakeAPictureForImageHeader()
        {
            Intent intent = new Intent(Android.Provider.MediaStore.ActionImageCapture);

            string fileName = System.IO.Path.Combine(NewPostFolderPath, System.IO.Path.GetFileName(string.Format("Photo_{0}.jpg", Guid.NewGuid())));
            Java.IO.File file = new Java.IO.File(fileName);

            _HeaderImage_Camera_Uri = FileProvider.GetUriForFile(_MainActivity, _MainActivity.ApplicationContext.PackageName + ".fileprovider", file);

            intent.PutExtra(MediaStore.ExtraOutput, _HeaderImage_Camera_Uri);
            _MainActivity.StartActivityForResult(intent, _MainActivity.REQUEST_CAMERA_HEADER_IMAGE);
        }

        /// <summary>
        /// Same steps as the header capture, but the URI is kept in _Attachment_Camera_Image_Uri
        /// and the attachment request code is used.
        /// </summary>
        public void TakeAPictureForAttachment()
        {
            Intent intent = new Intent(Android.Provider.MediaStore.ActionImageCapture);

            string fileName = System.IO.Path.Combine(NewPostFolderPath, System.IO.Path.GetFileName(string.Format("Photo_{0}.jpg", Guid.NewGuid())));
            Java.IO.File file = new Java.IO.File(fileName);

            _Attachment_Camera_Image_Uri = FileProvider.GetUriForFile(_MainActivity, _MainActivity.ApplicationContext.PackageName + ".fileprovider", file);

            intent.PutExtra(MediaStore.ExtraOutput, _Attachment_Camera_Image_Uri);
            _MainActivity.StartActivityForResult(intent, _MainActivity.REQUEST_CAMERA_IMAGE_ATTACHMENT);
        }

        /// <summary>
        /// Video version of the capture: it writes an .mp4 file through the same FileProvider
        /// authority and uses the video request code.
        /// </summary>
        public void MakeAVideoForAttachment()
        {
            Intent intent = new Intent(Android.Provider.MediaStore.ActionVideoCapture);

            string fileName = System.IO.Path.Combine(NewPostFolderPath, System.IO.Path.GetFileName(string.Format("Video_{0}.mp4", Guid.NewGuid())));
            Java.IO.File file = new Java.IO.File(fileName);

            _Attachment_Camera_Video_Uri = FileProvider.GetUriForFile(_MainActivity, _MainActivity.ApplicationContext.PackageName + ".fileprovider", file);

            intent.PutExtra(MediaStore.ExtraOutput, _Attachment_Camera_Video_Uri);
            _MainActivity.StartActivityForResult(intent, _MainActivity.REQUEST_CAMERA_VIDEO_ATTACHMENT);
        }

        /// <summary>
        /// Picks from the shared image collection. ExtraAllowMultiple is added only when
        /// multipleSelect is true, and the chooser title changes to match.
        /// </summary>
        public void SelectImageFromPhoneLibrary(bool multipleSelect, int requestCode)
        {
            Intent intent = new Intent(Intent.ActionPick, MediaStore.Images.Media.ExternalContentUri);
            intent.SetType("image/*");

            if (multipleSelect)
                intent.PutExtra(Intent.ExtraAllowMultiple, true);

            _MainActivity.StartActivityForResult(Intent.CreateChooser(intent, multipleSelect ? Texts.SelectPictures : Texts.SelectPicture), requestCode);
        }

        /// <summary>
        /// Opens a multi-select document picker limited to the listed MIME types; the result is
        /// expected under REQUEST_DOCUMENTS_ATTACHMENT.
        /// </summary>
        public void SelectDocumentsForAttachment()
        {
            Intent intent = new Intent(Intent.ActionGetContent);
            intent.AddCategory(Intent.CategoryOpenable);
            intent.PutExtra(Intent.ExtraAllowMultiple, true);

            var mimeTypes = new string[] {
                "image/*",
                "video/*",
                "audio/*",
                "application/pdf",
                "application/msword", // .doc & .docx
                "application/vnd.openxmlformats-officedocument.wordprocessingml.document",
                "application/vnd.ms-powerpoint", // .ppt & .pptx
                "application/mspowerpoint",
                "application/vnd.openxmlformats-officedocument.presentationml.presentation",
                "application/vnd.ms-excel", // .xls & .xlsx
                "text/plain"
            };

            if (Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.Kitkat)
            {
                // For Android 4.4 and above
                intent.SetType(mimeTypes.Length == 1 ? mimeTypes[0] : "*/*");
                if (mimeTypes.Length > 0)
                    intent.PutExtra(Intent.ExtraMimeTypes, mimeTypes);
            }
            else
            {
                // For Lower versions than Android 4.4
                string MIME_TYPES = "";

                foreach (string MimeType in mimeTypes)
                {
                    MIME_TYPES = MIME_TYPES + MimeType + "|";
                }

                intent.SetType(MIME_TYPES.Substring(0, MIME_TYPES.Length - 1));
            }

            _MainActivity.StartActivityForResult(Intent.CreateChooser(intent, Texts.ChooseFiles), _MainActivity.REQUEST_DOCUMENTS_ATTACHMENT);
        }

        public void GetDocuments_Attachment(List<PostSuggestAttachment> lst)
        {
            AddPostSuggestAttachments(lst);
        }

        /// <summary>
        /// Turns the captured photo into an attachment and adds its chip, then deletes the temp
        /// file and clears the URI, so a repeated call does nothing.
        /// </summary>
        public void SetImageFromCamera_Attachment()
        {
            try
            {
                if (_Attachment_Camera_Image_Uri != null)
                {
                    PostSuggestAttachment attachment = Utility.GetPostSuggestAttachmentFromUri(_Attachment_Camera_Image_Uri, _MainActivity);

                    List<PostSuggestAttachment> lst = new List<PostSuggestAttachment>();
                    lst.Add(attachment);

                    AddPostSuggestAttachments(lst);
                    DeleteFileFromUri(_Attachment_Camera_Image_Uri);
                    _Attachment_Camera_Image_Uri = null;

                }
            }
            catch (System.Exception ex)
            {
                AppCenterHelper.TrackError("NewPostFragment", "SetImageFromCamera_Attachment", ex);
            }
        }

        /// <summary>
        /// Video version of SetImageFromCamera_Attachment, with the same convert, add, delete and
        /// clear steps.
        /// </summary>
        public void SetVideoFromCamera_Attachment()
        {
            try
            {
                if (_Attachment_Camera_Video_Uri != null)
                {


                    PostSuggestAttachment attachment = Utility.GetPostSuggestAttachmentFromUri(_Attachment_Camera_Video_Uri, _MainActivity);

                    List<PostSuggestAttachment> lst = new List<PostSuggestAttachment>();
                    lst.Add(attachment);

                    AddPostSuggestAttachments(lst);
                    DeleteFileFromUri(_Attachment_Camera_Video_Uri);
                    _Attachment_Camera_Video_Uri = null;
                }
            }
            catch (System.Exception ex)
            {
                AppCenterHelper.TrackError("NewPostFragment", "SetImageFromCamera_Attachment", ex);
            }
        }

        public void GetImagesFromLibrary_Attachment(List<PostSuggestAttachment> lst)
        {
            AddPostSuggestAttachments(lst);
        }

        /// <summary>
        /// Resolves the file name from the URI and deletes the file of that name in
        /// NewPostFolderPath only. It returns false when the uri is null, the file is missing or
        /// anything throws.
        /// </summary>
        public bool DeleteFileFromUri(Android.Net.Uri uri)
        {
            bool isDeleted = false;

            try
            {
                if (uri != null)
                {
                    var fileName = Utility.GetFileNameFromUri(uri, _MainActivity);

                    var imagePath = System.IO.Path.Combine(NewPostFolderPath, fileName);

                    Java.IO.File fileToDelete = new Java.IO.File(imagePath);
                    if (fileToDelete.Exists())
                    {
                        isDeleted = fileToDelete.Delete();
                    }
                }
            }
            catch (System.Exception ex)
            {
                AppCenterHelper.TrackError("NewPostFragment", "DeleteFileFromUri", ex);
            }


            return isDeleted;
        }
        #endregion

        /// <summary>
        /// Deletes the files directly inside the folder, not subfolders. If NewPostFolderPath has
        /// not been set yet, the DirectoryInfo constructor throws, and the exception is only
        /// logged.
        /// </summary>
        public void EmptyNewPostFolder()
        {
            try
            {
                DirectoryInfo dir = new DirectoryInfo(NewPostFolderPath);
                if (dir.Exists)
                {
                    FileInfo[] files = dir.GetFiles();
                    foreach (FileInfo file in files)
                    {
                        file.Delete();
                    }
                }
            }
            catch (System.Exception ex)
            {
                AppCenterHelper.TrackError("NewPostFragment", "EmptyNewPostFolder", ex);
            }
        }

        /// <summary>
        /// NotTouchable on the activity window blocks every touch until HideNewPostLoadingOverlay
        /// clears it. The overlay's text and spinner colour are set again on each call.
        /// </summary>
        public void ShowNewPostLoadingOverlay()
        {
            try
            {
                _MainActivity.Window.SetFlags(WindowManagerFlags.NotTouchable, WindowManagerFlags.NotTouchable);

                Overlay = _Fragment.FindViewById<RelativeLayout>(Resource.Id.createPostLoadingOverlay);

                TextView overlayTextView = Overlay.FindViewById<TextView>(Resource.Id.overlayTextView);
                CustomTextView.InitCustomTextView(overlayTextView, _MainActivity.Assets, Texts.PleaseWait, false, 15, Colors.GreyishColorCode, Fonts.MontserratMediumFont);
                overlayTextView.SetTextColor(Colors.Primary);

                ProgressBar loadingSpinner = Overlay.FindViewById<ProgressBar>(Resource.Id.overlayloadingSpinner);
                loadingSpinner.IndeterminateDrawable.SetColorFilter(new PorterDuffColorFilter(Colors.Primary, PorterDuff.Mode.SrcIn));

                Overlay.Visibility = ViewStates.Visible;
            }
            catch (System.Exception ex)
            {
                AppCenterHelper.TrackError("NewPostFragment", "ShowNewPostLoadingOverlay", ex);
            }
        }

        /// <summary>
        /// Clears the flag even when the overlay was never shown, so calling it from any finally
        /// block is harmless.
        /// </summary>
        public void HideNewPostLoadingOverlay()
        {
            try
            {
                _MainActivity.Window.ClearFlags(WindowManagerFlags.NotTouchable);
                if (Overlay != null)
                    Overlay.Visibility = ViewStates.Gone;
            }
            catch (System.Exception ex)
            {
                AppCenterHelper.TrackError("NewPostFragment", "HideNewPostLoadingOverlay", ex);
            }
        }

        public void LoadNewPostCreationTutorialIfNecessairy()
        {
            // The tutorial is opened only once: the settings flag is set as soon as the navigation
            // has been requested.
            if (!Settings.HasSeenNewPostCreationTutorial)
            {
                //load tutorial
                Fragment tutoriaFragment = new TutorialFragment(_MainActivity, eTutoType.NewPostCreation);
                _MainActivity.NavigateToFragment(tutoriaFragment, "TutorialFragment");

                //save state
                Settings.HasSeenNewPostCreationTutorial = true;
            }
        }

        /// <summary>
        /// Picks the success message for the send type; an unknown type gives an empty message. The
        /// dialog cannot be cancelled, and its OK button leaves the screen through back handling.
        /// </summary>
        private void ShowSuccessSentAlert(PostSuggestType type)
        {
            var suggestedText = "";

            switch (type)
            {
                case PostSuggestType.BackOffice:
                    suggestedText = Texts.PostSaveAsDraftSuccessfullyMessage;
                    break;
                case PostSuggestType.Upload:
                    suggestedText = Texts.PostSavePublishSuccessfullyMessage;
                    break;
                case PostSuggestType.Suggest:
                    suggestedText = Texts.PostSuggestedSuccessfullyToAdminsMessage;
                    break;
                default:
                    break;
            }

            var alert = new AlertDialog.Builder(_MainActivity);
            alert.SetCancelable(false);
            alert.SetMessage(suggestedText);
            alert.SetNegativeButton(Texts.Ok, (senderAlert, args) =>
            {
                _MainActivity.OnBackPressed();
            });

            Dialog dialog = alert.Create();
            dialog.Show();
        }

        /// <summary>
        /// Rebuilds Post, PostAttachments and SelecetedTags from scratch. When the grab reports an
        /// error, the URL is appended to the grabbed text: Text "Intro" with Url "site/page"
        /// becomes "Introsite/page", and a null Text becomes just the Url.
        /// </summary>
        public void InitPostObject(PostGrab post, List<PostSuggestAttachment> attachments = null)
        {
            PostGrabErrorMessage = post.GrabError;

            // Add url at the end of text if grab error message isn't empty
            if (!string.IsNullOrWhiteSpace(PostGrabErrorMessage))
                post.Text += post.Url;

            Post = new PostSuggest()
            {
                Url = post.Url,
                Title = post.Title,
                HeaderText = post.HeaderText,
                HeaderImageUrl = post.HeaderImageUrl,
                Text = post.Text,
                Attachments = attachments != null ? attachments : new List<PostSuggestAttachment>(),
                TagsIds = new List<int>()
            };

            PostAttachments = new List<PostAttachment>();
            SelecetedTags = new List<TagAutoComplete>();
        }

        /// <summary>
        /// Runs after the first layout load and after each grab.
        /// </summary>
        public void CheckPostGrabErrorMessage()
        {
            if (!string.IsNullOrWhiteSpace(PostGrabErrorMessage))
                ShowErrorAlert();
        }

        /// <summary>
        /// Shows a fixed grab error message; CheckAndSendNewPost uses it as well when the send
        /// returns no id.
        /// </summary>
        public void ShowErrorAlert()
        {
            var alert = new AlertDialog.Builder(_MainActivity);
            alert.SetTitle(Texts.Error);
            alert.SetMessage(Texts.PostGrabErrorMessage);
            alert.SetNegativeButton(Texts.Ok, (senderAlert, args) =>
            {
            });

            Dialog dialog = alert.Create();
            dialog.Show();
        }

        /// <summary>
        /// Refreshes the fields from the new Post. InitPostObject has emptied the tags and
        /// attachments, so their chips go too (the tag zone exists for post admins only).
        /// </summary>
        public void ReInitPostByGrabIt(PostGrab post)
        {
            // The null-conditional operator covers non-admins, for whom the tag zone was never
            // looked up.
            TagZoneLinearLayout?.RemoveAllViews();
            AttachmentZoneLinearLayout.RemoveAllViews();
            SetGrabOrSource();
            SetTitelText();
            HeaderTextEditTxt.Text = Post.HeaderText;
            // The URL field and the preview are both reset from the new draft, so an earlier
            // picked image no longer shows, although Post.HeaderImageFile was already replaced by
            // InitPostObject.
            HeaderImageEditTxt.Text = Post.HeaderImageUrl;
            InitHeaderImageViewWithUrl(Post.HeaderImageUrl);
            SetTextInEditTextAsHtml();
        }

        #region ChildClasse
        /// <summary>
        /// Dropdown adapter for the tag field. Items is replaced either by UpdateItems with new
        /// server results or by the filter with the prefix matches.
        /// </summary>
        public class TagAdapter : BaseAdapter, Android.Widget.IFilterable
        {
            #region props
            Context Context;
            public List<TagAutoCompleteJavaObject> Items;
            public override int Count { get { return Items.Count; } }
            private ArrayFilterr filterr;
            #endregion

            #region ctor
            public TagAdapter(Context context)
            {
                Context = context;

                Items = new List<TagAutoCompleteJavaObject>();
            }

            /// <summary>
            /// Returns only the label; TagEditTxt_ItemClick reads the full object from Items by
            /// position.
            /// </summary>
            public override Object GetItem(int position)
            {
                return Items[position].Label;
            }
            #endregion

            /// <summary>
            /// The position doubles as the id, since the items have no stable id of their own.
            /// </summary>
            public override long GetItemId(int position)
            {
                return position;
            }

            #region GetView
            /// <summary>
            /// Reuses convertView when there is one. Any error is logged and a blank View is
            /// returned, so the list can still draw.
            /// </summary>
            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                try
                {
                    if (convertView == null)
                    {
                        convertView = LayoutInflater.From(Context).Inflate(Resource.Layout.list_cell_tag, parent, false);
                    }

                    var item = Items[position];

                    var mainTextView = convertView.FindViewById<TextView>(Resource.Id.listCellTagMainTextView);
                    CustomTextView.InitCustomTextView(mainTextView, Context.Assets, item.Label, true, 15, Colors.BlackColorCode, Fonts.MontserratRegularFont);

                    var subTextView = convertView.FindViewById<TextView>(Resource.Id.listCellTagSubTextView);
                    CustomTextView.InitCustomTextView(subTextView, Context.Assets, item.TagCategoryLabel, true, 8, Colors.BlackColorCode, Fonts.MontserratSemiBoldFont);

                    return convertView;
                }
                catch (System.Exception ex)
                {
                    AppCenterHelper.TrackError("NewPostFragment", "GetView", ex);
                    return new View(Context);
                }
            }
            #endregion

            /// <summary>
            /// Swaps the list reference and redraws the dropdown.
            /// </summary>
            public void UpdateItems(List<TagAutoCompleteJavaObject> lst)
            {
                Items = lst;
                // The filter narrows these fetched suggestions as the user types on.
                if (filterr != null)
                    filterr.OriginalData = lst.ToArray();

                NotifyDataSetChanged();
            }

            #region Filter

            public Android.Widget.Filter Filter
            {
                get
                {
                    // The filter is created once, and OriginalData is a snapshot of Items at that
                    // moment; each UpdateItems call takes the new suggestions into it.
                    if (filterr == null)
                    {
                        filterr = new ArrayFilterr();
                        filterr.OriginalData = Items.ToArray();
                        filterr.SAdapter = this;

                    }
                    return filterr;
                }
            }
            #endregion
        }

        /// <summary>
        /// Filters the adapter's snapshot by case-insensitive label prefix. Android's Filter runs
        /// PerformFiltering off the UI thread and PublishResults back on it.
        /// </summary>
        public class ArrayFilterr : Android.Widget.Filter
        {
            #region prop
            TagAutoCompleteJavaObject[] originalData;
            TagAdapter adapter;

            public TagAutoCompleteJavaObject[] OriginalData { get => originalData; set => originalData = value; }
            public TagAdapter SAdapter { get => adapter; set => adapter = value; }
            #endregion

            #region protected method
            protected override FilterResults PerformFiltering(ICharSequence constraint)
            {
                var returnObj = new FilterResults();
                // A null or empty constraint returns the whole snapshot.
                if (constraint == null || constraint.Length() == 0)
                {
                    returnObj.Values = OriginalData;
                    returnObj.Count = OriginalData.Length;
                }
                else
                {
                    // The array is sized to every item; only the i matches are returned.
                    TagAutoCompleteJavaObject[] matches = new TagAutoCompleteJavaObject[originalData.Length];
                    int i = 0;
                    foreach (var unit in originalData)
                    {
                        // Example: with the constraint "ma", the labels "Marketing" and "Email"
                        // give only "Marketing", because the match must start at the beginning of
                        // the label.
                        if (unit.Label.ToUpperInvariant().StartsWith(constraint.ToString().ToUpperInvariant()))
                        {
                            matches[i] = unit;
                            i++;
                        }
                    }
                    returnObj.Values = matches.Take(i).ToArray();
                    returnObj.Count = i;
                }

                return returnObj;
            }

            protected override void PublishResults(ICharSequence constraint, FilterResults results)
            {
                // With no matches, the dropdown is invalidated, and Items keeps its previous
                // contents.
                if (results.Count == 0)
                {
                    SAdapter.NotifyDataSetInvalidated();
                }
                else
                {
                    // Items becomes the matches, so positions in the dropdown line up with the
                    // indexes TagEditTxt_ItemClick uses.
                    SAdapter.Items = ((TagAutoCompleteJavaObject[])(Object[])results.Values).ToList();
                    SAdapter.NotifyDataSetChanged();
                }
            }
            #endregion
        }

        /// <summary>
        /// Derives from Java.Lang.Object so instances can travel through FilterResults and the
        /// adapter.
        /// </summary>
        public class TagAutoCompleteJavaObject : Object
        {
            public int TagId { get; set; }
            public string Label { get; set; }
            public string TagCategoryLabel { get; set; }
        }

        /// <summary>
        /// Adds a local Id, matching the Tag on the chip's remove button; the Id is used only on
        /// the device and is not copied into the sent attachments.
        /// </summary>
        public class PostAttachment : PostSuggestAttachment
        {
            public int Id { get; set; }

            public PostAttachment(int id, string fileName, byte[] bytes, string mimeType)
            {
                Id = id;
                FileName = fileName;
                Content = bytes;
                MimeType = mimeType;
            }
        }
        #endregion
    }
}
