/*
 * Discover screen with a header search field and a ViewPager of tag categories with tabs. Touching
 * the field opens SearchOpenedFragment. Categories are fetched for the current user, language and
 * global topic in LoadDataAsync. It runs when the activity is created, each time the fragment is
 * shown again, and on swipe-to-refresh. Each fetch rebuilds the pager adapter from TabList, and
 * the shared _IsRefreshing flag lets only one fetch run at a time.
 */
using Android.OS;
using Android.Views;
using Android.Widget;

using AndroidX.Fragment.App;
using AndroidX.SwipeRefreshLayout.Widget;
using Google.Android.Material.Tabs;
using DrateTix.Droid2.Components;
using DrateTix.Droid2.Utils;

using System.Collections.Generic;
using System.Threading.Tasks;
using System;

using KBSuite.ApiMobileDTO;
using DrateTix.DataAccess;
using DrateTix.Core.Helpers;
using DrateTix.Core.ViewModels;
using DrateTix.Core.Utils;
using DrateTix.Core.Translations;
using AndroidX.ViewPager.Widget;

namespace DrateTix.Droid2.Fragments
{
    public class SearchFragment : BaseFragment
    {
        View _SearchFragment;
        SwipeRefreshLayout _SwipeRefreshLayout;
        /// <summary>
        /// True while a category fetch is in progress. It is set and cleared only inside
        /// LoadDataAsync.
        /// </summary>
        bool _IsRefreshing;
        public List<TagCategory> TabList;
        private SearchTagsDeckAdapter _Adapter;
        private TabLayout _TabLayout;
        private ViewPager _Pager;

        public SearchFragment(MainActivity mainActivity)
        {
            // _MainActivity supplies assets, navigation and adapter construction throughout the
            // fragment.
            _MainActivity = mainActivity;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            AppCenterHelper.TrackEvent("Search view", nameof(SearchFragment), nameof(OnCreateView));
            _SearchFragment = inflater.Inflate(Resource.Layout.layout_search, container, false);
            SetViewParent(_SearchFragment, _MainActivity);
            return _SearchFragment;
        }

        public async override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            // The refresh handler is wired only after the first load finishes. A swipe before then
            // is not handled by this fragment.
            await PopulateSearchView();

            _SwipeRefreshLayout = _SearchFragment.FindViewById<SwipeRefreshLayout>(Resource.Id.swipeRefreshLayout);
            // Removing before adding leaves exactly one subscription, even when this code runs
            // again on the same layout.
            _SwipeRefreshLayout.Refresh -= _SwipeRefreshLayout_RefreshAsync;
            _SwipeRefreshLayout.Refresh += _SwipeRefreshLayout_RefreshAsync;
        }

        public async override void OnHiddenChanged(bool hidden)
        {
            base.OnHiddenChanged(hidden);
            // Becoming visible again reloads the categories, reading the current Settings values
            // each time.
            if (!hidden)
            {
                await LoadDataAsync();

                _SwipeRefreshLayout = _SearchFragment.FindViewById<SwipeRefreshLayout>(Resource.Id.swipeRefreshLayout);
                _SwipeRefreshLayout.Refresh -= _SwipeRefreshLayout_RefreshAsync;
                _SwipeRefreshLayout.Refresh += _SwipeRefreshLayout_RefreshAsync;
            }
        }

        private async Task PopulateSearchView()
        {
            try
            {
                // Errors from the header setup, and anything that escapes LoadDataAsync, land in
                // the catch and show the error empty state.
                PopulateSearchHeader();
                await LoadDataAsync();
            }
            catch (System.Exception ex)
            {
                AppCenterHelper.TrackError(nameof(SearchFragment), nameof(PopulateSearchView), ex);
                ShowEmptyState(eTypeEmptyState.Error);
            }
        }

        public void PopulateSearchHeader()
        {
            TextView _HeaderTitle = _SearchFragment.FindViewById<TextView>(Resource.Id.headerTitle);
            _HeaderTitle.InitCustomTextView(_MainActivity.Assets, Texts.Discover, true, 30f);
            _HeaderTitle.Typeface = Fonts.BoldTextStyle(_MainActivity.Assets);
            EditText _EditText = _SearchFragment.FindViewById<EditText>(Resource.Id.searchHeaderEditText);
            _EditText.InitCustomEditText(_MainActivity.Assets, "", 15f);
            _EditText.Typeface = Fonts.SemiBoldTextStyle(_MainActivity.Assets);
            _EditText.TextSize = 17f;
            _EditText.Hint = Texts.Search;
            _EditText.Touch -= HeaderEditText_Touch;
            _EditText.Touch += HeaderEditText_Touch;
        }

