/*
 * Drives the profile and settings screen as a RecyclerView list whose rows depend on the loaded
 * profile data and on app settings. A single position map, GetDetailedTypeView, decides what each
 * row is. ItemCount, GetItemViewType and OnBindViewHolder all read that map, so they stay
 * consistent only while Datas and the Settings flags do not change between those calls. Holders
 * that receive the adapter call back into the On...Click methods. Field edits, spinner picks and
 * switch toggles go through the handlers below, which write to Settings or send a UserUpdate
 * through ApiClientUser. The password dialog is the one place that relies on call order: it stores
 * its EditTexts in fields, and its validate handler reads them later.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.App;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using DrateTix.Core.Helpers;
using DrateTix.Core.Translations;
using DrateTix.Core.Utils;
using DrateTix.Core.ViewModels;
using DrateTix.DataAccess;
using DrateTix.Droid2.Components;
using DrateTix.Droid2.Components.ViewHolders;
using DrateTix.Droid2.Helpers;
using DrateTix.Droid2.Utils;
using DrateTix.ViewModels;
using KBSuite.ApiMobileDTO;

namespace DrateTix.Droid2.Fragments
{
    /// <summary>
    /// Implements IProfileViewHoldersClicks, so every holder constructed with this adapter as an
    /// argument in OnCreateViewHolder sends its button and label clicks back to the public
    /// On...Click methods further down.
    /// </summary>
    public class ProfileRecyclerAdapter : RecyclerView.Adapter, IProfileViewHoldersClicks
    {
        /// <summary>
        /// Names one value per kind of row the list can show. The four section titles and the three
        /// profile fields each have their own value, so OnBindViewHolder can pick the right text or
        /// data for holders that share a layout kind.
        /// </summary>
        public enum eDetailedTypeView
        {
            Header,
            Section_MyInformations,
            TextEdit_FirstName,
            TextEdit_LastName,
            TextEdit_Email,
            Password,
            Section_ApplicationParameters,
            GlobalTopicSpinner,
            Notification,
            LanguageSpinner,
            Cache,
            Section_Tutorial,
            Tutorial_Notification,
            Tutorial_NewPost,
            Tutorial_Thematics,
            Section_Other,
            Bookmarks,
            CreateNewPost,
            PrivacyPolicy,
            DeleteAccount,
            Disconnection,
            ApplicationUrlAndVersion,
            EmptyState
        }
        /// <summary>
        /// Selects which user field ChangeUserInfoAsync overwrites, first in its working copy and
        /// then, after a successful save, in Datas.User.
        /// </summary>
        public enum eProfileEditText
        {
            FirstName,
            LastName,
            Email
        }
        /// <summary>
        /// The integer values of these members are the view type numbers that RecyclerView passes
        /// from GetItemViewType to OnCreateViewHolder. Adding a member therefore also needs a
        /// matching case there, or creation returns null.
        /// </summary>
        private enum eTypeView
        {
            Header,
            Section,
            TextEdit,
            LanguageSpinner,
            Password,
            Cache,
            Notification,
            Bookmarks,
            Disconnection,
            EmptyState,
            CreateNewPost,
            Tutorial_Notification,
            Tutorial_NewPost,
            Tutorial_Thematics,
            PrivacyPolicy,
            DeleteAccount,
            ApplicationUrlAndVersion,
            GlobalTopicSpinner,
        }
        /// <summary>
        /// Serves as the context for dialogs, toasts and activity launches, and supplies the Assets
        /// used for the custom fonts on every bind.
        /// </summary>
        private MainActivity _MainActivity;
        /// <summary>
        /// Root view of the profile screen. Its Context builds some intents and is passed to
        /// ChangePlatform, and SetSwitchColor looks up switches inside it by id.
        /// </summary>
        private View _ProfilesFragment;
        /// <summary>
        /// Public and replaced wholesale by UpdateData. NoResult, EmptyStateType and the User flags
        /// choose the row layout. After each successful profile save, User is also patched in
        /// place.
        /// </summary>
        public MyProfileObject Datas;
        /// <summary>
        /// These three fields stay null until PasswordChangeAlertDialog runs. ChangePasswordAction
        /// reads their Text, so it depends on that dialog having been built first.
        /// </summary>
        private EditText NewPasswordEditTxt;
        private EditText ConfirmPasswordEditTxt;
        private EditText OldPasswordEditTxt;
        /// <summary>
        /// Holds the last notification switch state this adapter saw. Each notification bind sets
        /// it, and the change handler updates it, so the handler reacts only when the value
        /// actually flips.
        /// </summary>
        private bool NotificationOldState;
        /// <summary>
        /// One helper per adapter. The code here uses it to delete the Firebase instance when
        /// notifications are turned off or the user disconnects, and to request a token refresh
        /// when notifications are turned back on.
        /// </summary>
        private FirebaseIIDService _FCM = new FirebaseIIDService();

        /// <summary>
        /// Only stores references and binds nothing. ItemCount reads Datas.NoResult directly, so
        /// profileObject has to be a real object before the adapter is attached to a RecyclerView.
        /// </summary>
        public ProfileRecyclerAdapter(MyProfileObject profileObject, MainActivity mainActivity, View profileFragment)
        {
            Datas = profileObject;
            _MainActivity = mainActivity;
            _ProfilesFragment = profileFragment;
        }
        /// <summary>
        /// Binds by the detailed kind, not by the layout kind, so the same SectionViewHolder gets a
        /// different title per position. Exceptions are logged and swallowed, leaving the row with
        /// whatever it showed before.
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // The holder casts below use "as", so a holder of the wrong class becomes null, and
            // the following Init throws. The catch logs that exception instead of crashing the
            // list.
            try
            {
                // Uses the same map as GetItemViewType, so the holder class created for a position
                // and the kind bound here agree as long as Datas and Settings have not changed
                // between the two calls.
                eDetailedTypeView detailedTypeView = GetDetailedTypeView(position);
                switch (detailedTypeView)
                {
                    case eDetailedTypeView.Header:
                        var headerViewHolder = holder as ProfileHeaderViewHolder;
                        // The header row needs no profile data. Its holder is given only the
                        // assets for fonts.
                        headerViewHolder.Init(_MainActivity.Assets);
                        break;
                    case eDetailedTypeView.Section_MyInformations:
                        SectionViewHolder sectionViewHolderMyInfo = holder as SectionViewHolder;
                        // All four section rows share SectionViewHolder. The title is the only
                        // difference, taken from the translated text and upper-cased on each bind.
                        sectionViewHolderMyInfo.Init(Texts.MyInformations.ToUpper(), _MainActivity.Assets);
                        break;
                    case eDetailedTypeView.TextEdit_FirstName:
                    case eDetailedTypeView.TextEdit_LastName:
                    case eDetailedTypeView.TextEdit_Email:
                        // The position goes along because the helper picks first name, last name
                        // or e-mail from the position number rather than from detailed kind.
                        SetProfileRecyclerCell_WithEditTexts(holder, position);
                        break;
                    case eDetailedTypeView.Password:
                        var passwordViewHolder = holder as ProfilePasswordViewHolder;
                        passwordViewHolder.Init(_MainActivity.Assets);
                        break;
                    case eDetailedTypeView.Section_ApplicationParameters:
                        SectionViewHolder sectionViewHolderAppParam = holder as SectionViewHolder;
                        sectionViewHolderAppParam.Init(Texts.ApplicationSettings.ToUpper(), _MainActivity.Assets);
                        break;
                    case eDetailedTypeView.GlobalTopicSpinner:
                        var globalTopicSpinnerViewHolder = holder as GlobalTopicProfileSpinnerViewHolder;
                        // The spinner is filled from Datas.GlobalTopics on bind. Its selection
                        // listener was fixed when the holder was created in OnCreateViewHolder.
                        globalTopicSpinnerViewHolder.Init(Datas.GlobalTopics, _MainActivity);
                        break;
                    case eDetailedTypeView.Notification:
                        var notificationSwitchViewHolder = holder as ProfileNotificationSwitchViewHolder;
                        // Beyond showing the switch, this binding re-checks Play Services and the
                        // system notification setting and rewires the change handler each time the
                        // row is bound.
                        SetProfileRecyclerCell_Notification(notificationSwitchViewHolder);
                        break;
                    case eDetailedTypeView.LanguageSpinner:
                        var spinnerViewHolder = holder as LanguageProfileSpinnerViewHolder;
                        // Filled from Datas.Languages. languageSpinner_ItemSelected indexes the
                        // same list with the selected position, so both have to stay in the same
                        // order.
                        spinnerViewHolder.Init(Datas.Languages, _MainActivity);
                        break;
                    case eDetailedTypeView.Cache:
                        var switchViewHolder = holder as ProfileCacheSwitchViewHolder;
                        // Shows Settings.CacheIsActive and reattaches the cache handler, which
                        // clears the local database when the cache is turned off.
                        SetProfileRecyclerCell_Cache(switchViewHolder);
                        break;
                    case eDetailedTypeView.Section_Tutorial:
                        SectionViewHolder sectionViewHolderTuto = holder as SectionViewHolder;
                        sectionViewHolderTuto.Init(Texts.Tutorials.ToUpper(), _MainActivity.Assets);
                        break;
                    case eDetailedTypeView.Tutorial_Notification:
                        var notifLabelViewHolder = holder as Profile_TutorialTextViewViewHolder;
                        // Each tutorial holder also received its tutorial kind at creation. The
                        // three tutorial view types keep a recycled holder from ever being bound
                        // with a kind other than its own.
                        notifLabelViewHolder.Init(_MainActivity.Assets, eTutoType.Notification);
                        break;
                    case eDetailedTypeView.Tutorial_NewPost:
                        var newPostLabelViewHolder = holder as Profile_TutorialTextViewViewHolder;
                        newPostLabelViewHolder.Init(_MainActivity.Assets, eTutoType.NewPostCreation);
                        break;
                    case eDetailedTypeView.Tutorial_Thematics:
                        var thematicsLabelViewHolder = holder as Profile_TutorialTextViewViewHolder;
                        thematicsLabelViewHolder.Init(_MainActivity.Assets, eTutoType.HomeThematics);
                        break;
                    case eDetailedTypeView.Section_Other:
                        SectionViewHolder sectionViewHolderOther = holder as SectionViewHolder;
                        sectionViewHolderOther.Init(Texts.Other.ToUpper(), _MainActivity.Assets);
                        break;
                    case eDetailedTypeView.Bookmarks:
                        var bookmarkLabelViewHolder = holder as Profile_BookmarkTextViewViewHolder;
                        bookmarkLabelViewHolder.Init(_MainActivity.Assets);
                        break;
                    case eDetailedTypeView.CreateNewPost:
                        var createNewPostLabelViewHolder = holder as Profile_CreateNewPostTextViewViewHolder;
                        // Receives IsPostAdmin to set up the label. The click handler itself gates
                        // on CanSuggestPost instead.
                        createNewPostLabelViewHolder.Init(_MainActivity.Assets, Datas.User.IsPostAdmin);
                        break;
                    case eDetailedTypeView.PrivacyPolicy:
                        var privacyPolicyLabelViewHolder = holder as ProfilePrivyPolicyViewHolder;
                        privacyPolicyLabelViewHolder.Init(_MainActivity.Assets);
                        break;
                    case eDetailedTypeView.DeleteAccount:
                        var deleteAccountViewHolder = holder as ProfileDeleteAccountViewHolder;
                        deleteAccountViewHolder.Init(_MainActivity.Assets);
                        break;
                    case eDetailedTypeView.Disconnection:
                        var disconnectionViewHolder = holder as ProfileDisconnectionViewHolder;
                        disconnectionViewHolder.Init(_MainActivity.Assets);
                        break;
                    case eDetailedTypeView.ApplicationUrlAndVersion:
                        var applicationUrlAndVersionViewHolder = holder as ProfileApplicationUrlAndVersionViewHolder;
                        applicationUrlAndVersionViewHolder.Init(_MainActivity.Assets);
                        break;
                    case eDetailedTypeView.EmptyState:
                        var emptyViewHolder = holder as EmptyStateViewHolder;
                        // Passes Datas.EmptyStateType so the holder can choose which empty state
                        // to show. This row appears only in the three-row NoResult layout.
                        emptyViewHolder.Init(Datas.EmptyStateType, _MainActivity.Assets);
                        break;
                }
            }
            catch (Exception ex)
            {
                // A failure here leaves the row partly bound, with any values set before the
                // exception plus whatever the recycled holder already showed.
                AppCenterHelper.TrackError("ProfileFragment", "OnBindViewHolder", ex);
            }
        }
        /// <summary>
        /// Builds a holder for each layout kind returned by GetItemViewType. Any kind that is not
        /// handled here returns null, and RecyclerView rejects null, so every kind in eTypeView
        /// needs a case.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Each case inflates with attachToRoot false, because RecyclerView adds item views to
            // its parent itself.
            View itemView = null;

            switch (viewType)
            {
                case (int)eTypeView.Header:
                    itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.viewholder_header, parent, false);
                    return new ProfileHeaderViewHolder(itemView);

                case (int)eTypeView.Section:
                    itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.viewholder_section, parent, false);
                    return new SectionViewHolder(itemView);

                case (int)eTypeView.Disconnection:
                    itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.viewholder_profile_disconnection, parent, false);
                    // Holders given this adapter call back through IProfileViewHoldersClicks. For
                    // this one, OnDisconnectionBtnClick opens the confirmation dialog.
                    return new ProfileDisconnectionViewHolder(itemView, this);

                case (int)eTypeView.LanguageSpinner:
                    itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.viewholder_profile_spinner, parent, false);
                    // Both spinners inflate the same layout but have separate view types, so a
                    // recycled holder never carries the other spinner's selection delegate.
                    return new LanguageProfileSpinnerViewHolder(itemView, languageSpinner_ItemSelected);

                case (int)eTypeView.GlobalTopicSpinner:
                    itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.viewholder_profile_spinner, parent, false);
                    return new GlobalTopicProfileSpinnerViewHolder(itemView, GlobalTopicsSpinner_ItemSelected);

                case (int)eTypeView.Password:
                    itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.viewholder_profile_password, parent, false);
                    // The password holder calls OnEditPasswordBtnClick, which builds and shows the
                    // change-password dialog.
                    return new ProfilePasswordViewHolder(itemView, this);

                case (int)eTypeView.Notification:
                    itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.viewholder_profile_switch, parent, false);
                    // Notification and cache rows share viewholder_profile_switch. Separate view
                    // types keep their different holder classes apart when rows are recycled.
                    return new ProfileNotificationSwitchViewHolder(itemView);

                case (int)eTypeView.Cache:
                    itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.viewholder_profile_switch, parent, false);
                    return new ProfileCacheSwitchViewHolder(itemView);

                case (int)eTypeView.TextEdit:
                    itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.viewholder_profile_edittext, parent, false);
                    return new ProfileEditTextViewHolder(itemView);

                case (int)eTypeView.Bookmarks:
                    itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.viewholder_profile_clickable_textview, parent, false);
                    // Several clickable label rows reuse viewholder_profile_clickable_textview.
                    // Each has its own holder class, and so its own view type, because each routes
                    // its click to a different callback.
                    return new Profile_BookmarkTextViewViewHolder(itemView, this);

                case (int)eTypeView.CreateNewPost:
                    itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.viewholder_profile_clickable_textview, parent, false);
                    return new Profile_CreateNewPostTextViewViewHolder(itemView, this);

                case (int)eTypeView.EmptyState:
                    itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.viewholder_emptystate, parent, false);
                    return new EmptyStateViewHolder(itemView);

                case (int)eTypeView.Tutorial_Notification:
                    itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.viewholder_profile_clickable_textview, parent, false);
                    // The same holder class is built for all three tutorial kinds, differing only
                    // in the eTutoType argument fixed at creation.
                    return new Profile_TutorialTextViewViewHolder(itemView, this, eTutoType.Notification);

                case (int)eTypeView.Tutorial_NewPost:
                    itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.viewholder_profile_clickable_textview, parent, false);
                    return new Profile_TutorialTextViewViewHolder(itemView, this, eTutoType.NewPostCreation);

                case (int)eTypeView.Tutorial_Thematics:
                    itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.viewholder_profile_clickable_textview, parent, false);
                    return new Profile_TutorialTextViewViewHolder(itemView, this, eTutoType.HomeThematics);

                case (int)eTypeView.DeleteAccount:
                    itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.viewholder_profile_deleteaccount, parent, false);
                    // DeleteAccount has its own layout, and its holder calls
                    // OnDeleteAccountBtnClick.
                    return new ProfileDeleteAccountViewHolder(itemView, this);

                case (int)eTypeView.PrivacyPolicy:
                    itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.viewholder_profile_clickable_textview, parent, false);
                    return new ProfilePrivyPolicyViewHolder(itemView, this);

                case (int)eTypeView.ApplicationUrlAndVersion:
                    itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.viewholder_profile_appurlversion, parent, false);
                    // This holder takes no callback and has no click handler in this adapter.
                    return new ProfileApplicationUrlAndVersionViewHolder(itemView); 

                default:
                    return null;
            }
        }
        /// <summary>
        /// Collapses the detailed kinds into layout kinds so that rows of the same kind can share
        /// recycled holders. On any failure it falls back to Header, which OnCreateViewHolder can
        /// always build.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            // GetDetailedTypeView can throw, for example when it reads Datas.User flags. The catch
            // turns such a failure into the Header fallback below.
            try
            {
                // Example: at position 7 with IsStarter false, the map gives GlobalTopicSpinner,
                // which becomes eTypeView.GlobalTopicSpinner, and OnCreateViewHolder then builds a
                // GlobalTopicProfileSpinnerViewHolder.
                switch (GetDetailedTypeView(position))
                {
                    case eDetailedTypeView.Header:
                        return (int)eTypeView.Header;
                    case eDetailedTypeView.EmptyState:
                        return (int)eTypeView.EmptyState;
                    case eDetailedTypeView.Section_MyInformations:
                    case eDetailedTypeView.Section_ApplicationParameters:
                    case eDetailedTypeView.Section_Tutorial:
                    case eDetailedTypeView.Section_Other:
                        // The four section kinds collapse to one layout kind, so their holders are
                        // recycled among each other and retitled on bind.
                        return (int)eTypeView.Section;
                    case eDetailedTypeView.TextEdit_FirstName:
                    case eDetailedTypeView.TextEdit_LastName:
                    case eDetailedTypeView.TextEdit_Email:
                        // The three profile fields share one layout kind, and
                        // SetProfileRecyclerCell_WithEditTexts tells them apart by position.
                        return (int)eTypeView.TextEdit;
                    case eDetailedTypeView.Password:
                        return (int)eTypeView.Password;
                    case eDetailedTypeView.GlobalTopicSpinner:
                        return (int)eTypeView.GlobalTopicSpinner;
                    case eDetailedTypeView.Notification:
                        return (int)eTypeView.Notification;
                    case eDetailedTypeView.LanguageSpinner:
                        return (int)eTypeView.LanguageSpinner;
                    case eDetailedTypeView.Cache:
                        return (int)eTypeView.Cache;
                    case eDetailedTypeView.Tutorial_Notification:
                        return (int)eTypeView.Tutorial_Notification;
                    case eDetailedTypeView.Tutorial_NewPost:
                        return (int)eTypeView.Tutorial_NewPost;
                    case eDetailedTypeView.Tutorial_Thematics:
                        return (int)eTypeView.Tutorial_Thematics;
                    case eDetailedTypeView.Bookmarks:
                        return (int)eTypeView.Bookmarks;
                    case eDetailedTypeView.CreateNewPost:
                        return (int)eTypeView.CreateNewPost;
                    case eDetailedTypeView.PrivacyPolicy:
                        return (int)eTypeView.PrivacyPolicy;
                    case eDetailedTypeView.DeleteAccount:
                        return (int)eTypeView.DeleteAccount;
                    case eDetailedTypeView.Disconnection:
                        return (int)eTypeView.Disconnection;
                    case eDetailedTypeView.ApplicationUrlAndVersion:
                        return (int)eTypeView.ApplicationUrlAndVersion;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                AppCenterHelper.TrackError("ProfileFragment", "GetItemViewType", ex);
            }
            // Reached after an exception or for an unmapped kind. Header is used because
            // OnCreateViewHolder always has a case for it.
            return (int)eTypeView.Header;
        }
        public eDetailedTypeView GetDetailedTypeView(int position)
        {
            // Maps an adapter position to a row kind. The layout depends on three flags:
            // Datas.NoResult, Settings.IsStarter and the user's CanSuggestPost and
            // CanDeleteAccountFromMobile. Every branch here must agree with ItemCount, or rows at
            // the end are cut off or repeated.
            switch (position)
            {
                // Row 0 is the header in every layout: no result, starter and full.
                case 0:
                    return eDetailedTypeView.Header;
                case 1:
                    // When there is no profile data, the list has only three rows. For the no
                    // internet state with cache on, Bookmarks replaces the empty state so
                    // that cached posts stay reachable.
                    if (Datas.NoResult)
                    {
                        if (Datas.EmptyStateType == eTypeEmptyState.NoInternetConnection && Settings.CacheIsActive)
                            return eDetailedTypeView.Bookmarks;
                        else
                            return eDetailedTypeView.EmptyState;
                    }
                    else
                        return eDetailedTypeView.Section_MyInformations;
                // In the NoResult layout this is the last row, since ItemCount is 3 there.
                case 2:
                    if (Datas.NoResult)
                        return eDetailedTypeView.ApplicationUrlAndVersion;
                    else
                        return eDetailedTypeView.TextEdit_FirstName;
                // Positions 3 to 6 are reached only when NoResult is false, because the NoResult
                // layout stops at index 2.
                case 3:
                    return eDetailedTypeView.TextEdit_LastName;
                case 4:
                    return eDetailedTypeView.TextEdit_Email;
                case 5:
                    return eDetailedTypeView.Password;
                case 6:
                    return eDetailedTypeView.Section_ApplicationParameters;
                // Starter layout from here on: 7 language, 8 other section, 9 privacy policy, 10
                // disconnection, 11 delete account or version, 12 version. There is no
                // notification, cache, tutorial, bookmark or create-post row.
                case 7:
                    if (Settings.IsStarter)
                        return eDetailedTypeView.LanguageSpinner;
                    else
                        return eDetailedTypeView.GlobalTopicSpinner;
                case 8:
                    if (Settings.IsStarter)
                        return eDetailedTypeView.Section_Other;
                    else
                        return eDetailedTypeView.Notification;
                case 9:
                    if (Settings.IsStarter)
                        return eDetailedTypeView.PrivacyPolicy;
                    else
                        return eDetailedTypeView.LanguageSpinner;
                // Full layout so far: 6 settings section, 7 global topic, 8 notification, 9
                // language, 10 cache. Starters get the language row two positions earlier.
                case 10:
                    if (Settings.IsStarter)
                        return eDetailedTypeView.Disconnection;
                    else
                        return eDetailedTypeView.Cache;
                // In the starter layout DeleteAccount is optional. When it is absent, the version
                // row takes position 11 and ItemCount stops at 12.
                case 11:
                    if (Settings.IsStarter)
                    {
                        if (Datas.User.CanDeleteAccountFromMobile)
                            return eDetailedTypeView.DeleteAccount;
                        else
                            return eDetailedTypeView.ApplicationUrlAndVersion;
                    }
                    else
                        return eDetailedTypeView.Section_Tutorial;
                // In the starter layout, position 12 exists only when ItemCount is 13, which means
                // CanDeleteAccountFromMobile is true and position 11 was DeleteAccount.
                case 12:
                    if (Settings.IsStarter)
                        return eDetailedTypeView.ApplicationUrlAndVersion;
                    else
                        return eDetailedTypeView.Tutorial_Notification;
                // From here on, only the non-starter layout reaches these positions. Positions 13
                // to 21 shift by two when CanSuggestPost is false, because Tutorial_NewPost and
                // CreateNewPost are then absent.
                case 13:
                    // Full trace with both rights: 13 new-post tutorial, 14 thematics tutorial, 15
                    // other section, 16 bookmarks, 17 create post, 18 privacy, 19 disconnection,
                    // 20 delete account, 21 version. ItemCount is 22.
                    if (Datas.User.CanSuggestPost)
                        return eDetailedTypeView.Tutorial_NewPost;
                    else
                        return eDetailedTypeView.Tutorial_Thematics;
                case 14:
                    if (Datas.User.CanSuggestPost)
                        return eDetailedTypeView.Tutorial_Thematics;
                    else
                        return eDetailedTypeView.Section_Other;
                case 15:
                    if (Datas.User.CanSuggestPost)
                        return eDetailedTypeView.Section_Other;
                    else
                        return eDetailedTypeView.Bookmarks;
                case 16:
                    if (Datas.User.CanSuggestPost)
                        return eDetailedTypeView.Bookmarks;
                    else
                        return eDetailedTypeView.PrivacyPolicy;
                case 17:
                    // CreateNewPost is placed only when CanSuggestPost is true, matching the two
                    // extra rows ItemCount adds for that right.
                    if (Datas.User.CanSuggestPost)
                        return eDetailedTypeView.CreateNewPost;
                    else
                        return eDetailedTypeView.Disconnection;
                // Without suggest rights the list is two rows shorter, so DeleteAccount or the
                // version row lands here instead of at 20 or 21.
                case 18:
                    if (Datas.User.CanSuggestPost)
                        return eDetailedTypeView.PrivacyPolicy;
                    else if (Datas.User.CanDeleteAccountFromMobile)
                        return eDetailedTypeView.DeleteAccount;
                    else
                        return eDetailedTypeView.ApplicationUrlAndVersion;
                // Without suggest rights, position 19 exists only when delete is allowed, which
                // makes ItemCount 20. It then follows the DeleteAccount row at 18.
                case 19:
                    if (Datas.User.CanSuggestPost)
                        return eDetailedTypeView.Disconnection;
                    else
                        return eDetailedTypeView.ApplicationUrlAndVersion;
                // Position 20 is reached only with suggest rights, because without them ItemCount
                // is at most 20 and the last index is 19.
                case 20:
                    if (Datas.User.CanDeleteAccountFromMobile)
                        return eDetailedTypeView.DeleteAccount;
                    else
                        return eDetailedTypeView.ApplicationUrlAndVersion;
                case 21:
                    return eDetailedTypeView.ApplicationUrlAndVersion;
                default:
                    // Positions past the last row of every layout map to the version row. These
                    // are reached only if ItemCount and this map disagree.
                    return eDetailedTypeView.ApplicationUrlAndVersion;
            }
        }
        /// <summary>
        /// Row count that must match the position map in GetDetailedTypeView. With NoResult it is 3
        /// (header, empty state or bookmarks, app url). With IsStarter it is 12, or 13 when account
        /// deletion is allowed. Otherwise it is 16 + 1 + 2 (suggest) + 1 + 1 (delete) + 1, so 19 to
        /// 22 rows.
        /// </summary>
        public override int ItemCount
        {
            get
            {
                // NoResult is checked first, so neither IsStarter nor the User flags affect the
                // count in the three-row layout.
                if (Datas.NoResult)
                    return 3;
                else
                {
                    if (Settings.IsStarter)
                        return 12 + (Datas.User.CanDeleteAccountFromMobile ? 1 : 0);
                    else
                    {
                        // The base of 16 plus the unconditional increments give 19 rows when the
                        // user can neither suggest nor delete. Suggest adds 2 (CreateNewPost and
                        // Tutorial_NewPost) and delete adds 1, for a maximum of 22.
                        int nb = 16;
                        nb++;
                        if (Datas.User.CanSuggestPost)
                            nb += 2;
                        nb++;
                        if (Datas.User.CanDeleteAccountFromMobile)
                            nb++;
                        nb++;
                        // Example: CanSuggestPost true and CanDeleteAccountFromMobile false gives
                        // 16 + 1 + 2 + 1 + 0 + 1 = 21 rows, so the version row sits at index 20.
                        return nb;
                    }
                }
            }
        }
        public void SetProfileRecyclerCell_WithEditTexts(RecyclerView.ViewHolder holder, int position)
        {
            // Only the three TextEdit kinds call this helper, so the holder here is a
            // ProfileEditTextViewHolder.
            ProfileEditTextViewHolder viewHolder = holder as ProfileEditTextViewHolder;
            // Font, size and color are reapplied on every bind, so a recycled holder always looks
            // the same whichever field it last showed.
            viewHolder.EditTxt.Typeface = Fonts.MediumTextStyle(_MainActivity.Assets);
            viewHolder.EditTxt.TextSize = 13.3f;
            viewHolder.EditTxt.SetTextColor(Color.Black);

            // A rebound holder drops the handlers of its last bind, so that each field saves once.
            viewHolder.EditTxt.EditorAction -= HandleFirstName_EditorActionAsync;
            viewHolder.EditTxt.EditorAction -= HandleLastName_EditorActionAsync;
            viewHolder.EditTxt.EditorAction -= HandleEmailName_EditorActionAsync;
            viewHolder.EditTxt.FocusChange -= HandleFirstName_FocusChangeAsync;
            viewHolder.EditTxt.FocusChange -= HandleLastName_FocusChangeAsync;
            viewHolder.EditTxt.FocusChange -= HandleEmailName_FocusChangeAsync;
            // Positions 2 and 3 are hard-wired to first and last name, and everything else goes to
            // e-mail. This only holds while the edit rows stay at positions 2 to 4 in
            // GetDetailedTypeView.
            if (position == 2)
                SetProfileRecyclerCell_WithEditTexts_FirstName(viewHolder);
            else if (position == 3)
                SetProfileRecyclerCell_WithEditTexts_LastName(viewHolder);
            else
                SetProfileRecyclerCell_WithEditTexts_Email(viewHolder);
        }

        /// <summary>
        /// Sets the label and the current first name, then attaches the Done-key and focus-loss
        /// handlers. The calling helper has already detached any handlers from an earlier bind.
        /// </summary>
        public void SetProfileRecyclerCell_WithEditTexts_FirstName(ProfileEditTextViewHolder viewHolder)
        {
            viewHolder.Lable.InitCustomTextView(_MainActivity.Assets, Texts.FirstName, false, 11.7f, Colors.GreyishColorCode);
            // Shows Datas.User, which is updated only after a successful save. A rebind after a
            // failed or skipped save therefore shows the last saved value.
            viewHolder.EditTxt.Text = Datas.User.FirstName;
            viewHolder.EditTxt.EditorAction += HandleFirstName_EditorActionAsync;

            // Focus loss is a second save path next to the Done key. The focus path skips blank
            // text.
            viewHolder.EditTxt.FocusChange += HandleFirstName_FocusChangeAsync;

        }
        /// <summary>
        /// Same wiring as the first-name cell, but bound to LastName and its own pair of handlers.
        /// </summary>
        public void SetProfileRecyclerCell_WithEditTexts_LastName(ProfileEditTextViewHolder viewHolder)
        {
            viewHolder.Lable.InitCustomTextView(_MainActivity.Assets, Texts.LastName, false, 11.7f, Colors.GreyishColorCode);
            viewHolder.EditTxt.Text = Datas.User.LastName;
            viewHolder.EditTxt.EditorAction += HandleLastName_EditorActionAsync;

            viewHolder.EditTxt.FocusChange += HandleLastName_FocusChangeAsync;

        }
        /// <summary>
        /// Same wiring for the e-mail. Its save path also runs CheckEmail before sending anything.
        /// </summary>
        public void SetProfileRecyclerCell_WithEditTexts_Email(ProfileEditTextViewHolder viewHolder)
        {
            viewHolder.Lable.InitCustomTextView(_MainActivity.Assets, Texts.Email, false, 11.7f, Colors.GreyishColorCode);
            viewHolder.EditTxt.Text = Datas.User.Email;
            viewHolder.EditTxt.EditorAction += HandleEmailName_EditorActionAsync;

            viewHolder.EditTxt.FocusChange += HandleEmailName_FocusChangeAsync;

        }

        /// <summary>
        /// Runs when the language spinner's selection is reported. The spinner was filled from
        /// Datas.Languages on bind.
        /// </summary>
        private void languageSpinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // The spinner raises ItemSelected on its initial selection too. Comparing with the
            // current language code keeps that first event from restarting the app. FindIndex
            // returns -1 when the code is not listed, so any pick then counts as a change.
            int previousLang = Datas.Languages.FindIndex(x => x.Code == Settings.LanguageCode);
            if (previousLang != e.Position)
            {

                // e.Position indexes Datas.Languages, the same list the spinner was filled from,
                // so both lists must stay in step.
                var selectedLanguage = Datas.Languages[e.Position];

                // A language change relaunches through ApplicationLaunchActivity so that every
                // screen reloads its texts.
                Utility.ChangeLanguage(selectedLanguage.Id, selectedLanguage.Code);

                // The intent is built from the fragment's context, but MainActivity starts it.
                Intent intent = new Intent(_ProfilesFragment.Context, typeof(ApplicationLaunchActivity));
                _MainActivity.StartActivity(intent);
            }
        }
        /// <summary>
        /// async void, so an exception thrown by ChangePlatform is not caught by this method.
        /// </summary>
        private async void GlobalTopicsSpinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // Same guard as the language spinner, so the initial selection does not trigger a
            // platform switch.
            int previousGlobalTopic = Datas.GlobalTopics.FindIndex(x => x.Id == Settings.GlobalTopicId);
            if (previousGlobalTopic != e.Position)
            {
                // e.Position indexes Datas.GlobalTopics, the list the spinner holder was
                // initialized with on bind.
                GlobalTopicResume selectedGlobalTopic = Datas.GlobalTopics[e.Position];
                // Awaits the switch, so the UI thread is not blocked during its calls.
                await Utility.ChangePlatform(selectedGlobalTopic.Id, true, _ProfilesFragment.Context, _MainActivity);
            }
        }

        /// <summary>
        /// Called by the password holder. It builds a fresh dialog, adds the Cancel and Validate
        /// buttons, and shows it.
        /// </summary>
        public void OnEditPasswordBtnClick(View view)
        {
            AppCenterHelper.TrackEvent("Change password", "ProfileFragment", "OnEditPasswordBtnClick");

            // Must run before the positive handler can fire, because it creates the three
            // EditTexts that the handler reads through the fields.
            AlertDialog.Builder alert = PasswordChangeAlertDialog();
            // Cancel does nothing itself. The standard AlertDialog button handling dismisses the
            // dialog.
            alert.SetNeutralButton(Texts.Cancel, (senderAlert, args) => { });
            // The dialog's EditTexts live in fields that PasswordChangeAlertDialog replaces on
            // each open. The handler reads whatever the latest dialog created.
            alert.SetPositiveButton(Texts.Validate, async (senderAlert, args) => {

                // This event is tracked before validation, so attempts that fail validation are
                // counted too.
                AppCenterHelper.TrackEvent("Validate change password", "ProfileFragment", "OnEditPasswordBtnClick");
                
                // AlertDialog buttons dismiss the dialog once clicked, so after a validation toast
                // the user has to reopen it and gets three new, empty fields.
                string newPassword = NewPasswordEditTxt.Text;
                string confirmPassword = ConfirmPasswordEditTxt.Text;
                string oldPassword = OldPasswordEditTxt.Text;

                // Validation order: the old password must be present, then the new and confirm
                // values must match and be non-blank. Only then is the server called.
                if (string.IsNullOrWhiteSpace(oldPassword))
                    Toast.MakeText(_MainActivity, Texts.OldPasswordError, ToastLength.Short).Show();
                else if (newPassword != confirmPassword || string.IsNullOrWhiteSpace(newPassword))
                    Toast.MakeText(_MainActivity, Texts.NewPasswordError, ToastLength.Short).Show();
                else
                {
                    try
                    {
                        // ChangePasswordAction shows its own toast for both a server message and
                        // success.
                        await ChangePasswordAction();
                    }
                    catch (Exception ex)
                    {
                        AppCenterHelper.TrackError("ProfileFragment", "Change password validation", ex);
                        Toast.MakeText(_MainActivity, Texts.Error, ToastLength.Short).Show();
                    }
                }
            });

            // The dialog is created and shown here. OnEditPasswordBtnClick returns without waiting
            // for the user.
            Dialog dialog = alert.Create();
            dialog.Show();

        }
        /// <summary>
        /// Sends the full current user along with the password pair. An empty or whitespace reply
        /// from UpdateUser means success, and any other text is an error message shown to the user.
        /// </summary>
        public async Task ChangePasswordAction()
        {
            // Any failure in building the request or calling the server is logged and shown as
            // GeneralError, so the caller is not left to handle it.
            try
            {
                // Reads the same fields that the validate handler has just checked, so these
                // values are already non-blank and matched.
                var password = new UserPassword
                {
                    Old = OldPasswordEditTxt.Text,
                    New = NewPasswordEditTxt.Text,
                };

                // UserInfos is the live Datas.User, so any name or e-mail edits saved earlier are
                // sent again along with the password.
                UserUpdate userUpdate = new UserUpdate()
                {
                    UserInfos = Datas.User,
                    Password = password,
                    LanguageId = Settings.LanguageId
                };
                // The same UpdateUser endpoint serves profile saves in SaveUserAsync. There,
                // Password is null.
                string result = await Api.GetClient<ApiClientUser>().UpdateUser(userUpdate);
                if (string.IsNullOrWhiteSpace(result))
                {
                    Toast.MakeText(_MainActivity, Texts.PasswordChangedSuccessfully, ToastLength.Short).Show();
                    // Re-stores the user id and e-mail in settings after a successful change.
                    Settings.SetUser((int)Settings.UserId, userUpdate.UserInfos.Email);
                    AppCenterHelper.TrackEvent("Password Changed Successfully", "ProfileFragment", "ChangePasswordAction");
                }
                else
                    Toast.MakeText(_MainActivity, result, ToastLength.Short).Show();

            }
            catch (Exception ex)
            {
                AppCenterHelper.TrackError("ProfileFragment", "ChangePasswordAction", ex);
                Toast.MakeText(_MainActivity, Texts.GeneralError, ToastLength.Short).Show();
            }
        }
        /// <summary>
        /// Builds the dialog content in code, with no layout resource, and returns the builder
        /// without buttons. Each call replaces the three password field references.
        /// </summary>
        private AlertDialog.Builder PasswordChangeAlertDialog()
        {
            LinearLayout linearLayout = new LinearLayout(_MainActivity);
            linearLayout.Orientation = Orientation.Vertical;

            // Width and height are both MatchParent, so each field fills the width of the vertical
            // LinearLayout.
            LinearLayout.LayoutParams lp = new LinearLayout.LayoutParams(
                           ViewGroup.LayoutParams.MatchParent,
                           ViewGroup.LayoutParams.MatchParent
                       );
            // One LayoutParams instance is shared by all three password fields, so changing its
            // margins affects each of them.
            lp.SetMargins(30, 10, 10, 10);

            OldPasswordEditTxt = new EditText(_MainActivity);
            // ClassText combined with TextVariationPassword hides the typed characters.
            OldPasswordEditTxt.InputType = InputTypes.ClassText | InputTypes.TextVariationPassword;
            OldPasswordEditTxt.InitCustomEditText(_MainActivity.Assets, Texts.OldPassword, 15f, null, null);
            // SetMaxLines(1) keeps each password field a single line tall.
            OldPasswordEditTxt.SetMaxLines(1);
            OldPasswordEditTxt.SetHintTextColor(Colors.Greyish);
            OldPasswordEditTxt.LayoutParameters = lp;
            linearLayout.AddView(OldPasswordEditTxt);

            NewPasswordEditTxt = new EditText(_MainActivity);
            NewPasswordEditTxt.InputType = InputTypes.ClassText | InputTypes.TextVariationPassword;
            NewPasswordEditTxt.InitCustomEditText(_MainActivity.Assets, Texts.NewPassword, 15f, null, null);
            NewPasswordEditTxt.SetMaxLines(1);
            NewPasswordEditTxt.LayoutParameters = lp;
            linearLayout.AddView(NewPasswordEditTxt);

            ConfirmPasswordEditTxt = new EditText(_MainActivity);
            ConfirmPasswordEditTxt.InputType = InputTypes.ClassText | InputTypes.TextVariationPassword;
            ConfirmPasswordEditTxt.InitCustomEditText(_MainActivity.Assets, Texts.ConfirmPassword, 15f, null, null);
            ConfirmPasswordEditTxt.SetMaxLines(1);
            ConfirmPasswordEditTxt.LayoutParameters = lp;
            linearLayout.AddView(ConfirmPasswordEditTxt);

            // The builder uses MainActivity as its context, so the dialog belongs to that
            // activity.
            AlertDialog.Builder alert = new AlertDialog.Builder(_MainActivity);
            alert.SetView(linearLayout);

            TextView titleView = new TextView(_MainActivity);
            // The two leading spaces indent the title text, in addition to the padding and margins
            // below.
            titleView.Text = "  " + Texts.ChangePassword;
            titleView.Typeface = Fonts.SemiBoldTextStyle(_MainActivity.Assets);
            titleView.TextSize = 16;
            titleView.SetTextColor(Colors.Black);
            // SetPadding and SetMargins take raw pixels here, not density-independent units.
            titleView.SetPadding(10, 10, 0, 0);

            LinearLayout.LayoutParams titleLayoutParams = new LinearLayout.LayoutParams(
                           ViewGroup.LayoutParams.MatchParent,
                           ViewGroup.LayoutParams.MatchParent
                       );
            titleLayoutParams.SetMargins(30, 20, 0, 20);
            titleView.LayoutParameters = titleLayoutParams;
            // SetCustomTitle replaces the builder's standard title with this styled TextView.
            alert.SetCustomTitle(titleView);

            return alert;
        }
        /// <summary>
        /// Called on every notification bind. It refreshes the Play Services flag, the system-block
        /// notice, the switch state and the handler.
        /// </summary>
        public void SetProfileRecyclerCell_Notification(ProfileNotificationSwitchViewHolder viewHolder)
        {
            // Notifications depend on Play Services. Without them the switch is forced off and
            // disabled, and the handler is not attached.
            Settings.NotificationsAndroidSupport = FirebaseIIDService.IsPlayServicesAvailable(_MainActivity);

            if (!Settings.NotificationsAndroidSupport)
            {
                viewHolder.NotificationSwitch.Checked = false;
                viewHolder.NotificationSwitch.Enabled = false;
            }
            else
            {
                viewHolder.NotificationSwitch.Enabled = true;
                // AreNotificationsEnabled reports whether the user has blocked this app's
                // notifications in system settings, independently of the app's own switch.
                NotificationManagerCompat notificationManager = NotificationManagerCompat.From(_MainActivity);
                bool isEnabled = notificationManager.AreNotificationsEnabled();
                // The system-level block is only reported in text. The switch still shows the
                // app's own setting.
                if (!isEnabled)
                {
                    // The failure notice is shown only while the system block is active and hidden
                    // again on a later bind, so a recycled holder never keeps a stale notice.
                    viewHolder.NotificationFailureDiscription.Visibility = ViewStates.Visible;
                    viewHolder.NotificationFailureTextView.Text = Texts.NotificationsAreBlocked;
                }
                else
                    viewHolder.NotificationFailureDiscription.Visibility = ViewStates.Gone;

                // Checked comes from Settings.NotificationsActivated, the value the change handler
                // persists.
                viewHolder.NotificationSwitch.Checked = Settings.NotificationsActivated;
                // Removing before adding keeps exactly one subscription per holder across rebinds.
                viewHolder.NotificationSwitch.CheckedChange -= NotificationSwitch_CheckedChange;
                viewHolder.NotificationSwitch.CheckedChange += NotificationSwitch_CheckedChange;
                // Whenever the bound state is off, the Firebase instance is deleted again on every
                // bind.
                if (viewHolder.NotificationSwitch.Checked == false)
                {
                    _FCM.DeleteFireBaseInstance();
                }
            }
            // Records the state shown so that the change handler can ignore events that do not
            // differ from it.
            NotificationOldState = viewHolder.NotificationSwitch.Checked;
            // The label is set in both branches, so it also appears when the switch is disabled.
            viewHolder.Lable.InitCustomTextView(_MainActivity.Assets, Texts.Notifications, false, 11f, Colors.GreyishColorCode);
        }

        /// <summary>
        /// Attached only when Play Services are available, since the unsupported branch of the bind
        /// never adds it.
        /// </summary>
        private void NotificationSwitch_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            // Acts only on a real change. This filters out repeat events, such as those from
            // setting Checked during bind.
            if (NotificationOldState != e.IsChecked)
            {
                NotificationOldState = e.IsChecked;
                bool isActivated = e.IsChecked;
                // The setting is written before the Firebase call, so it keeps the user's choice
                // even if the call throws.
                Settings.NotificationsActivated = isActivated;
                if (isActivated == false)
                {
                    // Turning notifications off deletes the Firebase instance. The bind path also
                    // deletes it whenever it shows the switch as off.
                    _FCM.DeleteFireBaseInstance();
                }
                else
                {
                    // Turning notifications on requests a token refresh. Turning them off deletes
                    // the instance.
                    _FCM.OnTokenRefresh();
                }
            }
        }

        /// <summary>
        /// Shows and wires the offline-mode switch on each bind. It does not check any other
        /// service first.
        /// </summary>
        public void SetProfileRecyclerCell_Cache(ProfileCacheSwitchViewHolder viewHolder)
        {
            viewHolder.CacheSwitch.Checked = Settings.CacheIsActive;
            // Same unsubscribe-then-subscribe pattern as the notification switch, so a rebind
            // never doubles the handler.
            viewHolder.CacheSwitch.CheckedChange -= CacheSwitch_CheckedChangeAsync;
            viewHolder.CacheSwitch.CheckedChange += CacheSwitch_CheckedChangeAsync;
            viewHolder.Lable.InitCustomTextView(_MainActivity.Assets, Texts.OfflineMode, false, 11f, Colors.GreyishColorCode);
        }
        /// <summary>
        /// Turning the cache on sets the saved-post count to 20. Turning it off clears the local
        /// SQLite store. The handler is async void, so exceptions from the clear are not caught
        /// here.
        /// </summary>
        private async void CacheSwitch_CheckedChangeAsync(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            // The setting is written first, so turning the cache off marks it inactive even if
            // clearing the database later fails.
            Settings.CacheIsActive = e.IsChecked;
            if (e.IsChecked)
                Settings.NbPostSavedInCache = 20;
            else
                await Api.GetClient<ApiClientMain>().ClearDBSqlite();
        }

        /// <summary>
        /// Asks for confirmation first. Only the Yes button runs the disconnection.
        /// </summary>
        public void OnDisconnectionBtnClick(View view)
        {
            AlertDialog.Builder alert = new AlertDialog.Builder(_MainActivity);
            alert.SetTitle(Texts.Disconnect);
            alert.SetMessage(Texts.DoYouReallyWantToDisconnect);
            alert.SetPositiveButton(Texts.Yes, async (senderAlert, args) => {
                AppCenterHelper.TrackEvent("Disconnect from platform", "ProfileFragment", "OnDisconnectionBtnClick");
                // The lambda is async, so dialog handling returns before the clear and the
                // navigation finish.
                await DisconnectUserAsync();
            });
            // No does nothing itself. The standard dialog button handling closes the dialog.
            alert.SetNegativeButton(Texts.No, (senderAlert, args) => { });

            Dialog dialog = alert.Create();
            dialog.Show();
        }
        /// <summary>
        /// Order matters here. The push instance and the local store are cleared before the user is
        /// unset, and only then does navigation happen.
        /// </summary>
        public async Task DisconnectUserAsync()
        {
            _FCM.DeleteFireBaseInstance();
            await Api.GetClient<ApiClientMain>().ClearDBSqlite();
            Settings.UnsetUser();

            //Router la navigation vers SSO, Login ou UrlVerification
            if (Settings.HasSSO && !string.IsNullOrEmpty(Settings.SSOUrl))
            {
                // The theme is reset only on the SSO route, before LoginChoiceActivity or
                // UrlVerificationActivity is chosen.
                Settings.ResetTheme();
                // IntermediateLoginPage decides between the login choice screen and URL
                // verification.
                if (Settings.IntermediateLoginPage)
                {
                    Intent intent = new Intent(_MainActivity, typeof(LoginChoiceActivity));
                    _MainActivity.StartActivity(intent);
                }
                else
                {
                    Intent intent = new Intent(_MainActivity, typeof(UrlVerificationActivity));
                    _MainActivity.StartActivity(intent);
                }
            }
            else
            {
                Intent intent = new Intent(_MainActivity, typeof(LoginActivity));
                _MainActivity.StartActivity(intent);
            }
        }

        /// <summary>
        /// Uses the same confirm-then-act pattern as disconnection, but calls DeleteUserAccount
        /// before running the disconnection sequence.
        /// </summary>
        public void OnDeleteAccountBtnClick(View view)
        {
            AlertDialog.Builder alert = new AlertDialog.Builder(_MainActivity);
            alert.SetTitle(Texts.DeleteMyAccount);
            alert.SetMessage(Texts.DeleteMyAccountConfirmationMessage);
            alert.SetPositiveButton(Texts.Delete, async (senderAlert, args) => {
                // Disconnects only on an explicit true. A null or false result leaves the user
                // signed in, with no message.
                var deleted = await Api.GetClient<ApiClientUser>().DeleteUserAccount((int)Settings.UserId);
                // A nullable bool. The account is treated as deleted only when it has a value and
                // that value is true.
                if(deleted.HasValue && (bool)deleted)
                {
                    AppCenterHelper.TrackEvent("Delete my platform account", "ProfileFragment", "OnDeleteAccountBtnClick");
                    // A successful deletion reuses DisconnectUserAsync, so the Firebase instance,
                    // local database and stored user are cleared before navigating away.
                    await DisconnectUserAsync();
                }
            });
            alert.SetNegativeButton(Texts.Cancel, (senderAlert, args) => { });

            Dialog dialog = alert.Create();
            dialog.Show();
        }

        // Saves when the field loses focus. Blank text is skipped here, but the Done key
        // path does not skip it.
        private async void HandleFirstName_FocusChangeAsync(object sender, View.FocusChangeEventArgs e)
        {
            // Saves only when focus leaves the field. Gaining focus does nothing.
            if (!e.HasFocus)
            {
                // The cast holds because this handler is attached only to the EditText of a
                // ProfileEditTextViewHolder.
                EditText editText = (EditText)sender;
                if (!string.IsNullOrWhiteSpace(editText.Text))
                    await ChangeUserInfoAsync(eProfileEditText.FirstName, editText.Text);
            }
        }
        /// <summary>
        /// Same focus-loss rule as the first-name handler, applied to LastName.
        /// </summary>
        private async void HandleLastName_FocusChangeAsync(object sender, View.FocusChangeEventArgs e)
        {
            if (!e.HasFocus)
            {
                EditText editText = (EditText)sender;
                if (!string.IsNullOrWhiteSpace(editText.Text))
                    await ChangeUserInfoAsync(eProfileEditText.LastName, editText.Text);
            }
        }
        /// <summary>
        /// Same focus-loss rule, applied to Email. The e-mail check inside ChangeUserInfoAsync
        /// still has to pass.
        /// </summary>
        private async void HandleEmailName_FocusChangeAsync(object sender, View.FocusChangeEventArgs e)
        {
            if (!e.HasFocus)
            {
                EditText editText = (EditText)sender;
                if (!string.IsNullOrWhiteSpace(editText.Text))
                    await ChangeUserInfoAsync(eProfileEditText.Email, editText.Text);
            }
        }
        private async void HandleEmailName_EditorActionAsync(object sender, TextView.EditorActionEventArgs e)
        {
            // Leaving Handled false lets the default IME action, such as closing the keyboard,
            // still run.
            e.Handled = false;
            // Only the Done action saves. Other IME actions pass through without a save.
            if (e.ActionId == Android.Views.InputMethods.ImeAction.Done)
            {
                EditText editText = (EditText)sender;
                await ChangeUserInfoAsync(eProfileEditText.Email, editText.Text);
            }
        }
        /// <summary>
        /// The last-name counterpart of the e-mail Done handler, with Handled again left false.
        /// </summary>
        private async void HandleLastName_EditorActionAsync(object sender, TextView.EditorActionEventArgs e)
        {
            e.Handled = false;
            if (e.ActionId == Android.Views.InputMethods.ImeAction.Done)
            {
                EditText editText = (EditText)sender;
                await ChangeUserInfoAsync(eProfileEditText.LastName, editText.Text);
            }
        }
        /// <summary>
        /// The first-name counterpart. Blank text is sent to ChangeUserInfoAsync from this path.
        /// </summary>
        private async void HandleFirstName_EditorActionAsync(object sender, TextView.EditorActionEventArgs e)
        {
            e.Handled = false;
            if (e.ActionId == Android.Views.InputMethods.ImeAction.Done)
            {
                EditText editText = (EditText)sender;
                await ChangeUserInfoAsync(eProfileEditText.FirstName, editText.Text);
            }
        }

        /// <summary>
        /// A copy of the user object is edited and saved. Datas.User takes the edit only on
        /// success, so a failed save leaves it with the saved values. An invalid e-mail returns
        /// before any save.
        /// </summary>
        public async Task ChangeUserInfoAsync(eProfileEditText eProfileEditText, string text)
        {
            // Exceptions from building the copy or from the e-mail check land in the catch below.
            // SaveUserAsync handles its own failures and returns false.
            try
            {
                // Copies every User field listed here into a new object, so only the edited field
                // differs from Datas.User. For example, a new last name produces a copy with the
                // old first name, the old e-mail and the new last name.
                User user = new User() { Id = Datas.User.Id, IsPostAdmin = Datas.User.IsPostAdmin, CanSuggestPost = Datas.User.CanSuggestPost,
                    CanDeleteAccountFromMobile = Datas.User.CanDeleteAccountFromMobile, FirstName = Datas.User.FirstName, LastName = Datas.User.LastName, Email = Datas.User.Email };

                switch (eProfileEditText)
                {
                    case eProfileEditText.FirstName:
                        user.FirstName = text;
                        break;

                    case eProfileEditText.LastName:
                        user.LastName = text;
                        break;

                    case eProfileEditText.Email:
                        // An e-mail that fails CheckEmail returns quietly, with no toast. The
                        // field keeps showing the typed text while Datas.User keeps the saved
                        // e-mail.
                        if (CheckEmail(text))
                            user.Email = text;
                        else
                            return;
                        break;

                    default:
                        break;
                }

                // SaveUserAsync already shows its own toast on failure, so nothing more is done
                // here when it returns false.
                if (await SaveUserAsync(user))
                {
                    switch (eProfileEditText)
                    {
                        case eProfileEditText.FirstName:
                            // Datas.User is patched only after the server accepts, so later binds
                            // and the password change send the saved values.
                            Datas.User.FirstName = text;
                            break;

                        case eProfileEditText.LastName:
                            Datas.User.LastName = text;
                            break;

                        case eProfileEditText.Email:
                            Datas.User.Email = text;
                            break;

                        default:
                            break;
                    }
                }

            }
            catch (Exception ex)
            {
                // Failures are only logged when a connection exists. The toast is shown either
                // way.
                if (ConnectivityTest.CheckConnection())
                    AppCenterHelper.TrackError("ProfileFragment", "ChangeUserInfoAsync", ex);
                // Uses a long toast, unlike the short ones elsewhere in this adapter.
                Toast.MakeText(_MainActivity, Texts.GeneralError, ToastLength.Long).Show();
            }
        }

        /// <summary>
        /// Creates a new MainViewModel on each call only to reach VerifyEmail, and returns its
        /// result unchanged.
        /// </summary>
        public bool CheckEmail(string email)
        {
            MainViewModel viewModel = new MainViewModel();
            return viewModel.VerifyEmail(email);
        }
        /// <summary>
        /// Updates the profile with Password left null. As with the password change, an empty
        /// result means success, and any text is shown to the user and returns false.
        /// </summary>
        private async Task<bool> SaveUserAsync(User user)
        {
            // Errors are turned into a false return with a toast, so ChangeUserInfoAsync leaves
            // Datas.User unchanged in that case.
            try
            {
                UserUpdate userUpdate = new UserUpdate()
                {
                    UserInfos = user,
                    Password = null,
                    LanguageId = Settings.LanguageId
                };

                var result = await Api.GetClient<ApiClientUser>().UpdateUser(userUpdate);

                // Example: an empty string or only spaces counts as success and returns true. Any
                // other text is shown and returns false.
                if (!string.IsNullOrWhiteSpace(result))
                {
                    Toast.MakeText(_MainActivity, result, ToastLength.Short).Show();
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                AppCenterHelper.TrackError("ProfileFragment", "SaveUserAsync", ex);
                Toast.MakeText(_MainActivity, Texts.GeneralError, ToastLength.Short).Show();
                return false;
            }
        }
        /// <summary>
        /// Looks up a Switch by id inside the profile view and tints its thumb and track according
        /// to its state.
        /// </summary>
        private void SetSwitchColor(int swithId)
        {
            Switch switchToSet = _ProfilesFragment.FindViewById<Switch>(swithId);
            // A disabled switch keeps its current tint, whatever it is.
            if (switchToSet.Enabled)
            {
                if (switchToSet.Checked)
                {
                    // SrcAtop draws the color over the drawable's existing pixels only, so the
                    // thumb and track keep their shapes and take the primary color.
                    switchToSet.ThumbDrawable.SetColorFilter(new PorterDuffColorFilter(Colors.Primary, PorterDuff.Mode.SrcAtop));
                    switchToSet.TrackDrawable.SetColorFilter(new PorterDuffColorFilter(Colors.Primary, PorterDuff.Mode.SrcAtop));
                }
                else
                {
                    switchToSet.ThumbDrawable.SetColorFilter(new PorterDuffColorFilter(Colors.Greyish, PorterDuff.Mode.SrcAtop));
                    switchToSet.TrackDrawable.SetColorFilter(new PorterDuffColorFilter(Colors.Greyish, PorterDuff.Mode.SrcAtop));
                }
            }
        }
        /// <summary>
        /// Replaces the data and rebinds every row, because ItemCount and the position map may
        /// change with the new flags.
        /// </summary>
        public void UpdateData(MyProfileObject newDatas)
        {
            Datas = new MyProfileObject();
            Datas = newDatas;
            // NotifyDataSetChanged rebinds every row against the new Datas, including a row count
            // that may differ.
            NotifyDataSetChanged();
        }

        /// <summary>
        /// Opens the bookmarks screen through MainActivity, tagged "BookmarksFragment".
        /// </summary>
        public void OnBookmarkLabelClick(View view)
        {
            AndroidX.Fragment.App.Fragment fragment = new BookmarksFragment(_MainActivity);
            _MainActivity.NavigateToFragment(fragment, "BookmarksFragment");
        }
        public void OnCreateNewPostLabelClick(View view)
        {
            // The click does nothing when CanSuggestPost is false on the current Datas.User.
            if (Datas.User.CanSuggestPost)
            {
                // The new-post screen starts from a new, empty PostGrab.
                AndroidX.Fragment.App.Fragment fragment = new NewPostFragment(_MainActivity, new PostGrab(), null);
                _MainActivity.NavigateToFragment(fragment, "NewPostFragment");
            }
        }
        public void OnPrivayPolicyLabelClick(View view)
        {
            try
            {
                // The link from the server takes priority. Otherwise one of two fixed pages is
                // chosen by language code.
                string privacyPolicyUrl;
                // The server-provided link wins. Otherwise the fallback page is chosen by whether
                // the language code is "fr".
                if (!string.IsNullOrWhiteSpace(Datas.PrivacyPolicyLink)) 
                    privacyPolicyUrl = Datas.PrivacyPolicyLink;
                else
                    privacyPolicyUrl = Settings.LanguageCode == "fr" ? "https://www.vendor.example/fr/platform-politique-de-confidentialite/" : "https://www.vendor.example/en/platform-privacy-policy/";
                Android.Net.Uri uri = Android.Net.Uri.Parse(privacyPolicyUrl);
                // ActionView asks the system for an app that can open the link. If none exists,
                // StartActivity throws, and the catch below shows GeneralError.
                Intent intent = new Intent(Intent.ActionView, uri);
                _MainActivity.StartActivity(intent);
            }
            catch (Exception ex)
            {
                Toast.MakeText(_MainActivity, Texts.GeneralError, ToastLength.Short).Show();
                AppCenterHelper.TrackError("ProfileFragment", "OnPrivayPolicyLabelClick", ex);
            }
        }
        /// <summary>
        /// The tutorial kind comes from the view's Tag. A tag that does not parse gives 0, which is
        /// cast to the eTutoType with value 0.
        /// </summary>
        public void OnStartTutorial(View view)
        {
            // Example: a Tag whose text is "2" parses to 2 and becomes the eTutoType with value 2.
            // The holders set the Tag.
            int typeInt = 0;
            int.TryParse(view.Tag.ToString(), out typeInt);
            eTutoType type = (eTutoType)typeInt;

            // Navigation goes through MainActivity under the tag "TutorialFragment", carrying the
            // tutorial kind read from the Tag.
            AndroidX.Fragment.App.Fragment fragment = new TutorialFragment(_MainActivity, type);
            _MainActivity.NavigateToFragment(fragment, "TutorialFragment");
        }
    }
}
