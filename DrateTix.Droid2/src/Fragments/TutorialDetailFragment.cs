/*
 * Shows one tutorial page. OnCreateView reads the tutorial type and page index from Arguments and
 * inflates the page layout. OnActivityCreated then fills the title, description and image:
 * GetTutorialObject maps type and page to texts and a drawable name, and GetImageResourceId turns
 * that name into the resource id that Glide loads. The view lookups and GetTutorialObject rely on
 * fields set in OnCreateView, so that call must come before the fill.
 */
using Android.OS;
using Android.Views;
using Android.Widget;

using Bumptech.Glide;

using Fragment = AndroidX.Fragment.App.Fragment;

using DrateTix.Droid2.Components;
using DrateTix.Droid2.Utils;
using DrateTix.Core.Helpers;
using DrateTix.Core.Translations;
using DrateTix.Core.ViewModels;

namespace DrateTix.Droid2.Fragments
{
    /// <summary>
    /// One tutorial page. The type and page number travel in Arguments so they come back when the
    /// fragment is recreated.
    /// </summary>
    public class TutorialDetailFragment : BaseFragment
    {
        /// <summary>
        /// Root view inflated in OnCreateView; LoadTutorialDetailFragment finds every child view
        /// through it, so it must be set before the fill runs.
        /// </summary>
        View _TutoViewpagerFragment;

        /// <summary>
        /// Bundle keys written by newInstance and read back by OnCreateView; both sides must use
        /// the same strings or the defaults of 0 are used.
        /// </summary>
        static string TutorialDetail_PAGENUMBER = "page_number";
        static string TutorialDetail_TYPE = "type";

        /// <summary>
        /// Both are set only in OnCreateView and read by GetTutorialObject to pick the texts and
        /// the image name.
        /// </summary>
        int PageNumber;
        eTutoType Type;

        /// <summary>
        /// The activity is kept for its Assets, used to style the texts, and its PackageName, used
        /// to resolve drawables.
        /// </summary>
        public TutorialDetailFragment(MainActivity mainActivity)
        {
            _MainActivity = mainActivity;
        }

        public static TutorialDetailFragment newInstance(eTutoType type, int pageNumber, MainActivity mainActivity)
        {
            TutorialDetailFragment fragment = new TutorialDetailFragment(mainActivity);

            Bundle args = new Bundle();
            args.PutInt(TutorialDetail_PAGENUMBER, pageNumber);
            // The enum is stored as its integer value, because a Bundle holds primitives;
            // OnCreateView casts it back.
            args.PutInt(TutorialDetail_TYPE, (int)type);
            fragment.Arguments = args;

            return fragment;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Missing arguments default to page 0 and the enum value 0.
            PageNumber = Arguments.GetInt(TutorialDetail_PAGENUMBER, 0);
            Type = (eTutoType)Arguments.GetInt(TutorialDetail_TYPE, 0);

            _TutoViewpagerFragment = inflater.Inflate(Resource.Layout.fragment_tutorial_item, container, false);
            SetViewParent(_TutoViewpagerFragment, _MainActivity);
            return _TutoViewpagerFragment;
        }

        /// <summary>
        /// Runs after OnCreateView, so the root view, PageNumber and Type are already set when the
        /// page is filled.
        /// </summary>
        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            LoadTutorialDetailFragment();
        }

        private void LoadTutorialDetailFragment()
        {
            try
            {
                var tutorialImageView = _TutoViewpagerFragment.FindViewById<ImageView>(Resource.Id.tutoItemImageView);
                var titleTextView = _TutoViewpagerFragment.FindViewById<TextView>(Resource.Id.tutoItemTitleTextView);
                var descriptionTextView = _TutoViewpagerFragment.FindViewById<TextView>(Resource.Id.tutoItemDescriptionTextView);

                var tutoObject = GetTutorialObject();

                // A null or blank title hides the view; the else branch sets it visible again, so
                // the view never keeps an earlier state.
                if (string.IsNullOrWhiteSpace(tutoObject.Title))
                {
                    titleTextView.Visibility = ViewStates.Gone;
                }
                else
                {
                    titleTextView.Visibility = ViewStates.Visible;
                    CustomTextView.InitCustomTextView(titleTextView, _MainActivity.Assets, tutoObject.Title, true, textSize: 24, textColor: Colors.BlackColorCode);
                    titleTextView.Typeface = Fonts.SemiBoldTextStyle(_MainActivity.Assets);
                }

                // The description is set on every page, with or without a title.
                CustomTextView.InitCustomTextView(descriptionTextView, _MainActivity.Assets, tutoObject.Description, true, textSize: 18, textColor: Colors.BlackColorCode);
                descriptionTextView.Typeface = Fonts.MediumTextStyle(_MainActivity.Assets);

                // GetIdentifier returns 0 when no drawable has that name; Glide then shows the app
                // icon through the error fallback.
                Glide.With(tutorialImageView.Context).Load(GetImageResourceId(tutoObject.ImagePath)).Error(Resource.Mipmap.Icon).CenterInside().FitCenter().Into(tutorialImageView);
            }
            catch (System.Exception)
            {

            }
        }