        void HeaderEditText_Touch(object sender, View.TouchEventArgs e)
        {
            // Only the Down action navigates, so one tap opens one SearchOpenedFragment rather
            // than one per Move or Up event.
            if (e.Event.Action == MotionEventActions.Down)
            {
                ((EditText)sender).Enabled = false;
                Fragment fragment = new SearchOpenedFragment(_MainActivity);
                _MainActivity.NavigateToFragment(fragment, nameof(SearchOpenedFragment));
                ((EditText)sender).Enabled = true;
            }
        }

        public async Task LoadDataAsync()
        {
            bool isLoading = false;
            try
            {
                if (!ConnectivityTest.CheckConnection())
                {
                    // When offline, the pager is rebuilt from an empty list, so categories from an
                    // earlier load do not stay on screen.
                    ShowEmptyState(eTypeEmptyState.NoInternetConnection);
                    TabList = new List<TagCategory>();
                    PopulateSearchViewPager();
                    return;
                }

                // Skips a second request while one is running; the finally block of the call that
                // set the flag clears it.
                if (!_IsRefreshing)
                {
                    ShowFragmentOverlay();
                    HideEmptyState();
                    _IsRefreshing = isLoading = true;
                    // Settings.UserId.Value throws InvalidOperationException when no user id is
                    // stored. The catch below turns that, like any API failure, into the error
                    // empty state.
                    TabList = await Api.GetClient<ApiClientTag>().GetCategories(Settings.UserId.Value, Settings.LanguageId, Settings.GlobalTopicId);
                    PopulateSearchViewPager();
                }
            }
            catch (System.Exception ex)
            {
                ShowEmptyState(eTypeEmptyState.Error);
                AppCenterHelper.TrackError(nameof(SearchFragment), nameof(LoadDataAsync), ex);
            }
            finally
            {
                // The overlay is also hidden only by that call. A skipped call or an offline call
                // leaves a running load's overlay in place.
                if (isLoading)
                {
                    _IsRefreshing = false;
                    HideFragmentOverlay();
                }
            }
        }

        public void PopulateSearchViewPager()
        {
            // A new adapter is built on every call. UpdateAdadpterDataSet in the refresh handler
            // therefore acts on the adapter made by the latest load.
            Search_SuggestedTagDeck _SuggestedTagDeck = new Search_SuggestedTagDeck(TabList);

            _Adapter = new SearchTagsDeckAdapter(
                    ChildFragmentManager,
                    _SuggestedTagDeck,
                    _SearchFragment,
                    _MainActivity
            );

            _Pager = _SearchFragment.FindViewById<ViewPager>(Resource.Id.viewpager);
            _Pager.Adapter = _Adapter;
            _Pager.SaveFromParentEnabled = true;

            _TabLayout = _SearchFragment.FindViewById<TabLayout>(Resource.Id.tabs);
            _TabLayout.SetSelectedTabIndicatorColor((int)Colors.Primary);
            // SetupWithViewPager builds the tabs from the adapter's pages and their titles.
            _TabLayout.SetupWithViewPager(_Pager);
            // Starter users get the pager without the tab strip.
            if (Settings.IsStarter)
                _TabLayout.Visibility = ViewStates.Gone;
        }

        private async void _SwipeRefreshLayout_RefreshAsync(object sender, EventArgs e)
        {
            // The Refresh event always passes both sender and args. A direct call with nulls skips
            // showing the indicator but still reloads.
            if (sender != null && e != null)
                _SwipeRefreshLayout.Refreshing = true;
            // Clearing the list and notifying the adapter empties the pages while the new fetch
            // runs. If a load is already in progress, LoadDataAsync fetches nothing and the list
            // stays empty.
            if (TabList != null)
                TabList.Clear();
            if (_Adapter != null)
                _Adapter.NotifyDataSetChanged();
            await LoadDataAsync();
            if (_Adapter != null)
                _Adapter.UpdateAdadpterDataSet(TabList);
            // The indicator stops whether or not the load worked, because LoadDataAsync catches
            // its own errors.
            _SwipeRefreshLayout.Refreshing = false;
        }
    }
}
