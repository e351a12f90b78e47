/*
 * Hosts the opened-search screen. On creation it inflates its layout and opens the keyboard. After
 * the activity is created, it loads search suggestions and only then builds the list adapter and
 * hooks up pull-to-refresh. Every load goes through LoadDataForOpenedSearchAsync, which may
 * replace Data with a new empty-state object, so refreshes hand the resulting object to the
 * adapter instead of relying on a shared reference. The refresh handler is reused for
 * pull-to-refresh, for a panel shown again with changed suggestions, and by the adapter after
 * history is cleared.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using DrateTix.Core.Helpers;
using DrateTix.Core.Translations;
using DrateTix.Core.Utils;
using DrateTix.Core.ViewModels;
using DrateTix.DataAccess;
using DrateTix.Droid2.Components;
using KBSuite.ApiMobileDTO;
using Xamarin.Essentials;

namespace DrateTix.Droid2.Fragments
{
    public class SearchOpenedFragment : BaseFragment
    {
        private View _Fragment;
        /// <summary>
        /// Starts as an object with two empty suggestion lists, and each load fills or replaces it.
        /// </summary>
        public SearchOpenedRecyclerObject Data;
        private RecyclerView _RecyclerView;
        private SearchOpendAdapter _RecyclerAdapter;
        private SwipeRefreshLayout _SwipeRefreshLayout;

        public SearchOpenedFragment(MainActivity mainActivity)
        {
            _MainActivity = mainActivity;
            Data = new SearchOpenedRecyclerObject();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            AppCenterHelper.TrackEvent("Opened Search", "SearchOpenedFragment", "OnCreate");


            _Fragment = inflater.Inflate(Resource.Layout.search_Opened, container, false);

            ShowKeyboard();

            SetViewParent(_Fragment, _MainActivity);

            return _Fragment;
        }

        public override async void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            await PopulateRecycler();
        }

        /// <summary>
        /// When the panel is shown again, it refetches the suggestions and reloads only if they
        /// changed. Before the first load has wired the list and the refresh layout, that load
        /// brings the suggestions and nothing is refetched.
        /// </summary>
        public override async void OnHiddenChanged(bool hidden)
        {
            base.OnHiddenChanged(hidden);

            if (!hidden && _SwipeRefreshLayout != null)
            {
                bool needToReload = await NeedToRelaodSearchOpened();

                if (needToReload)
                {
                    _SwipeRefreshLayout_RefreshAsync(null, null);
                }
            }
        }

        public async Task PopulateRecycler()
        {
            // Loading first means the adapter is created with the loaded data and its first bind
            // already shows it.
            await LoadDataForOpenedSearchAsync();

            _RecyclerView = _Fragment.FindViewById<RecyclerView>(Resource.Id.SearchOpened_Recycler);
            _RecyclerAdapter = new SearchOpendAdapter(Data, _MainActivity, this);

            _RecyclerView.SetAdapter(_RecyclerAdapter);
            _RecyclerView.SetLayoutManager(new LinearLayoutManager(Activity));

            _SwipeRefreshLayout = _Fragment.FindViewById<SwipeRefreshLayout>(Resource.Id.swipeRefreshLayout);
            _SwipeRefreshLayout.Refresh += _SwipeRefreshLayout_RefreshAsync;

        }

        /// <summary>
        /// Leaves its result in Data. Being offline gives a no-connection state, two missing or
        /// empty lists give a no-search-found state, and an exception gives an error state;
        /// otherwise Data keeps the fetched suggestions with NoResult cleared. The overlay is
        /// hidden in finally, including after the early return and in the offline branch, where it
        /// was never shown.
        /// </summary>
        public async Task LoadDataForOpenedSearchAsync()
        {
            try
            {
                if (!ConnectivityTest.CheckConnection())
                {
                    Data = new SearchOpenedRecyclerObject() { NoResult = true, EmptyStateType = eTypeEmptyState.NoInternetConnection };
                }
                else
                {

                    ShowFragmentOverlay();

                    // Written into the current Data, which is either the constructor's object or
                    // the fresh one the refresh handler just created.
                    Data.Search = await Api.GetClient<ApiClientSearch>().GetSearchSuggestions(Settings.UserId.Value , Settings.GlobalTopicId, 6);

                    if ((Data.Search.PopularSearches == null || Data.Search.PopularSearches.Count == 0)
                        && (Data.Search.UserLastSearches == null || Data.Search.UserLastSearches.Count == 0))
                    {
                        Data = new SearchOpenedRecyclerObject() { NoResult = true, EmptyStateType = eTypeEmptyState.NoSearchFound };
                        return;
                    }

                    Data.NoResult = false;
                }
            }
            catch (Exception ex)
            {
                AppCenterHelper.TrackError("SearchOpenedFragment", "LoadDataForOpenedSearchAsync", ex);
                Data = new SearchOpenedRecyclerObject() { NoResult = true, EmptyStateType = eTypeEmptyState.Error };
            }
            finally
            {
                HideFragmentOverlay();
            }
        }

        /// <summary>
        /// Callable with null arguments, and it sets the spinner itself so programmatic calls also
        /// show it. Data is reset before loading so nothing from the previous result carries over.
        /// The adapter then receives whatever object the load left, which may be a different one
        /// created for an empty state.
        /// </summary>
        public async void _SwipeRefreshLayout_RefreshAsync(object sender, EventArgs e)
        {
            _SwipeRefreshLayout.Refreshing = true;
            if (Data != null)
            {
                Data = new SearchOpenedRecyclerObject();
            }
            await LoadDataForOpenedSearchAsync();
            _RecyclerAdapter.UpdateAdapterData(Data);
            _SwipeRefreshLayout.Refreshing = false;
        }

        /// <summary>
        /// Uses the root view inflated in OnCreateView, so it must run after _Fragment is set; it
        /// both requests the soft input for that view and toggles it forced.
        /// </summary>
        public void ShowKeyboard()
        {
            InputMethodManager InputMethodManager = _MainActivity.GetSystemService(Context.InputMethodService) as InputMethodManager;
            InputMethodManager.ShowSoftInput(_Fragment, ShowFlags.Forced);
            InputMethodManager.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.ImplicitOnly);
        }
        /// <summary>
        /// Relies on the fragment's root view for the window token, so it needs the view inflated
        /// in OnCreateView.
        /// </summary>
        public void HideKeyboard()
        {
            InputMethodManager InputMethodManager = _MainActivity.GetSystemService(Context.InputMethodService) as InputMethodManager;
            InputMethodManager.HideSoftInputFromWindow(_Fragment.WindowToken, HideSoftInputFlags.None);
        }

        /// <summary>
        /// Returns true only when fresh suggestions differ from what Data holds or Data has no
        /// suggestions object. Being offline, a null response or an exception yields false, so the
        /// current list stays. SequenceEqual compares in order, so the same searches reordered
        /// count as a change. The recent lists are compared only when the popular lists match.
        /// </summary>
        public async Task<bool> NeedToRelaodSearchOpened()
        {

            if (!ConnectivityTest.CheckConnection())
            {
                return false;
            }

            try
            {
                var result = await Api.GetClient<ApiClientSearch>().GetSearchSuggestions(Settings.UserId.Value, Settings.GlobalTopicId, 6);

                if (result == null)
                {
                    return false;
                }

                if (Data?.Search != null)
                {
                    bool isPopularSearhesTheSame = Data.Search.PopularSearches.SequenceEqual(result.PopularSearches);
                    bool isUserLastSearchTheSame = isPopularSearhesTheSame && Data.Search.UserLastSearches.SequenceEqual(result.UserLastSearches);

                    if (!isPopularSearhesTheSame || !isUserLastSearchTheSame)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                AppCenterHelper.TrackError("SearchOpenedFragment", "NeedToRelaodSearchOpened", ex);
                return false;
            }

        }

    }
}
