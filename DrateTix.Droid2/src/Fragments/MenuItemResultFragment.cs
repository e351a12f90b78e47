/*
 * Shows the paged list of posts for one menu item. Once the activity exists, the first page is
 * loaded, then a TagCategoryResultRecyclerAdapter is created over the shared MenuItemResultObject,
 * and the adapter's NeedMorePosts event and the swipe-to-refresh gesture are wired up. Both of
 * these go through LoadNextPostsAsync. It picks a filter from the item type, fetches the current
 * page, adds only posts not already listed, decides the empty state and the last page, and then
 * advances the page counter. The _IsRefreshing flag keeps these loads from overlapping. A refresh
 * waits for it, clears the list and starts again at page 1.
 */
using System.Linq;
using System.Diagnostics;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using DrateTix.Core.Helpers;
using DrateTix.Core.Translations;
using DrateTix.Core.Utils;
using DrateTix.Core.ViewModels;
using DrateTix.Droid2.Components;
using DrateTix.Droid2.Utils;
using KBSuite.ApiMobileDTO;

namespace DrateTix.Droid2.Fragments
{
    class MenuItemResultFragment : BaseFragment
    {
        MenuItem _MenuItem;
        /// <summary>
        /// Shared with the adapter and changed in place by every load, so changes appear only after
        /// the adapter is notified.
        /// </summary>
        MenuItemResultObject _RecyclerObject;
        View _Fragment;
        SwipeRefreshLayout _SwipeRefreshLayout;
        RecyclerView _RecyclerView;
        TagCategoryResultRecyclerAdapter _RecyclerAdapter;
        
        bool _IsRefreshing;

        /// <summary>
        /// The next page to request. It starts at 1, and a load that finishes without an exception
        /// raises it by one.
        /// </summary>
        int _CurrentPage = 1;
        

        public MenuItemResultFragment(MainActivity mainActivity, MenuItem menuItem)
        {
            _MainActivity = mainActivity;
            _MenuItem = menuItem;
            // The menu item is given to the result object at construction, so later loads write
            // the label and subscription data through it.
            _RecyclerObject = new MenuItemResultObject() { MenuItem = _MenuItem };
        }
        

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            AppCenterHelper.TrackEvent("Tag Category Result View", "MenuItemResultFragment", "OnCreateView");

           
            _Fragment = inflater.Inflate(Resource.Layout.fragment_tagCategoryResult, container, false);
            SetViewParent(_Fragment, _MainActivity);
            return _Fragment;
        }

