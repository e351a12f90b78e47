using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using DrateTix.Core.Helpers;
using DrateTix.Core.Utils;
using KBSuite.ApiMobileDTO;
using DrateTix.DataAccess;
using DrateTix.Core.ViewModels;
using DrateTix.Droid2.Utils;
using DrateTix.Droid2.Components;
using AndroidX.SwipeRefreshLayout.Widget;
using DrateTix.Droid2.Components.ViewHolders;

namespace DrateTix.Droid2.Fragments
{
    /// <summary>
    /// Screen listing posts for one hashtag, loading the next page on demand and reloading from
    /// page one on pull-down.
    /// </summary>
    class HashtagResultFragment : BaseFragment
    {
        string _Hashtag = null;
        HashtagResultObject _RecyclerObject = null;
        View _Fragment;
        SwipeRefreshLayout _SwipeRefreshLayout;
        RecyclerView _RecyclerView;
        HashtagResultRecyclerAdapter _RecyclerAdapter;
        /// <summary>
        /// Guards against overlapping loads; a call made while one is in flight does nothing, does
        /// not advance the page and leaves the guard to the load in flight.
        /// </summary>
        bool _IsRefreshing = false;
        /// <summary>
        /// Next page to request, starting at 1; it is incremented after each completed load, so
        /// after two loads it is 3.
        /// </summary>
        int _CurrentPage = 1;

        public HashtagResultFragment(MainActivity mainActivity, string hashtag)
        {
            _MainActivity = mainActivity;
            _Hashtag = hashtag;
            // The result object exists before any load so the adapter always finds a non-null,
            // initially empty item list.
            _RecyclerObject = new HashtagResultObject(hashtag);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            AppCenterHelper.TrackEvent("Hashtag Result View", nameof(HashtagResultFragment), nameof(OnCreateView));
            _Fragment = inflater.Inflate(Resource.Layout.hashtag_result, container, false);
            SetViewParent(_Fragment, _MainActivity);
            return _Fragment;
        }

        public override async void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            // Populate custom list
            await PopulateHashtagResultRecycler();
        }

        /// <summary>
        /// The first page is fetched before the adapter is created, so the first bind already sees
        /// the header label and items.
        /// </summary>
        async Task PopulateHashtagResultRecycler()
        {
            try
            {
                // Load the next items
                await LoadNextPostsAsync();

                // Sets the adapter
                _RecyclerAdapter = new HashtagResultRecyclerAdapter(_RecyclerObject, _MainActivity, _Fragment);

                // Set the recyclerview datas, adapter and layout manager
                _RecyclerView = _Fragment.FindViewById<RecyclerView>(Resource.Id.hashtagResultRecyclerView);
                _RecyclerView.SetAdapter(_RecyclerAdapter);
                _RecyclerView.SetLayoutManager(new LinearLayoutManager(Activity));

                // Add events
                _RecyclerAdapter.NeedMorePosts += PostListAdapter_NeedMorePosts;

                // Set custom Refresh View
                _SwipeRefreshLayout = _Fragment.FindViewById<SwipeRefreshLayout>(Resource.Id.swipeRefreshLayoutHashtagResult);
                _SwipeRefreshLayout.Refresh += _SwipeRefreshLayout_RefreshAsync;
            }
            catch (Exception ex)
            {
                AppCenterHelper.TrackError(nameof(HashtagResultFragment), nameof(PopulateHashtagResultRecycler), ex);
                ShowEmptyState(eTypeEmptyState.Error);
            }
        }

