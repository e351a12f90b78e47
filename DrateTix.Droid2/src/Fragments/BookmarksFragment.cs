/*
 * Shows the user's bookmarked posts as a paged list, loading one page per fetch into a shared
 * BookmarksRecyclerObject that the adapter reads. After the activity is created, the first page is
 * fetched, and then the adapter, the layout manager and pull-to-refresh are wired up. The
 * adapter's NeedMorePosts event and the refresh handler both go through LoadNextPostsAsync. That
 * method uses _IsRefreshing to keep to one fetch at a time and _CurrentPage to choose the next
 * page. A refresh waits for any running fetch, clears the list, resets the page and paging flags,
 * and reloads page one.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.OS;
using Android.Views;
using DrateTix.Core.Helpers;
using DrateTix.Droid2.Components;
using DrateTix.Core.Utils;
using KBSuite.ApiMobileDTO;
using DrateTix.Core.Translations;
using DrateTix.Droid2.Utils;
using Android.Widget;
using DrateTix.Core.ViewModels;
using static Android.Views.ViewGroup;
using AndroidX.RecyclerView.Widget;
using AndroidX.CardView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;

namespace DrateTix.Droid2.Fragments
{
    public class BookmarksFragment : BaseFragment
    {
        /// <summary>
        /// Root view inflated in OnCreateView. Later view lookups search under it, so it must be
        /// set before PopulateBookmarksRecyclerView runs.
        /// </summary>
        private View _BookmarksFragment;

        private RecyclerView _BookmarksMainRecyclerView;
        private SwipeRefreshLayout _SwipeRefreshLayout;
        /// <summary>
        /// Set while a fetch runs. A load requested meanwhile skips the fetch, does not advance
        /// the page and leaves the flag to the running fetch.
        /// </summary>
        private bool _IsRefreshing;
        /// <summary>
        /// Page number passed to the next fetch. It rises by one after each fetch that completes,
        /// even one that added nothing, and a refresh resets it to 1. A fetch that throws leaves it
        /// unchanged, so the same page is asked for again.
        /// </summary>
        private int _CurrentPage = 1;
        /// <summary>
        /// Shared with the adapter by reference. The fragment changes its list and flags, and the
        /// adapter reads them when notified. It is created in the constructor so that it exists
        /// before any load.
        /// </summary>
        private BookmarksRecyclerObject BookmarksRecyclerObj;

        /// <summary>
        /// Null until the first page has loaded, which is why LoadNextPostsAsync checks it before
        /// notifying.
        /// </summary>
        private BookmarksRecyclerAdapter _BookmarksRecyclerAdapter;

        public BookmarksFragment(MainActivity mainActivity) : base()
        {
            _MainActivity = mainActivity;
            BookmarksRecyclerObj = new BookmarksRecyclerObject();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            AppCenterHelper.TrackEvent("Bookmarks view", "BookmarksFragment", "OnCreate", null);
            _BookmarksFragment = inflater.Inflate(Resource.Layout.fragment_bookmarks, container, false);

            SetViewParent(_BookmarksFragment, _MainActivity);

            return _BookmarksFragment;
        }

        /// <summary>
        /// An async void override: the first load starts after the base setup, and errors are
        /// caught inside PopulateBookmarksRecyclerView.
        /// </summary>
        public override async void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            await PopulateBookmarksRecyclerView();
        }

        public async Task PopulateBookmarksRecyclerView()
        {
            try
            {
                // The first page is fetched before the adapter exists, so its items are already in
                // the shared list when the adapter is attached and need no notify.
                await LoadNextPostsAsync();

                _BookmarksMainRecyclerView = _BookmarksFragment.FindViewById<RecyclerView>(Resource.Id.bookmarks_main_recyclerView);

                _BookmarksRecyclerAdapter = new BookmarksRecyclerAdapter(BookmarksRecyclerObj, _MainActivity, _BookmarksFragment);
                // Scrolling near the end of the list now requests the next page through
                // LoadNextPostsAsync.
                _BookmarksRecyclerAdapter.NeedMorePosts += BookmarksAdapter_NeedMorePosts;

                _BookmarksMainRecyclerView.SetAdapter(_BookmarksRecyclerAdapter);

                _BookmarksMainRecyclerView.SetLayoutManager(new LinearLayoutManager(Activity));

                _SwipeRefreshLayout = _BookmarksFragment.FindViewById<SwipeRefreshLayout>(Resource.Id.swiperefresh);
                // Wired last, so a refresh cannot start before the adapter it notifies has been
                // set.
                _SwipeRefreshLayout.Refresh += _SwipeRefreshLayout_RefreshAsync;
            }
            catch (Exception e)
            {
                ShowEmptyState(eTypeEmptyState.Error);
                AppCenterHelper.TrackError("BookmarksFragment", "PopulateBookmarksRecyclerView", e);
            }

        }

        private async void BookmarksAdapter_NeedMorePosts(object sender, EventArgs e)
        {
            await LoadNextPostsAsync();
        }

        private async Task LoadNextPostsAsync()
        {
            bool isLoading = false;
            try
            {
                // The overlay covers the screen only for the first page. Later pages rely on the
                // adapter's loading row instead.
                if (_CurrentPage == 1)
                {
                    ShowFragmentOverlay();
                }

                HideEmptyState();

                if (!_IsRefreshing)
                {
                    _IsRefreshing = isLoading = true;

                    int newAddedDataCount = 0;

                    // Fetches page _CurrentPage of the user's bookmarks, passing the connection
                    // state, the cache size and the cache flag. Settings.UserId.Value throws when
                    // no user is set, which lands in the catch and shows the error state.
                    PostList bookmarkPostList = await Api.GetClient<DataAccess.ApiClientBookmark>().GetBookmarksPosts(
                        Settings.UserId.Value,
                        Settings.LanguageId,
                        ConnectivityTest.CheckConnection(),
                        Settings.NbPostSavedInCache,
                        Settings.CacheIsActive,
                        Settings.GlobalTopicId,
                         _CurrentPage);

                    if (bookmarkPostList != null && bookmarkPostList.Items.Count > 0)
                    {
                        BookmarksRecyclerObj.NoResult = false;
                        foreach (PostListItem item in bookmarkPostList.Items)
                        {
                            // Items whose Id is already in the list are skipped. Overlapping pages
                            // therefore add no duplicates, and newAddedDataCount counts only new
                            // rows.
                            PostListItem existingPost = BookmarksRecyclerObj.PostList.Where(p => p.Id == item.Id).ToList().FirstOrDefault();
                            if (existingPost == null)
                            {
                                BookmarksRecyclerObj.PostList.Add(item);
                                newAddedDataCount++;
                            }
                        }
                    }
                    else
                    {
                        // An empty result sets an empty state only on the first page. On later
                        // pages it just ends paging below.
                        if (_CurrentPage == 1)
                        {
                            // No data and no connection is shown as a connectivity problem rather
                            // than as having no bookmarks.
                            if (!ConnectivityTest.CheckConnection())
                            {
                                BookmarksRecyclerObj.NoResult = true;
                                BookmarksRecyclerObj.EmptyStateType = eTypeEmptyState.NoInternetConnection;
                            }
                            else
                            {
                                BookmarksRecyclerObj.NoResult = true;
                                BookmarksRecyclerObj.EmptyStateType = eTypeEmptyState.NoBookmarksFound;
                            }
                        }
                    }

                    // Kept to tell whether this fetch changed LastPage, which decides the redraw
                    // below.
                    bool wasLastPage = BookmarksRecyclerObj.LastPage;
                    // Fewer than 10 new items is taken as the final page. For example, a page that
                    // adds 7 posts to a list of 20 sets LastPage, and the loading row goes. The
                    // non-empty check keeps LastPage false when nothing has been loaded at all.
                    if (newAddedDataCount < 10 && BookmarksRecyclerObj.PostList.Count != 0)
                    {
                        BookmarksRecyclerObj.LastPage = true;
                    }
                    else
                    {
                        // When offline, paging stops even after a page that added 10 or more
                        // items.
                        if (!ConnectivityTest.CheckConnection())
                        {
                            BookmarksRecyclerObj.LastPage = true;
                        }
                    }

                    // Redrawn when this page ends the paging too, so that the loading row goes.
                    if ((newAddedDataCount > 0 || BookmarksRecyclerObj.LastPage != wasLastPage) && _BookmarksRecyclerAdapter != null)
                    {
                        _BookmarksRecyclerAdapter.NotifyDataSetChanged();
                    }

                    // Advanced even when the page added nothing new, so the next request asks for
                    // the following page.
                    _CurrentPage++;
                }

            }
            catch (Exception e)
            {
                // A failed fetch switches the adapter to the error row in place of all posts,
                // including posts already loaded, once the adapter redraws.
                BookmarksRecyclerObj.NoResult = true;
                BookmarksRecyclerObj.EmptyStateType = eTypeEmptyState.Error;
                AppCenterHelper.TrackError("BookmarksFragment", "LoadNextPostsAsync", e);
            }
            finally
            {
                // Cleared in finally so a failed fetch does not block later loads, and only by the
                // call that set it, so a skipped call leaves the running fetch guarded.
                if (isLoading)
                {
                    _IsRefreshing = false;
                    HideFragmentOverlay();
                }
            }
        }

        async void _SwipeRefreshLayout_RefreshAsync(object sender, EventArgs e)
        {
            // The spinner stays shown through the wait and the reload and is turned off only at
            // the end.
            _SwipeRefreshLayout.Refreshing = true;
            // A page still being fetched ends first, so that it is not added to the cleared list.
            while (_IsRefreshing)
            {
                await Task.Delay(100);
            }
            // Page 1 makes LoadNextPostsAsync show the overlay again and re-evaluate the
            // first-page empty states.
            _CurrentPage = 1;
            if (BookmarksRecyclerObj.PostList != null)
            {
                BookmarksRecyclerObj.PostList.Clear();
            }

            // Reset so that the loading row returns and paging can resume after the reload.
            BookmarksRecyclerObj.LastPage = false;
            // The cleared list is shown at once, not only after the reload.
            _BookmarksRecyclerAdapter.NotifyDataSetChanged();
            await LoadNextPostsAsync();

            // Notified unconditionally: the reload's outcome, such as its empty state, must be
            // drawn even when it added nothing.
            _BookmarksRecyclerAdapter.NotifyDataSetChanged();

            _SwipeRefreshLayout.Refreshing = false;
        }
    }
}
