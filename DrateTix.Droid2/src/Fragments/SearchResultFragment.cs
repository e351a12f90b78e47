/*
 * Shows paged search results for one search string in a RecyclerView with pull-to-refresh. When
 * the activity is created, it fetches the first page into a SearchResultRecyclerObject and only
 * then builds the adapter over that same object. The adapter's NeedMorePosts event appends later
 * pages to the object. A swipe refresh starts again at page one with a fresh object, which is then
 * handed to the adapter. _IsRefreshing and _CurrentPage are shared by all three load paths, so
 * fetches do not overlap and each completed fetch moves on one page.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using DrateTix.Core;
using DrateTix.Core.Helpers;
using DrateTix.Core.Translations;
using DrateTix.Core.Utils;
using DrateTix.Core.ViewModels;
using DrateTix.Droid2.Components;
using DrateTix.Droid2.Utils;
using KBSuite.ApiMobileDTO;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DrateTix.Droid2.Fragments
{
    public class SearchResultFragment : BaseFragment
    {
        private View _Fragment;
        /// <summary>
        /// True while a fetch is running. LoadSearchResultObject skips its work while it is set,
        /// and the refresh handler waits on it.
        /// </summary>
        private bool _IsRefreshing = false;
        private PostList _PostListResult;
        /// <summary>
        /// Next page to request, starting at 1. Each fetch that runs to the end increments it, and
        /// a refresh resets it to 1.
        /// </summary>
        private int _CurrentPage = 1;
        public string SearchString = "";
        public SearchResultRecyclerAdapter _RecyclerAdapter;
        private SwipeRefreshLayout _SwipeRefreshLayout;
        private RecyclerView _RecyclerView;
        /// <summary>
        /// Shared by reference with the adapter. Posts added here appear once the adapter is
        /// notified, without building a new adapter.
        /// </summary>
        private SearchResultRecyclerObject SearchResultObject;

        #region Initialization
        public SearchResultFragment(MainActivity mainActivity, string searchString)
        {
            _MainActivity = mainActivity;
            SearchString = searchString;
            // LastPage false makes the adapter add a Loading row until a short page ends the
            // paging.
            SearchResultObject = new SearchResultRecyclerObject
            {
                LastPage = false,
                PostList = new List<PostListItem>(),
                Subscription = null
            };
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            AppCenterHelper.TrackEvent("Custom search result", "SearchResultFragment", "OnCreateView", new Dictionary<string, string> { { "SearchString", SearchString } });

            _Fragment = inflater.Inflate(Resource.Layout.Layout_SearchResultFragment, container, false);
            SetViewParent(_Fragment, _MainActivity);

            return _Fragment;
        }

        public override async void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            // The first page is awaited before the recycler is wired, so the list stays unset
            // until that request returns.
            await PopulateRecycler();
        }
        #endregion

        #region RecyclerView
        public async System.Threading.Tasks.Task PopulateRecycler()
        {
            // This first load runs while _RecyclerAdapter is still null, so the adapter is then
            // built over the already filled object.
            await LoadSearchResultObject();

            _RecyclerAdapter = new SearchResultRecyclerAdapter(SearchResultObject, _MainActivity, SearchString, this);
            _RecyclerAdapter.NeedMorePosts += SearchResultAdapter_NeedMorePosts;

            _RecyclerView = _Fragment.FindViewById<RecyclerView>(Resource.Id.SearchResultFragment_RecyclerView);
            _RecyclerView.SetAdapter(_RecyclerAdapter);
            _RecyclerView.SetLayoutManager(new LinearLayoutManager(Activity));

            _SwipeRefreshLayout = _Fragment.FindViewById<SwipeRefreshLayout>(Resource.Id.SearchResultFragment_RefreshLayout);
            // The refresh handler is attached only here, after the first page has loaded.
            _SwipeRefreshLayout.Refresh += _SwipeRefreshLayout_RefreshAsync;
        }

        public async System.Threading.Tasks.Task LoadSearchResultObject()
        {
            bool isLoading = false;
            try
            {
                // The full overlay covers only first-page loads; later pages rely on the adapter's
                // Loading row.
                if (_CurrentPage == 1)
                {
                    ShowFragmentOverlay();
                }
                HideEmptyState();

                // Guards against overlapping fetches, for example NeedMorePosts firing again while
                // a page is still loading. The call is then skipped, no page is consumed and the
                // flag stays with the running fetch.
                if (!_IsRefreshing)
                {
                    _IsRefreshing = isLoading = true;
                    int newAddedDataCount = 0;
                    // Requests one page of the search filter for SearchString and passes along the
                    // current connection state.
                    _PostListResult = await PostListViewModel.GetPostList(null, ePostListFilter.Search, new SearchCriterium { SearchText = SearchString }, page: _CurrentPage, ConnectivityTest.CheckConnection(), true);

                    if (_PostListResult != null)
                    {
                        SearchResultObject.NoResult = false;
                        foreach (PostListItem item in _PostListResult.Items)
                        {
                            // Posts whose Id is already listed are skipped, so an overlapping page
                            // adds only new posts; newAddedDataCount counts only those.
                            PostListItem existingPost = SearchResultObject.PostList.Where(p => p.Id == item.Id).ToList().FirstOrDefault();
                            if (existingPost == null)
                            {
                                SearchResultObject.PostList.Add(item);
                                newAddedDataCount++;
                            }
                        }
                        SearchResultObject.Subscription = _PostListResult.Subscription;
                    }
                    // Only an empty first page counts as no result; an empty later page just ends
                    // the paging below.
                    if (_CurrentPage == 1)
                    {
                        if (_PostListResult == null || _PostListResult.Items.Count == 0)
                        {
                            SearchResultObject.NoResult = true;

                            // Connectivity is checked again here to choose between the
                            // no-connection and the no-match empty state.
                            if (!ConnectivityTest.CheckConnection())
                            {
                                SearchResultObject.EmptyStateType = eTypeEmptyState.NoInternetConnection;
                            }
                            else
                            {
                                SearchResultObject.EmptyStateType = eTypeEmptyState.NoPostListFoundForThisSearch;
                            }
                        }
                    }

                    bool wasLastPage = SearchResultObject.LastPage;
                    // Fewer than 10 new posts is taken as the end. For example, a page of 10 with
                    // 3 already listed adds 7, so LastPage becomes true. While the list is empty
                    // LastPage stays false, and NoResult decides the layout instead.
                    if (newAddedDataCount < 10 && SearchResultObject.PostList.Count != 0)
                    {
                        SearchResultObject.LastPage = true;
                    }

                    // Skipped while _RecyclerAdapter is still null, because the first load runs
                    // before the adapter exists.
                    // Redrawn when this page ends the paging too, so that the loading row goes.
                    if ((newAddedDataCount > 0 || SearchResultObject.LastPage != wasLastPage) && _RecyclerAdapter != null)
                    {
                        _RecyclerAdapter.NotifyDataSetChanged();
                    }

                    // Advanced even when the page added nothing new.
                    _CurrentPage++;
                }

            }
            catch (Exception e)
            {
                // The page counter is not advanced on failure, so the next NeedMorePosts asks for
                // the same page again.
                ShowEmptyState(eTypeEmptyState.Error);

                AppCenterHelper.TrackError("SearchResultFragment", "LoadSearchResultObject", e);
            }
            finally
            {
                // Cleared in finally so a failed fetch does not block later loads, and only by the
                // call that set it.
                if (isLoading)
                {
                    _IsRefreshing = false;

                    HideFragmentOverlay();
                }
            }
        }

        public async void _SwipeRefreshLayout_RefreshAsync(object sender, EventArgs e)
        {
            // Set here as well because this handler is also called directly, for a new search
            // typed in the header.
            _SwipeRefreshLayout.Refreshing = true;

            // A page still loading ends first, so that it is not added to the new object below.
            while (_IsRefreshing)
            {
                await Task.Delay(100);
            }

            _CurrentPage = 1;
            if (SearchResultObject?.PostList != null)
            {
                // A new object is built so the adapter keeps its old list until
                // UpdateOnTopPostListAdapterData swaps it in.
                SearchResultObject = new SearchResultRecyclerObject();
            }
            SearchResultObject.LastPage = false;
            // LoadSearchResultObject sets NoResult back to false when a result arrives, so it
            // stays true only if the fetch fails.
            SearchResultObject.NoResult = true;

            await LoadSearchResultObject();

            // Hands the freshly loaded object to the adapter, which redraws every row.
            _RecyclerAdapter.UpdateOnTopPostListAdapterData(SearchResultObject);

            _SwipeRefreshLayout.Refreshing = false;
        }

        private async void SearchResultAdapter_NeedMorePosts(object sender, EventArgs e)
        {
            // Each request loads the next page; a request made while a fetch is running is skipped
            // by the guard.
            await LoadSearchResultObject();
        }

        #endregion
    }
}