        /// <summary>
        /// imageName must not be null, because ToLower would throw. In LoadTutorialDetailFragment
        /// that exception is caught and the image is not loaded.
        /// </summary>
        public int GetImageResourceId(string imageName)
        {
            // Android resource names are lowercase, so the built name is lowercased before the
            // lookup.
            return Resources.GetIdentifier(imageName.ToLower(), "drawable", _MainActivity.PackageName);
        }

        /// <summary>
        /// Only page 0 gets a title; on later pages Title stays null, so the title view is hidden.
        /// </summary>
        private TutorialDetailsObject GetTutorialObject()
        {
            var tutorialObject = new TutorialDetailsObject();
            tutorialObject.Title = null;

            switch (Type)
            {
                case eTutoType.Notification:
                    // The drawable name uses a 1-based page number plus a suffix for English, e.g.
                    // page 0 in English gives "notifications_tuto_1_en".
                    tutorialObject.ImagePath = "notifications_tuto_" + (PageNumber + 1) + (Settings.LanguageCode == "en" ? "_en" : "");
                    // Pages 0, 1 and 2 have their own text. Any other value, including page 3,
                    // gets the last text.
                    if (PageNumber == 0)
                    {
                        tutorialObject.Title = Texts.Notifications;
                        tutorialObject.Description = Texts.NotificationsTutoMessageCustomizing;
                    }
                    else if (PageNumber == 1)
                    {
                        tutorialObject.Description = Texts.NotificationsTutoMessageTags;
                    }
                    else if (PageNumber == 2)
                    {
                        tutorialObject.Description = Texts.NotificationsTutoMessageSearches;
                    }
                    else
                    {
                        tutorialObject.Description = Texts.NotificationsTutoMessageDelete;
                    }
                    break;

                case eTutoType.NewPostCreation:
                    // Same naming scheme as the notification tutorial, e.g. page 3 in a language
                    // other than English gives "newpostcreation_tuto_4".
                    tutorialObject.ImagePath = "newpostcreation_tuto_" + (PageNumber + 1) + (Settings.LanguageCode == "en" ? "_en" : "");
                    if (PageNumber == 0)
                    {
                        tutorialObject.Title = Texts.SuggestAPost;
                        tutorialObject.Description = Texts.NewPostCreationTutoMessagePost;
                    }
                    else if (PageNumber == 1)
                    {
                        tutorialObject.Description = Texts.NewPostCreationTutoMessageGrab;
                    }
                    else if (PageNumber == 2)
                    {
                        tutorialObject.Description = Texts.NewPostCreationTutoMessageLink;
                    }
                    else
                    {
                        tutorialObject.Description = Texts.NewPostCreationTutoMessageWrotePost;
                    }
                    break;

                case eTutoType.HomeThematics:
                    // E.g. page 1 in English gives "thematics_tuto_2_en"; the page-to-text mapping
                    // follows the same four-way split as the other types.
                    tutorialObject.ImagePath = "thematics_tuto_" + (PageNumber + 1) + (Settings.LanguageCode == "en" ? "_en" : "");
                    if (PageNumber == 0)
                    {
                        tutorialObject.Title = Texts.CustomizePostFeed;
                        tutorialObject.Description = Texts.WhatsNewsTutoMessage;
                    }
                    else if (PageNumber == 1)
                    {
                        tutorialObject.Description = Texts.ThematicsHowToAddTutoMessage;
                    }
                    else if (PageNumber == 2)
                    {
                        tutorialObject.Description = Texts.ThematicsConfigurationTutoMessage;
                    }
                    else
                    {
                        tutorialObject.Description = Texts.ThematicsDeletionTutoMessage;
                    }
                    break;

                // For any other type, ImagePath and Description stay null. GetImageResourceId then
                // throws on ToLower, the catch in LoadTutorialDetailFragment ends the fill, and no
                // image is loaded.
                default:
                    break;

            }

            return tutorialObject;
        }
    }
}
