/*
 * Hosts the app's bottom-tab navigation. Every tab fragment is created once, added to one
 * container and hidden, except home, which stays shown; switching tabs then hides ActiveFragment
 * and shows the target. Deeper screens are pushed with NavigateToFragment onto the back stack, and
 * OnBackPressed either pops them or, at a tab root, asks to exit. ActiveFragment is the state
 * shared by all these paths, and it is resynced from the fragment manager before tab switches and
 * after pops. Picker and camera results come back through OnActivityResult and are handed to the
 * active fragment only when it is a NewPostFragment. In Starter mode the notifications tab is
 * neither created nor shown.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.OS;
using Google.Android.Material.BottomNavigation;
using AndroidX.Fragment.App;
using DrateTix.Core.Helpers;
using DrateTix.Droid2.Components;
using DrateTix.Droid2.Fragments;
using System.Collections.Generic;
using DrateTix.Droid2.Utils;
using KBSuite.ApiMobileDTO;
using System.Threading.Tasks;
using DrateTix.Core.Utils;
using Android.Views;
using DrateTix.DataAccess;
using DrateTix.Core.Translations;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace DrateTix.Droid2
{
    [Activity(Label = "@string/app_name", ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AppTheme", WindowSoftInputMode = SoftInput.AdjustPan, Exported = true)]
    public class MainActivity : BaseAppCompatActivity, BottomNavigationView.IOnNavigationItemSelectedListener
    {
        #region PROPERTIES
        /// <summary>
        /// Request codes passed back in OnActivityResult, which matches them one by one; the six
        /// values 0 to 5 must stay distinct, or one result would reach the wrong handler.
        /// </summary>
        public readonly int REQUEST_CAMERA_HEADER_IMAGE = 0;
        public readonly int SELECT_FILE_HEADER_IMAGE = 1;
        public readonly int REQUEST_DOCUMENTS_ATTACHMENT = 2;
        public readonly int REQUEST_CAMERA_IMAGE_ATTACHMENT = 3;
        public readonly int REQUEST_CAMERA_VIDEO_ATTACHMENT = 4;
        public readonly int REQUEST_GALLERY_IMAGE_ATTACHMENT = 5;
        /// <summary>
        /// The fragment currently shown in the container. Tab switches hide it, NavigateToFragment
        /// hides it, and activity results are routed to it.
        /// </summary>
        public Fragment ActiveFragment;
        /// <summary>
        /// Tags of the tab root fragments; they must match the tags used in
        /// AddBottomNavigationFragments, because OnBackPressed offers to exit when the visible
        /// fragment's tag is in this list.
        /// </summary>
        public List<String> MenuFragmentTagLst;
        private BottomNavigationView _BottomNavigationView;
        /// <summary>
        /// One instance per tab, kept for the activity's lifetime; MenuNotificationFragment stays
        /// null in Starter mode.
        /// </summary>
        private Fragment MenuHomeFragment;
        private Fragment MenuSearchFragment;
        private Fragment MenuNotificationFragment;
        private Fragment MenuCategoryFragment;
        private Fragment MenuProfileFragment;

        /// <summary>
        /// Starts at 0, which matches no menu id, so the first selection always switches fragments
        /// rather than scrolling.
        /// </summary>
        private int _PreviousSelectedItem;
        #endregion

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The language check runs before the layout is set and before any tab fragment is
            // built.
            CheckApplicationLanguageWithThread();

            SetContentView(Resource.Layout.activity_main);
            BottomNavigationManage();
        }

        protected override void OnStart()
        {
            base.OnStart();
        }

        #region NAVIGATION AREA
        public void BottomNavigationManage()
        {
            // The view is looked up first because InitBottomNavigationFragments removes a menu
            // item from it in Starter mode.
            _BottomNavigationView = FindViewById<BottomNavigationView>(Resource.Id.navigation);
            // The notifications tag is appended only when that tab exists, so the list matches the
            // fragments actually added.
            MenuFragmentTagLst = new List<string>() { "SearchFragment", "GeneralMenuFragment", "ProfileFragment", "HomePageFragment" };
            if (!Settings.IsStarter)
            {
                MenuFragmentTagLst.Add("NotificationsFragment");
            }

            InitBottomNavigationFragments();
            AddBottomNavigationFragments();

            // The listener is attached only after every fragment exists and is added, and before
            // SelectedItemId is set, so the initial home selection below runs through
            // OnNavigationItemSelected.
            _BottomNavigationView.SetOnNavigationItemSelectedListener(this);

            _BottomNavigationView.SelectedItemId = Resource.Id.menu_home;

            SetThirdItemInMenu();
        }

        public void InitBottomNavigationFragments()
        {
            MenuHomeFragment = new HomePageFragment(this);
            MenuSearchFragment = new SearchFragment(this);

            if (!Settings.IsStarter)
            {
                MenuNotificationFragment = new NotificationsFragment(this);
            }
            else
            {
                // Removing the item means menu_notification can never be selected, so the null
                // MenuNotificationFragment is never shown.
                _BottomNavigationView.Menu.RemoveItem(Resource.Id.menu_notification);
            }

            MenuProfileFragment = new ProfileFragment(this);
            MenuCategoryFragment = new GeneralMenuFragment(this);

            // A placeholder instance that is never added to the manager. The first selection of
            // home replaces it through CheckActiveFragment.
            ActiveFragment = new HomePageFragment(this);
        }

        public void AddBottomNavigationFragments()
        {
            // Each tab goes into its own transaction with its tag. All but home are hidden; home
            // is added last and left visible, so it is what shows at start.
            SupportFragmentManager.BeginTransaction().Add(Resource.Id.container, MenuSearchFragment, "SearchFragment").Hide(MenuSearchFragment).Commit();
            SupportFragmentManager.BeginTransaction().Add(Resource.Id.container, MenuCategoryFragment, "GeneralMenuFragment").Hide(MenuCategoryFragment).Commit();

            if (!Settings.IsStarter)
            {
                SupportFragmentManager.BeginTransaction().Add(Resource.Id.container, MenuNotificationFragment, "NotificationsFragment").Hide(MenuNotificationFragment).Commit();
            }

            SupportFragmentManager.BeginTransaction().Add(Resource.Id.container, MenuProfileFragment, "ProfileFragment").Hide(MenuProfileFragment).Commit();
            SupportFragmentManager.BeginTransaction().Add(Resource.Id.container, MenuHomeFragment, "HomePageFragment").Commit();
        }

        public bool OnNavigationItemSelected(IMenuItem item)
        {
            // Resyncs ActiveFragment with what is really visible, so the Hide calls below hide the
            // right fragment, for example after back presses.
            CheckActiveFragment();

            // DEFAULT SELECTION
            bool isItemSelected = true;
            // An unknown item id leaves this fresh, unattached instance in place. It can never
            // equal ActiveFragment, so the default case below returns false.
            var targetFragment = new Fragment();

            switch (item.ItemId)
            {
                case Resource.Id.menu_home:
                    targetFragment = MenuHomeFragment;
                    break;
                case Resource.Id.menu_search:
                    targetFragment = MenuSearchFragment;
                    break;
                case Resource.Id.menu_notification:
                    targetFragment = MenuNotificationFragment;
                    break;
                case Resource.Id.menu_more_settings:
                    targetFragment = MenuCategoryFragment;
                    break;
                case Resource.Id.menu_profile:
                    targetFragment = MenuProfileFragment;
                    break;
            }

            // A repeat tap on the tab already shown scrolls it to the top instead of switching.
            // Search has no case here, so re-tapping it does nothing. Tapping home while a pushed
            // screen sits over it takes the other branch, because ActiveFragment is then the
            // pushed screen; that screen is hidden, not popped.
            if (_PreviousSelectedItem == item.ItemId && targetFragment == ActiveFragment)
            {
                // ON THE SAME MENU SELECTED, SCROLL TO TOP
                switch (item.ItemId)
                {
                    case Resource.Id.menu_home:
                        var homeFragment = (HomePageFragment)ActiveFragment;
                        homeFragment.ScrollToTop();
                        break;
                    case Resource.Id.menu_profile:
                        var profileFragment = (ProfileFragment)ActiveFragment;
                        profileFragment.ScrollToTop();
                        break;
                    case Resource.Id.menu_notification:
                        var notificationFragment = (NotificationsFragment)ActiveFragment;
                        notificationFragment.ScrollToTop();
                        // A repeat tap on notifications also marks them read again.
                        ResetNotificationCount();
                        break;
                    case Resource.Id.menu_more_settings:
                        var generalMenuFragment = (GeneralMenuFragment)ActiveFragment;
                        generalMenuFragment.ScrollToTop();
                        break;
                }
            }
            else
            {
                switch (item.ItemId)
                {
                    case Resource.Id.menu_home:
                        SupportFragmentManager.BeginTransaction().Hide(ActiveFragment).Show(MenuHomeFragment).Commit();
                        ActiveFragment = MenuHomeFragment;
                        break;
                    case Resource.Id.menu_search:
                        SupportFragmentManager.BeginTransaction().Hide(ActiveFragment).Show(MenuSearchFragment).Commit();
                        ActiveFragment = MenuSearchFragment;
                        break;
                    case Resource.Id.menu_notification:
                        SupportFragmentManager.BeginTransaction().Hide(ActiveFragment).Show(MenuNotificationFragment).Commit();
                        ActiveFragment = MenuNotificationFragment;
                        // Opening the notifications tab marks every notification read and clears
                        // the badge.
                        ResetNotificationCount();
                        break;
                    case Resource.Id.menu_more_settings:
                        SupportFragmentManager.BeginTransaction().Hide(ActiveFragment).Show(MenuCategoryFragment).Commit();
                        ActiveFragment = MenuCategoryFragment;
                        break;
                    case Resource.Id.menu_profile:
                        SupportFragmentManager.BeginTransaction().Hide(ActiveFragment).Show(MenuProfileFragment).Commit();
                        ActiveFragment = MenuProfileFragment;
                        break;
                    default:
                        isItemSelected = false;
                        break;
                }
            }

            _PreviousSelectedItem = item.ItemId;
            // Returning true lets the BottomNavigationView show the item as selected; false leaves
            // the selection unchanged.
            return isItemSelected;
        }

        /// <summary>
        /// Index 2 is the categories item; it comes before the notifications item that Starter
        /// removes.
        /// </summary>
        public void SetThirdItemInMenu()
        {
            BottomNavigationView view = FindViewById<BottomNavigationView>(Resource.Id.navigation);

            if (view != null)
            {
                // The item is found by position, not by id, and only its icon changes, chosen by
                // Settings.IsMenuIconBars.
                IMenuItem mnThirdItem = view.Menu.GetItem((int)eMenuId.Menu);

                if (Settings.IsMenuIconBars)
                {
                    mnThirdItem.SetIcon(GetDrawable(Resource.Drawable.icon_more));
                }
                else
                {
                    mnThirdItem.SetIcon(GetDrawable(Resource.Drawable.icon_category_fristmenu));
                }
            }
        }
        #endregion

        #region HEADER IMAGE AREA

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Only successful results are dispatched; a cancelled pick or capture is ignored.
            if (resultCode == Result.Ok)
            {
                if (requestCode == REQUEST_CAMERA_HEADER_IMAGE)
                {
                    // The camera paths pass no intent, so the fragment is called without result
                    // data.
                    SetImageFromCamera_HeaderImage();
                }
                else if (requestCode == SELECT_FILE_HEADER_IMAGE)
                {
                    GetImageFromLibrary_HeaderImage(data);
                }
                else if (requestCode == REQUEST_DOCUMENTS_ATTACHMENT)
                {
                    GetDocuments_Attachment(data);
                }
                else if (requestCode == REQUEST_CAMERA_IMAGE_ATTACHMENT)
                {
                    GetImageFromCamera_Attachment();
                }
                else if (requestCode == REQUEST_CAMERA_VIDEO_ATTACHMENT)
                {
                    GetVideoFromCamera_Attachment();
                }
                else if (requestCode == REQUEST_GALLERY_IMAGE_ATTACHMENT)
                {
                    GetImageFromPhoneLibrary_Attachment(data);
                }
            }
        }

        public void SetImageFromCamera_HeaderImage()
        {
            try
            {
                // The type test is exact, so a subclass of NewPostFragment would not receive the
                // result. Any exception, including one from the fragment, is logged and swallowed
                // here.
                if (ActiveFragment.GetType() == typeof(NewPostFragment))
                {
                    ((NewPostFragment)ActiveFragment).SetImageFromCamera();
                }
            }
            catch (Exception ex)
            {
                AppCenterHelper.TrackError("MainActivity", "SetImageFromCamera_HeaderImage", ex);
            }
        }

        public void GetImageFromLibrary_HeaderImage(Intent data)
        {
            try
            {
                if (ActiveFragment.GetType() == typeof(NewPostFragment))
                {
                    ((NewPostFragment)ActiveFragment).GetImageForHeader(data.Data);
                }
            }
            catch (Exception ex)
            {
                AppCenterHelper.TrackError("MainActivity", "GetImageFromLibrary_HeaderImage", ex);
            }
        }

        public void GetDocuments_Attachment(Intent data)
        {
            try
            {
                if (ActiveFragment.GetType() == typeof(NewPostFragment))
                {
                    // The intent is turned into an attachment list here, and the fragment receives
                    // only that list.
                    List<PostSuggestAttachment> postAttachmentLst = Utility.GetPostSuggestAttachmentFromIntent(data, this);
                    ((NewPostFragment)ActiveFragment).GetDocuments_Attachment(postAttachmentLst);
                }
            }
            catch (Exception ex)
            {
                AppCenterHelper.TrackError("MainActivity", "GetDocuments_Attachment", ex);
            }
        }

        public void GetImageFromCamera_Attachment()
        {
            try
            {
                if (ActiveFragment.GetType() == typeof(NewPostFragment))
                {
                    ((NewPostFragment)ActiveFragment).SetImageFromCamera_Attachment();
                }
            }
            catch (Exception ex)
            {
                AppCenterHelper.TrackError("MainActivity", "GetImageFromCamera_Attachment", ex);
            }
        }

        public void GetVideoFromCamera_Attachment()
        {
            try
            {
                if (ActiveFragment.GetType() == typeof(NewPostFragment))
                {
                    ((NewPostFragment)ActiveFragment).SetVideoFromCamera_Attachment();
                }
            }
            catch (Exception ex)
            {
                AppCenterHelper.TrackError("MainActivity", "GetVideoFromCamera_Attachment", ex);
            }
        }

        public void GetImageFromPhoneLibrary_Attachment(Intent data)
        {
            try
            {
                if (ActiveFragment.GetType() == typeof(NewPostFragment))
                {
                    // Gallery picks use the same intent-to-attachment conversion as documents,
                    // then a different fragment method.
                    List<PostSuggestAttachment> postAttachmentLst = Utility.GetPostSuggestAttachmentFromIntent(data, this);
                    ((NewPostFragment)ActiveFragment).GetImagesFromLibrary_Attachment(postAttachmentLst);
                }
            }
            catch (Exception ex)
            {
                AppCenterHelper.TrackError("MainActivity", "GetImageFromPhoneLibrary_Attachment", ex);
            }
        }
        #endregion

        #region FRAGMENT AREA
        public override void OnBackPressed()
        {
            try
            {
                // When nothing is visible, GetVisibleFragment returns a bare Fragment whose Tag is
                // null, which the list never contains.
                string CurrentVisbileFragmentName = GetVisibleFragment().Tag;

                // For example, on the Profile tab with nothing pushed, the back stack is empty and
                // the tag is in the list, so the exit dialog appears instead of a pop.
                if (SupportFragmentManager.BackStackEntryCount == 0 || MenuFragmentTagLst.Contains(CurrentVisbileFragmentName))
                {
                    AlertDialog.Builder builder = new AlertDialog.Builder(this);
                    builder.SetTitle(Texts.Exit);
                    builder.SetMessage(Texts.ExitMessage);
                    builder.SetPositiveButton(Texts.Yes, (senderAlert, args) =>
                    {
                        // FinishAffinity closes this activity and the activities below it in the
                        // same task.
                        FinishAffinity();
                    });

                    builder.SetNegativeButton(Texts.No, (senderAlert, args) =>
                    {

                    });

                    Dialog dialog = builder.Create();
                    dialog.Show();
                }
                else
                {
                    // The pop runs at once, so that ActiveFragment is the fragment it shows again,
                    // however many levels have been popped.
                    SupportFragmentManager.PopBackStackImmediate();
                    CheckActiveFragment();
                }
            }
            catch (Exception ex)
            {
                AppCenterHelper.TrackError("MainActivity", "OnBackPressed", ex);
            }
        }

        public void NavigateToFragment(Fragment fragment, string fragmentTag)
        {
            // Adding to the back stack means a later pop reverses the whole transaction: it
            // removes the pushed fragment and shows the hidden one again. ActiveFragment is set at
            // once, although Commit only schedules the transaction.
            SupportFragmentManager.BeginTransaction()
                    .Add(Resource.Id.container, fragment, fragmentTag)
                    .AddToBackStack(fragmentTag)
                    .Hide(ActiveFragment).Commit();

            ActiveFragment = fragment;
        }
        #endregion

        public void CheckApplicationLanguageWithThread()
        {
            // The culture name is lowercased before the comparison. For example, "fr-FR" becomes
            // "fr-fr", so a stored code of "fr" counts as different and triggers the reset.
            var currentLanguage = System.Threading.Thread.CurrentThread.CurrentCulture.Name.ToLower();

            if (currentLanguage != Settings.LanguageCode)
            {
                Utility.SetAppSettingsLanguage();
            }
        }

        /// <summary>
        /// Both calls are awaited on the UI thread, which stays free meanwhile. Nothing happens
        /// while offline, and a failure is only reported if the connection is still up.
        /// </summary>
        public async void ResetNotificationCount()
        {
            try
            {
                // The server is told first; if that call throws, the badge and menu data are left
                // as they were.
                if (ConnectivityTest.CheckConnection())
                {
                    // SET ALL NOTIFICATIN AS READ
                    await Api.GetClient<ApiClientNotification>().SetAllNotificationsAsRead(Settings.UserId.Value, Settings.GlobalTopicId);

                    // REMOVE ALL BADGE NOTIFICATION
                    RemoveNotificationBadge();

                    // UPDATE MAIN MENU DATAS
                    await UpdateMainMenuDatas();
                }
            }
            catch (Exception ex)
            {
                if (ConnectivityTest.CheckConnection())
                {
                    AppCenterHelper.TrackError("MainActivity", "ResetNotificationCount", ex);
                }
            }
        }

        private void CheckActiveFragment()
        {
            Fragment fragment = GetVisibleFragment();
            if (fragment != ActiveFragment)
            {
                // The result may be an unattached Fragment when none is visible, so ActiveFragment
                // is never null afterwards.
                ActiveFragment = fragment;
            }
        }

        public Fragment GetVisibleFragment()
        {
            var fragments = new List<Fragment>(SupportFragmentManager.Fragments);
            // The copy is reversed so that the most recently added visible fragment is found
            // first; the manager's own list is not changed.
            fragments.Reverse();
            var fragmentDefault = new Fragment();

            foreach (Fragment fragment in fragments)
            {
                if (fragment.IsVisible)
                {
                    return fragment;
                }
            }
            // Returns a fresh Fragment rather than null, so callers can read Tag and compare
            // without a null check.
            return fragmentDefault;
        }


    }
}
