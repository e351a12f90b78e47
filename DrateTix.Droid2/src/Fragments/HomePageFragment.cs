/*
 * Shows the home feed: a slider of on-top posts above a paged main post list, both held in one
 * shared HomePageRecyclerObject that the adapter reads from. OnActivityCreated loads page 1, which
 * also fetches the thematics and the on-top posts. It then builds the adapter and wires two paths:
 * the adapter's NeedMorePosts event loads further pages, and a swipe refresh clears the list and
 * restarts from page 1. The _IsRefreshing flag keeps main-list loads from overlapping: an adapter
 * request that arrives during a load is dropped, and a refresh waits for the load to end. After
 * the first load the fragment acts on any pending app state by navigating elsewhere, may open a
 * tutorial, and asks for the notification permission. When shown again after being hidden, it
 * reloads if the text-only setting, a reload flag or the set of thematics has changed.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using Google.Android.Material.BottomNavigation;
using DrateTix.Core.Helpers;
using DrateTix.Core.Translations;
using DrateTix.Core.Utils;
using DrateTix.Core.ViewModels;
using DrateTix.DataAccess;
using DrateTix.Droid2.Components;
using DrateTix.Droid2.Utils;
using KBSuite.ApiMobileDTO;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;


namespace DrateTix.Droid2.Fragments
{
    public class HomePageFragment : BaseFragment
    {
        /// <summary>
        /// Root view inflated in OnCreateView; later view lookups and the dialogs' context come
        /// from it.
        /// </summary>
        private View _HomePageFragment;
        RecyclerView _HomePageMainRecyclerView;
        SwipeRefreshLayout _SwipeRefreshLayout;
        /// <summary>
        /// True while a main-list page request runs; only LoadNextPostsAsync sets and clears it,
        /// and SwipeRefreshLayoutAsync polls it.
        /// </summary>
        bool _IsRefreshing;


        PostList _MainHomePostListResult;
        /// <summary>
        /// Shared state: the adapter is built with this object and reads lists, labels, LastPage,
        /// NoResult and EmptyStateType from it, so the fragment changes it in place and then
        /// notifies the adapter.
        /// </summary>
        HomePageRecyclerObject _HomePageRecyclerObj;
        HomPageMainRecyclerAdapter _HomePageMainRecyclerAdapter;
        /// <summary>
        /// Next main-list page to request. Each load that is not dropped increments it, and a swipe
        /// refresh resets it to 1; page 1 also reloads thematics and on-top posts.
        /// </summary>
        int _CurrentPage = 1;
        /// <summary>
        /// Value of Settings.HomePageTextOnly when last applied; HomeFragmentNeedToReload compares
        /// it with the current setting to detect a change.
        /// </summary>
        bool _HomeViewStyleTextOnly;
        /// <summary>
        /// Thematics last fetched; their count is given to the adapter as ThemeCount and compared
        /// by Id when the fragment is shown again.
        /// </summary>
        List<HomeThematic> _Thematics;
        public HomePageFragment(MainActivity mainActivity)
        {
            // Kept for navigation, toasts, dialogs and view lookups throughout the class.
            _MainActivity = mainActivity;
            _HomePageRecyclerObj = new HomePageRecyclerObject();
            _HomeViewStyleTextOnly = Settings.HomePageTextOnly;
            _Thematics = new List<HomeThematic>();

        }
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            AppCenterHelper.TrackEvent("Home page view", "HomePageFragment", "OnCreateView");

            _HomePageFragment = inflater.Inflate(Resource.Layout.fragment_homePage, container, false);
            SetViewParent(_HomePageFragment, _MainActivity);

            return _HomePageFragment;
        }

        public override async void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            //First we load all the posts on top and all the other posts after.
            await this.PopulateMainRecyclerView();

            // The app state is applied only after the first page is in place, so any fragment it
            // navigates to opens on top of a built home page.
            await ApplyAppState();
            LoadTutorialIfNecessairy();
            RequestNotificationPersmission();

        }
        /// <summary>
        /// Runs when a fragment transaction shows or hides this fragment; only the shown case
        /// checks whether a reload is needed.
        /// </summary>
        public async override void OnHiddenChanged(bool hidden)
        {
            base.OnHiddenChanged(hidden);

            if (!hidden)
            {
                try
                {
                    // Besides answering, this call replaces _Thematics with a fresh list when
                    // online.
                    var hasNewData = await HomeFragmentNeedToReload();
                    if (hasNewData)
                    {
                        // The cached home posts are cleared before the reload, so page 1 is
                        // fetched again.
                        await Api.GetClient<ApiClientPost>().ClearHomePagePostsFromCache();
                        // The snapshot is updated so that the same setting change does not trigger
                        // another reload next time.
                        _HomeViewStyleTextOnly = Settings.HomePageTextOnly;
                        // Reuses the swipe handler, which ignores its sender and args; it is async
                        // void, so it is not awaited and handles its own errors.
                        SwipeRefreshLayoutAsync(null, null);
                    }

                }
                catch (Exception ex)
                {
                    AppCenterHelper.TrackError("HomePageFragment", "OnHiddenChanged", ex);
                }
            }
        }

        /// <summary>
        /// The first page loads before the adapter exists, so LoadNextPostsAsync skips its adapter
        /// updates through null checks, and the adapter starts from the already filled state
        /// object.
        /// </summary>
        public async Task PopulateMainRecyclerView()
        {
            try
            {
                //We load all posts
                await this.LoadNextPostsAsync();

                //Then we set the adapter to be used inthe recyclerView between the RecyclerViewObject and the FragmentView
                _HomePageMainRecyclerView = _HomePageFragment.FindViewById<RecyclerView>(Resource.Id.home_fragment_main_recyclerview);
                _HomePageMainRecyclerAdapter = new HomPageMainRecyclerAdapter(_HomePageRecyclerObj, _MainActivity, _HomePageFragment)
                {
                    ThemeCount = _Thematics == null ? 0 : _Thematics.Count
                };
                // Scrolling toward the end of the list raises NeedMorePosts, which loads the next
                // page.
                _HomePageMainRecyclerAdapter.NeedMorePosts += PostListAdapter_NeedMorePosts;
                _HomePageMainRecyclerView.SetAdapter(_HomePageMainRecyclerAdapter);
                _HomePageMainRecyclerView.SetLayoutManager(new LinearLayoutManager(Activity));

                // The refresh handler is attached only if everything above succeeded; after an
                // exception the list has no swipe refresh and the error empty state is shown.
                _SwipeRefreshLayout = _HomePageFragment.FindViewById<SwipeRefreshLayout>(Resource.Id.list_container);
                _SwipeRefreshLayout.Refresh += SwipeRefreshLayoutAsync;
            }
            catch (Exception ex)
            {
                ShowEmptyState(eTypeEmptyState.Error);

                AppCenterHelper.TrackError("HomePageFragment", "PopulateMainRecyclerView", ex);
            }
        }

        /// <summary>
        /// Returns false only when an exception is caught; a request dropped by the guard below
        /// still returns true.
        /// </summary>
        async Task<bool> LoadNextPostsAsync()
        {
            bool isLoading = false;
            try
            {
                // Page 1 loads thematics first, so that the adapter's ThemeCount is updated before
                // the list is redrawn.
                if (_CurrentPage == 1)
                {
                    await LoadThematics();
                    if (_HomePageMainRecyclerAdapter != null)
                    {
                        _HomePageMainRecyclerAdapter.ThemeCount = _Thematics == null ? 0 : _Thematics.Count;
                    }

                    ShowFragmentOverlay();

                    await LoadOnTopPostListAsync();
                }
                HideEmptyState();

                // This guard drops a request that arrives while a page is still loading, such as
                // the adapter asking for more posts during a refresh. The page counter does not
                // move in that case, and the guard stays with the load in progress.
                if (!_IsRefreshing)
                {
                    _IsRefreshing = isLoading = true;
                    var newAddedDataCount = 0;

                    // The page number and the current connectivity are passed to the view model;
                    // the HomeMain filter selects the main list.
                    _MainHomePostListResult = await PostListViewModel.GetPostList(null, ePostListFilter.HomeMain, new SearchCriterium(), _CurrentPage, ConnectivityTest.CheckConnection(), true);

                    //Main posts
                    if (_MainHomePostListResult != null)
                    {
                        _HomePageRecyclerObj.NoResult = false;
                        _HomePageRecyclerObj.MainPostListLabel = string.IsNullOrEmpty(_MainHomePostListResult.Label) ? Texts.AllNews : _MainHomePostListResult.Label;

                        // Posts whose Id is already in the list are skipped, and only newly added
                        // posts are counted.
                        foreach (PostListItem item in _MainHomePostListResult.Items)
                        {
                            // Each incoming item is checked against the whole list, so n new items
                            // against m stored ones cost about n·m comparisons.
                            var post = _HomePageRecyclerObj.MainPostList.Where(p => p.Id == item.Id).ToList().FirstOrDefault();
                            if (post == null)
                            {
                                _HomePageRecyclerObj.MainPostList.Add(item);
                                newAddedDataCount++;

                            }
                        }
                    }
                    // The empty state is decided on page 1 only; an empty later page just ends
                    // paging.
                    if (_CurrentPage == 1)
                    {
                        if (_MainHomePostListResult == null || _MainHomePostListResult.Items.Count == 0)
                        {
                            _HomePageRecyclerObj.NoResult = true;
                            if (!ConnectivityTest.CheckConnection())
                            {
                                //No internet connection
                                _HomePageRecyclerObj.EmptyStateType = eTypeEmptyState.NoInternetConnection;
                            }
                            else
                            {
                                //No data error
                                _HomePageRecyclerObj.EmptyStateType = eTypeEmptyState.NoPostListFound;
                            }
                        }
                    }

                    bool wasLastPage = _HomePageRecyclerObj.LastPage;
                    // Fewer than 10 new posts ends paging. For example, a page of 10 items with 3
                    // already listed adds 7 and sets LastPage, while 10 new posts keep it open. An
                    // empty first page leaves the list at 0, so this check does not set LastPage.
                    if (newAddedDataCount < 10 && _HomePageRecyclerObj.MainPostList.Count != 0)
                    {
                        _HomePageRecyclerObj.LastPage = true;
                    }

                    // Offline, paging stops whatever the page returned.
                    if (!ConnectivityTest.CheckConnection())
                    {
                        _HomePageRecyclerObj.LastPage = true;
                    }
                    // Redrawn when this page ends the paging too, so that the loading row goes.
                    if ((newAddedDataCount > 0 || _HomePageRecyclerObj.LastPage != wasLastPage) && _HomePageMainRecyclerAdapter != null)
                    {
                        _HomePageMainRecyclerAdapter.NotifyDataSetChanged();
                    }

                    // The counter advances even when the page was null or empty, so the next
                    // request asks for the following page.
                    _CurrentPage++;
                }
                return true;
            }
            catch (Exception ex)
            {
                // On an exception the counter is not advanced, and the state object shows the
                // error empty state.
                _HomePageRecyclerObj.NoResult = true;
                _HomePageRecyclerObj.EmptyStateType = eTypeEmptyState.Error;

                AppCenterHelper.TrackError("HomePageFragment", "LoadNextPostsAsync", ex);

                return false;

            }
            finally
            {
                // The load that set the flag always resets it here, including after an exception,
                // so the next load is never blocked; a dropped request leaves it alone.
                if (isLoading)
                {
                    _IsRefreshing = false;
                    HideFragmentOverlay();
                }
            }
        }

        /// <summary>
        /// Handles the swipe gesture and is also called directly from OnHiddenChanged with null
        /// arguments.
        /// </summary>
        async void SwipeRefreshLayoutAsync(object sender, EventArgs e)
        {
            try
            {
                //This method is reloading the list by swiping down, starting again from the first page

                _SwipeRefreshLayout.Refreshing = true;

                // A page still loading ends first, so that it is not added to the cleared list.
                while (_IsRefreshing)
                    await Task.Delay(100);

                // Back to page 1, so the next load also refetches thematics and on-top posts and
                // shows the overlay.
                _CurrentPage = 1;

                _HomePageRecyclerObj?.MainPostList?.Clear();
                // Reopens paging, so the adapter can request more pages after the reload.
                _HomePageRecyclerObj.LastPage = false;
                // The cleared list is shown at once, not only after the reload.
                _HomePageMainRecyclerAdapter.NotifyDataSetChanged();

                await LoadNextPostsAsync();
                // This notify is needed even when the load adds nothing, so that its outcome, such
                // as the empty state, shows up on screen.
                _HomePageMainRecyclerAdapter.NotifyDataSetChanged();
                _SwipeRefreshLayout.Refreshing = false;
            }
            catch (Exception ex)
            {
                //Method that changed the state of the empty state view
                _HomePageRecyclerObj.NoResult = true;
                _HomePageRecyclerObj.EmptyStateType = eTypeEmptyState.Error;

                AppCenterHelper.TrackError("HomePageFragment", "SwipeRefreshLayoutAsync", ex);
            }
        }

        /// <summary>
        /// Always requests page 1 of the HomeSlider filter; the slider is not paged.
        /// </summary>
        public async Task LoadOnTopPostListAsync()
        {
            try
            {
                PostList onTopPostList = await PostListViewModel.GetPostList(null, ePostListFilter.HomeSlider, new SearchCriterium(), 1, ConnectivityTest.CheckConnection(), true);

                if (onTopPostList != null)
                {
                    // The label is taken whenever a result comes back, even one with no items, and
                    // the translated default is used when the label is empty.
                    _HomePageRecyclerObj.SliderPostListLabel = string.IsNullOrEmpty(onTopPostList.Label) ? Texts.OnTop : onTopPostList.Label;
                }
                // A non-empty result replaces the slider list, and an empty one leaves it as a
                // fresh empty list.
                if (onTopPostList != null && onTopPostList.Items?.Count != 0)
                {
                    _HomePageRecyclerObj.SliderPostList = onTopPostList.Items;
                }
                else
                {
                    _HomePageRecyclerObj.SliderPostList = new List<PostListItem>();
                }

                // On the first load the adapter does not exist yet and reads SliderPostList when
                // built; on later loads the nested on-top adapter gets the new list here.
                if (_HomePageMainRecyclerAdapter?._OnTopAdapter != null)
                {
                    _HomePageMainRecyclerAdapter._OnTopAdapter.UpdateOnTopPostListAdapterData(_HomePageRecyclerObj.SliderPostList);
                }
            }
            catch (Exception ex)
            {
                // Failures are logged only when online; offline, the slider keeps whatever list it
                // had before.
                if (ConnectivityTest.CheckConnection())
                {
                    AppCenterHelper.TrackError("HomePageFragment", "LoadOnTopPostListAsync", ex);
                }
            }
        }

        /// <summary>
        /// Raised by the adapter; while another load runs, this request is dropped by the guard in
        /// LoadNextPostsAsync.
        /// </summary>
        private async void PostListAdapter_NeedMorePosts(object sender, EventArgs e)
        {
            await LoadNextPostsAsync();
        }

        public void ScrollToTop()
        {
            // Does nothing until PopulateMainRecyclerView has found the list view.
            if (_HomePageMainRecyclerView != null) {
                _HomePageMainRecyclerView.SmoothScrollToPosition(0);
            }
        }

        /// <summary>
        /// mustResetAppState starts true, so the state is cleared after Subscription, GarbIt,
        /// ShareFile, other states and exceptions. Only the notification and universal link
        /// handlers can keep it, by returning false when they show the change-platform dialog.
        /// </summary>
        public async Task ApplyAppState()
        {
            bool mustResetAppState = true;

            try
            {
                switch (AppState.eAppState)
                {
                    case eApplicationState.Notification:
                        mustResetAppState = SetNotificationAppState();
                        break;

                    case eApplicationState.UniversalLink:
                        mustResetAppState = SetUniversalLinkAppSate();
                        break;

                    case eApplicationState.GarbIt:
                        await NavigateToGarbItView();

                        break;
                    case eApplicationState.ShareFile:
                        await NavigateToNewPostView();
                        break;
                    case eApplicationState.Subscription:
                        SetSubscriptionAppState();

                        break;
                }
            }
            catch (Exception ex)
            {
                AppCenterHelper.TrackError("HomePageFragment", "ApplyAppState", ex);
            }
            finally
            {
                if (mustResetAppState)
                {
                    AppState.ResetAppState();
                }
            }


        }

        #region AppState
        /// <summary>
        /// With a platform change pending, shows the dialog and returns false so the state is kept.
        /// Otherwise it opens the post when an Id is given, or selects the notifications tab, and
        /// returns true.
        /// </summary>
        private bool SetNotificationAppState()
        {
            if (AppState.MustChangePlatform())
            {
                // Notifications are always passed to the dialog as posts, unlike universal links,
                // which work it out from the link type.
                var alert = Utility.GetChangePlatformDialog(AppState.UrlDatas.GlobalTopics, AppState.UrlDatas.Label, true, _MainActivity, _HomePageFragment.Context);

                alert.Show();

                return false;
            }
            else
            {
                if (AppState.UrlDatas.Id != null)
                {
                    PostFragment _PostFragment = new PostFragment(_MainActivity, AppState.UrlDatas.Id.Value, postNotificationId: AppState.UrlDatas.PostNotificationId);
                    _MainActivity.NavigateToFragment(_PostFragment, "PostFragment");
                }
                else
                {
                    BottomNavigationView bottomNavigationView = _MainActivity.FindViewById<BottomNavigationView>(Resource.Id.navigation);
                    // Setting SelectedItemId on the bottom navigation selects that tab as if it
                    // were tapped.
                    bottomNavigationView.SelectedItemId = Resource.Id.menu_notification;
                }

                return true;
            }

        }

        /// <summary>
        /// With an Id, opens the notifications fragment for that subscription; with no Id, or no
        /// UrlDatas at all, it selects the notifications tab.
        /// </summary>
        private void SetSubscriptionAppState()
        {
            if (AppState.UrlDatas != null)
            {
                if (AppState.UrlDatas.Id != null)
                {
                    //MySubscription fragment
                    NotificationsFragment _NotificationsFragment = new NotificationsFragment(_MainActivity, AppState.UrlDatas.Id);
                    _MainActivity.NavigateToFragment(_NotificationsFragment, "NotificationsFragment_ForASubscription");
                }
                else
                {
                    BottomNavigationView bottomNavigationView = _MainActivity.FindViewById<BottomNavigationView>(Resource.Id.navigation);
                    bottomNavigationView.SelectedItemId = Resource.Id.menu_notification;
                }
            }
            else
            {
                BottomNavigationView bottomNavigationView = _MainActivity.FindViewById<BottomNavigationView>(Resource.Id.navigation);
                bottomNavigationView.SelectedItemId = Resource.Id.menu_notification;
            }
        }

        public bool SetUniversalLinkAppSate()
        {
            if (AppState.MustChangePlatform())
            {
                // Posts, newsletters and subscribed notifications count as posts for the
                // change-platform dialog.
                var isPost = AppState.UrlDatas.Type == eUrlType.Post || AppState.UrlDatas.Type == eUrlType.Newsletter || AppState.UrlDatas.Type == eUrlType.SubscribedNotification;
                var alert = Utility.GetChangePlatformDialog(AppState.UrlDatas.GlobalTopics, AppState.UrlDatas.Label, isPost, _MainActivity, _HomePageFragment.Context);

                alert.Show();

                return false;
            }
            else
            {
                // Post, Newsletter and SubscribedNotification share one branch that does nothing
                // without an Id. Menu links without an Id select the more-settings tab. Unknown
                // and unlisted types do nothing, but the method still returns true.
                switch (AppState.UrlDatas.Type)
                {
                    case eUrlType.Post:

                        case eUrlType.Newsletter:
                        case eUrlType.SubscribedNotification:

                            if (AppState.UrlDatas.Id != null) {
                            PostFragment _PostFragment = new PostFragment(_MainActivity, AppState.UrlDatas.Id.Value, newsletterSendingId: AppState.UrlDatas.NewsletterSendingId, postNotificationId: AppState.UrlDatas.PostNotificationId);
                            _MainActivity.NavigateToFragment(_PostFragment, "PostFragment");
                        }

                        break;

                    case eUrlType.MenuHome:
                    case eUrlType.MenuArchive:

                            if (AppState.UrlDatas.Id != null)
                            {
                            // MenuArchive maps to the Archive menu item type, and MenuHome maps to
                            // Home.
                            MenuItemResultFragment _MenuItemResultFragment = new MenuItemResultFragment(_MainActivity, new MenuItem() { Id = AppState.UrlDatas.Id.Value, Type = AppState.UrlDatas.Type == eUrlType.MenuArchive ? eMenuItemType.Archive : eMenuItemType.Home });
                            _MainActivity.NavigateToFragment(_MenuItemResultFragment, "MenuItemResultFragment");
                        }
                        else
                        {
                            BottomNavigationView bottomNavigationView = _MainActivity.FindViewById<BottomNavigationView>(Resource.Id.navigation);
                            bottomNavigationView.SelectedItemId = Resource.Id.menu_more_settings;

                        }

                        break;
                    case eUrlType.Search:
                        SearchResultFragment _SearchResultFragment = new SearchResultFragment(_MainActivity, AppState.UrlDatas.SearchText);
                        _MainActivity.NavigateToFragment(_SearchResultFragment, "SearchResultFragment");
                        break;
                    case eUrlType.Hashtag:
                        HashtagResultFragment _HashtagResultFragment = new HashtagResultFragment(_MainActivity, AppState.UrlDatas.Hashtag);
                        _MainActivity.NavigateToFragment(_HashtagResultFragment, "HashtagResultFragment");
                        break;
                    case eUrlType.Unknown:
                        break;
                }

                return true;
            }
        }
        /// <summary>
        /// Opens the new-post screen prefilled with the grabbed post only if the user may suggest
        /// posts; otherwise it shows a short toast.
        /// </summary>
        public async Task NavigateToGarbItView()
        {
            var userCanSuggest = await CheckIfUserCanSuggestAPost();

            if (userCanSuggest)
            {
                NewPostFragment _NewPostFragment = new NewPostFragment(_MainActivity, AppState.AppPostGrab, null);
                _MainActivity.NavigateToFragment(_NewPostFragment, "NewPostFragment");
            }
            else
            {
                Toast.MakeText(_MainActivity, Texts.NoAccessToGrabMessage, ToastLength.Short).Show();
            }
        }

        /// <summary>
        /// Same permission check as the grab flow, but it starts from an empty PostGrab carrying
        /// the shared attachments.
        /// </summary>
        public async Task NavigateToNewPostView()
        {
            var userCanSuggest = await CheckIfUserCanSuggestAPost();

            if (userCanSuggest)
            {
                NewPostFragment _NewPostFragment = new NewPostFragment(_MainActivity, new PostGrab(), AppState.PostSuggestAttachmentList);
                _MainActivity.NavigateToFragment(_NewPostFragment, "NewPostFragment");
            }
            else
            {
                Toast.MakeText(_MainActivity, Texts.NoAccessToGrabMessage, ToastLength.Short).Show();
            }
        }
        #endregion

        /// <summary>
        /// Fetches the user profile on every call. Any failure, including a missing
        /// Settings.UserId, yields false with a toast: a general error when online, a no-internet
        /// message when offline.
        /// </summary>
        public async Task<bool> CheckIfUserCanSuggestAPost()
        {
            var userCanSuggest = false;
            try
            {
                var userProfil = await Api.GetClient<ApiClientUser>().GetUser(Settings.UserId.Value);
                userCanSuggest = userProfil.CanSuggestPost;


            }
            catch (Exception ex)
            {
                if (ConnectivityTest.CheckConnection())
                {
                    AppCenterHelper.TrackError("HomePageFragment", "CheckIfUserCanSuggestAPost", ex);
                    Toast.MakeText(_MainActivity, Texts.GeneralError, ToastLength.Long).Show();
                }
                else
                {
                    Toast.MakeText(_MainActivity, Texts.NoInternet, ToastLength.Long).Show();
                }
                userCanSuggest = false;
            }

            return userCanSuggest;
        }

        public void RequestNotificationPersmission()
        {
            var permissions = new string[] { Android.Manifest.Permission.PostNotifications };

            // The post-notifications runtime permission exists only from Android 13 (Tiramisu), so
            // older versions skip the request.
            if (Build.VERSION.SdkInt < BuildVersionCodes.Tiramisu)
                return;

            if (_MainActivity.CheckSelfPermission(Android.Manifest.Permission.PostNotifications) != Android.Content.PM.Permission.Granted)
            {
                // Uses request code 0; no permission result is handled in this class.
                RequestPermissions(permissions, 0);
            }
        }

        /// <summary>
        /// Offline or on an error, _Thematics keeps its previous list.
        /// </summary>
        public async Task LoadThematics()
        {
            try
            {
                if (ConnectivityTest.CheckConnection())
                {
                    _Thematics = await Api.GetClient<ApiClientHomeThematic>().GetHomeThematics(Settings.UserId.Value, Settings.LanguageId, Settings.GlobalTopicId);
                }
            }
            catch (Exception ex)
            {
                AppCenterHelper.TrackError("HomePageFragment", "LoadThematics", ex);
            }
        }

        /// <summary>
        /// Three triggers: a changed text-only setting, the one-shot AppState flag (cleared here
        /// once read), or a thematics set that differs by Id. A result already set by the first two
        /// survives a failed fetch.
        /// </summary>
        public async Task<bool> HomeFragmentNeedToReload()
        {
            bool result = false;
            try
            {
                if (Settings.HomePageTextOnly != _HomeViewStyleTextOnly)
                {
                    result = true;
                }

                if (AppState.HomePageNeedToReload)
                {
                    result = true;
                    AppState.HomePageNeedToReload = false;
                }

                if (ConnectivityTest.CheckConnection())
                {
                    List<HomeThematic> lstDif = new List<HomeThematic>();

                    var thematics = await Api.GetClient<ApiClientHomeThematic>().GetHomeThematics(Settings.UserId.Value, Settings.LanguageId, Settings.GlobalTopicId);

                    if (_Thematics != null)
                    {
                        // Symmetric difference by Id. For example, current {1,2} and fetched {2,3}
                        // give [3,1], so a reload is needed. A change of order, or of content
                        // under the same Ids, is not detected.
                        lstDif = thematics.Where(n => !_Thematics.Select(n1 => n1.Id).Contains(n.Id)).ToList();
                        lstDif.AddRange(_Thematics.Where(n => !thematics.Select(n1 => n1.Id).Contains(n.Id)).ToList());
                    }


                    if (lstDif.Count > 0)
                    {
                        result = true;
                    }

                    // The stored list is replaced even when nothing differs, and the adapter's
                    // ThemeCount is updated on the reload.
                    _Thematics = thematics;

                }
            }
            catch (Exception ex)
            {
                AppCenterHelper.TrackError("HomePageFragment", "HomeFragmentNeedToReload", ex);
            }

            return result;
        }

        public void LoadTutorialIfNecessairy()
        {
            // Starter users see no tutorial. The thematics tutorial comes first whenever its seen
            // date is missing.
            if (!Settings.HasSeenNewPostCreationTutorial || Settings.HomeThematicTutorialSeenDateTime == null)
            {
                if (!Settings.IsStarter)
                {
                    var showHomeThematicsTuto = Settings.HomeThematicTutorialSeenDateTime == null;
                    var showNewPostCreationTuto = false;

                    // The new-post tutorial needs the thematics tutorial already seen, this
                    // tutorial not yet seen, and a user allowed to suggest posts.
                    if (!showHomeThematicsTuto && !Settings.HasSeenNewPostCreationTutorial && Settings.UserCanSuggest)
                    {
                        // TotalDays is fractional, so 6.9 days is not enough; a date seen 8 days
                        // ago shows the tutorial.
                        var diff = (DateTime.Now - Settings.HomeThematicTutorialSeenDateTime.Value).TotalDays;
                        if (diff >= 7)
                        {
                            showNewPostCreationTuto = true;
                        }
                        else
                        {
                            showNewPostCreationTuto = false;
                        }
                    }

                    if (showHomeThematicsTuto)
                    {
                        TutorialFragment _TutorialFragment = new TutorialFragment(_MainActivity, eTutoType.HomeThematics);
                        _MainActivity.NavigateToFragment(_TutorialFragment, "TutorialFragment");
                    }
                    else if (showNewPostCreationTuto)
                    {
                        TutorialFragment _TutorialFragment = new TutorialFragment(_MainActivity, eTutoType.NewPostCreation);
                        _MainActivity.NavigateToFragment(_TutorialFragment, "TutorialFragment");

                        // The flag is set as soon as the tutorial opens; the thematics tutorial's
                        // seen date is not set in this method.
                        Settings.HasSeenNewPostCreationTutorial = true;
                    }
                }
            }

        }
    }
}