        /// <summary>
        /// Returns false only when the load threw; an empty page still counts as success.
        /// </summary>
        async Task<bool> LoadNextPostsAsync()
        {
            bool refreshSucceeded = true;
            bool isLoading = false;
            try
            {
                // Show fragment overlay
                if (_CurrentPage == 1)
                    ShowFragmentOverlay();

                // Hide EmptyState
                HideEmptyState();

                // Refreshing
                if (!_IsRefreshing)
                {
                    // Sets it to true
                    _IsRefreshing = isLoading = true;

                    int newAddedDataCount = 0;

                    // Get Post List (based on ePostListFilter, SearchCriterium, CurrentPage, CheckConnection(), GetHomePost)
                    PostList items = await PostListViewModel.GetPostList(null, ePostListFilter.Hashtag, new SearchCriterium(), _CurrentPage, ConnectivityTest.CheckConnection(), true, _Hashtag.Replace("#", ""));

                    // Add new items
                    if (items != null)
                    {
                        // Modif NoResult to false
                        _RecyclerObject.NoResult = false;

                        // Fill new subscription status
                        _RecyclerObject.PostListObject.Label = items.Label;
                        // Header data is overwritten by every page, so the values from the latest
                        // page win.
                        _RecyclerObject.PostListObject.Subscription = items.Subscription;
                        _RecyclerObject.PostListObject.UserHomeThematicId = items.UserHomeThematicId;

                        // Send items in recycler
                        foreach (PostListItem item in items.Items)
                        {
                            // Posts already present by Id are skipped, so overlapping pages do not
                            // produce duplicate rows.
                            PostListItem existingPost = _RecyclerObject.PostListObject.Items.Where(p => p.Id == item.Id).ToList().FirstOrDefault();

                            // Add new item if not already added
                            if (existingPost == null)
                            {
                                _RecyclerObject.PostListObject.Items.Add(item);
                                // Counts only posts actually added; duplicates do not count toward
                                // the page-size check below.
                                newAddedDataCount++;
                            }
                        }
                    }

                    // First page without data
                    if (_CurrentPage == 1)
                    {
                        // Only an empty first page switches to the empty state; an empty later
                        // page just ends paging.
                        if (items == null || items.Items.Count == 0)
                        {
                            _RecyclerObject.NoResult = true;
                            // Without a connection, the empty state says so instead of reporting
                            // no posts for the hashtag.
                            if (!ConnectivityTest.CheckConnection())
                                _RecyclerObject.EmptyStateType = eTypeEmptyState.NoInternetConnection;
                            else
                                _RecyclerObject.EmptyStateType = eTypeEmptyState.NoPostListFoundForThisTag;
                        }
                    }

                    bool wasLastPage = _RecyclerObject.LastPage;
                    // LastPage = No data or less than a full page of 10 items
                    if (newAddedDataCount < 10 && _RecyclerObject.PostListObject.Items.Count != 0)
                        _RecyclerObject.LastPage = true;

                    // New data to add
                    // Redrawn when this page ends the paging too, so that the loading row goes.
                    if ((newAddedDataCount > 0 || _RecyclerObject.LastPage != wasLastPage) && _RecyclerAdapter != null)
                        _RecyclerAdapter.NotifyDataSetChanged();

                    // Go next page
                    _CurrentPage++;
                }
            }
            catch (Exception ex)
            {
                // A thrown load leaves the page number unchanged, so the next request retries the
                // same page.
                ShowEmptyState(eTypeEmptyState.Error);
                AppCenterHelper.TrackError(nameof(HashtagResultFragment), nameof(LoadNextPostsAsync), ex);
                refreshSucceeded = false;
            }
            finally
            {
                // Only the call that set it sets it to false
                if (isLoading)
                {
                    _IsRefreshing = false;

                    // Hide fragment overlay
                    HideFragmentOverlay();
                }
            }

            // Return
            return refreshSucceeded;
        }

        async void _SwipeRefreshLayout_RefreshAsync(object sender, EventArgs e)
        {
            // Set explicitly so the spinner also shows when this is reached without a user
            // gesture.
            _SwipeRefreshLayout.Refreshing = true;

            // A page still loading ends first, so that it is not added to the cleared list
            while (_IsRefreshing)
                await Task.Delay(100);

            // Reset parameters
            _CurrentPage = 1;
            // Items, page and end flag are all reset before reloading so page one starts from an
            // empty list.
            if (_RecyclerObject.PostListObject != null)
                _RecyclerObject.PostListObject.Items.Clear();

            _RecyclerObject.LastPage = false;
            // The cleared list is shown at once, not only after the reload
            _RecyclerAdapter.NotifyDataSetChanged();

            // Load the next items
            await LoadNextPostsAsync();

            // Refresh
            _RecyclerAdapter.NotifyDataSetChanged();
            _SwipeRefreshLayout.Refreshing = false;
        }

        /// <summary>
        /// Raised by the adapter when binding near the end of the list; the refresh guard ignores
        /// repeats while a load runs.
        /// </summary>
        async void PostListAdapter_NeedMorePosts(Object sender, EventArgs e)
        {
            // Load the next items
            await LoadNextPostsAsync();
        }
    }
}