        public override async void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            // An async void lifecycle handler. PopulateTagCategoryResultRecycler catches its own
            // exceptions, so none escape here.
            await PopulateTagCategoryResultRecycler();
        }

        private async Task PopulateTagCategoryResultRecycler()
        {
            try
            {
                // Page 1 is loaded before the adapter exists. The notify in LoadNextPostsAsync is
                // skipped because the adapter is still null, and the new adapter then sees the
                // loaded data directly.
                await LoadNextPostsAsync();

                _RecyclerAdapter = new TagCategoryResultRecyclerAdapter(_RecyclerObject, _MainActivity, _Fragment);
                _RecyclerView = _Fragment.FindViewById<RecyclerView>(Resource.Id.fragment_recyclerview);
                _RecyclerView.SetAdapter(_RecyclerAdapter);
                _RecyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
                // Further pages are requested only through this event, after the first page is in
                // place.
                _RecyclerAdapter.NeedMorePosts += PostListAdapter_NeedMorePosts;

                _SwipeRefreshLayout = _Fragment.FindViewById<SwipeRefreshLayout>(Resource.Id.fragment_swiperefreshlayout);
                _SwipeRefreshLayout.Refresh += _SwipeRefreshLayout_RefreshAsync;
            }
            catch (System.Exception ex)
            {
                AppCenterHelper.TrackError("MenuItemResultFragment", "PopulateTagCategoryResultRecycler", ex);
                // A failure while setting up the list shows the error empty state instead.
                ShowEmptyState(eTypeEmptyState.Error);
            }
        }

        private async Task<bool> LoadNextPostsAsync()
        {
            bool refreshSucceeded = true;
            bool isLoading = false;
            try
            {
                // The full overlay is used only for the first page. Later pages load without it.
                if (_CurrentPage == 1)
                {
                    ShowFragmentOverlay();
                }
                HideEmptyState();
                // Guard against overlapping loads, for example the list asking again while a page
                // is loading; an ignored call still advances nothing, leaves the guard to the
                // running load and returns true.
                if (!_IsRefreshing)
                {
                    _IsRefreshing = isLoading = true;
                    int newAddedDataCount = 0;
                    ePostListFilter postListFilter;

                    // Unknown menu types fall back to the menu element filter.
                    switch (_MenuItem.Type)
                    {
                        case eMenuItemType.LastNews:
                            postListFilter = ePostListFilter.MenuItem;
                            break;
                        case eMenuItemType.ExpertAdvices:
                            postListFilter = ePostListFilter.MenuItem;
                            break;
                        case eMenuItemType.Tag:
                            postListFilter = ePostListFilter.Tag;
                            break;
                        case eMenuItemType.Category:
                            postListFilter = ePostListFilter.Category;
                            break;
                        default:
                            postListFilter = ePostListFilter.MenuItem;
                            break;
                    }
                    // The request uses the item id, the chosen filter, empty search criteria, the
                    // page number and the current connectivity result.
                    var postList = await PostListViewModel.GetPostList(_MenuItem.Id, postListFilter, new SearchCriterium(), _CurrentPage, ConnectivityTest.CheckConnection(), true);
                    // A null result adds nothing. On page 1 it leads to the empty state below.
                    if (postList != null)
                    {
                        _RecyclerObject.NoResult = false;
                        _RecyclerObject.MenuItem.Label = postList.Label;
                        _RecyclerObject.PostListObject.Label = postList.Label;
                        if(postList.Subscription != null)
                        {
                            _RecyclerObject.PostListObject.Subscription = postList.Subscription;
                            _RecyclerObject.MenuItem.UserSubscriptionId = postList.Subscription.Id;
                            _RecyclerObject.MenuItem.UserSubscriptionIsActive = postList.Subscription.IsActive;
                        }


                        _RecyclerObject.PostListObject.UserHomeThematicId = postList.UserHomeThematicId;
                        _RecyclerObject.MenuItem.UserHomeThematicId = postList.UserHomeThematicId;

                        foreach (var item in postList.Items) // check for duplicate post id in conjonction hometematic mode and pagination
                        {
                            var existingItem = _RecyclerObject.PostListObject.Items.Where(p => p.Id == item.Id).ToList().FirstOrDefault();

                            if (existingItem == null)
                            {
                                _RecyclerObject.PostListObject.Items.Add(item);
                                // Only posts that were really added are counted, so a page made up
                                // entirely of duplicates counts as 0.
                                newAddedDataCount++;
                            }
                        }
                    }


                    // The empty state is decided on the first page only. An empty later page just
                    // ends the paging.
                    if (_CurrentPage == 1)
                    {
                        if (postList == null || postList.Items.Count == 0)
                        {
                            _RecyclerObject.NoResult = true;
                            if (!ConnectivityTest.CheckConnection())
                            {
                                _RecyclerObject.EmptyStateType = eTypeEmptyState.NoInternetConnection;
                            }
                            else
                            {
                                eTypeEmptyState emptyStateType;
                                switch (_MenuItem.Type)
                                {
                                    case eMenuItemType.LastNews:
                                        emptyStateType = eTypeEmptyState.NoPostListFound;
                                        break;
                                    case eMenuItemType.ExpertAdvices:
                                        emptyStateType = eTypeEmptyState.NoPostListFound;
                                        break;
                                    case eMenuItemType.Tag:
                                    default:
                                        emptyStateType = eTypeEmptyState.NoPostListFoundForThisTag;
                                        break;
                                }

                                // The starter setting replaces the type-based message with the
                                // thematic one.
                                _RecyclerObject.EmptyStateType = Settings.IsStarter ? eTypeEmptyState.NoPostListFoundForThisThematic : emptyStateType;
                            }
                        }
                    }

                    bool wasLastPage = _RecyclerObject.LastPage;
                    // Fewer than 10 new posts on a non-empty list marks the end. For example, a
                    // page of 10 posts with 3 duplicates adds 7, so LastPage becomes true. An
                    // empty list never sets LastPage, because the empty state covers that case.
                    if (newAddedDataCount < 10 && _RecyclerObject.PostListObject.Items.Count != 0)
                    {
                        _RecyclerObject.LastPage = true;
                    }
                    // Redrawn when this page ends the paging too, so that the loading row goes.
                    if ((newAddedDataCount > 0 || _RecyclerObject.LastPage != wasLastPage) && _RecyclerAdapter != null)
                    {
                        _RecyclerAdapter.NotifyDataSetChanged();
                    }

                    // Advanced even when the page was null or empty. An exception before this line
                    // leaves the page unchanged, so the same page is requested again.
                    _CurrentPage += 1;
                }
            }
            catch (System.Exception ex)
            {
                // Any failure while loading replaces the list with the error empty state and makes
                // the method return false.
                ShowEmptyState(eTypeEmptyState.Error);
                AppCenterHelper.TrackError("MenuItemResultFragment", "LoadNextPostsAsync", ex);
                refreshSucceeded = false;
            }
            finally
            {
                // The load that took the guard always releases it and hides the overlay, including
                // after errors.
                if (isLoading)
                {
                    _IsRefreshing = false;
                    HideFragmentOverlay();
                }
            }

            return refreshSucceeded;
        }

        /// <summary>
        /// An async void event handler, so exceptions from the awaited calls are not caught here.
        /// </summary>
        private async void _SwipeRefreshLayout_RefreshAsync(object sender, System.EventArgs e)
        {
            _SwipeRefreshLayout.Refreshing = true;
            // A page still loading ends first, so that it is not added to the cleared list.
            while (_IsRefreshing)
            {
                await Task.Delay(100);
            }
            // Resets paging so the next load fetches page 1 into the emptied list.
            _CurrentPage = 1;
            if (_RecyclerObject.PostListObject != null)
            {
                _RecyclerObject.PostListObject.Items.Clear();
            }
            _RecyclerObject.LastPage = false;
            // The cleared list is shown at once, not only after the reload.
            _RecyclerAdapter.NotifyDataSetChanged();

            await LoadNextPostsAsync();

            // Needed even when nothing new was added, because LoadNextPostsAsync notifies only
            // when something was added or the paging ended, not for an empty state.
            _RecyclerAdapter.NotifyDataSetChanged();

            _SwipeRefreshLayout.Refreshing = false;
        }

        /// <summary>
        /// Raised by the adapter when it needs more rows. Calls made while a load is running are
        /// ignored by the guard in LoadNextPostsAsync.
        /// </summary>
        private async void PostListAdapter_NeedMorePosts(object sender, System.EventArgs e)
        {
            await LoadNextPostsAsync();
        }
    }
}
