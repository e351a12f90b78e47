/*
 * Shows the user's home thematics in a list with pull to refresh and a left-swipe helper labelled
 * with the HideTheme text. OnActivityCreated runs SetHomePageRecycler, which loads the thematics
 * from the API into the shared HomePagConfigRecyclerObject and then wires the RecyclerView,
 * adapter and refresh handler. Each load ends by attaching or disabling the swipe helper according
 * to NoResult. A pull to refresh clears the list, reloads it and hands the object to the adapter,
 * while a busy flag keeps loads from overlapping.
 */
using Android.OS;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using DrateTix.Core.Helpers;
using DrateTix.Core.Translations;
using DrateTix.Core.Utils;
using DrateTix.Core.ViewModels;
using DrateTix.DataAccess;
using DrateTix.Droid2.Components;
using KBSuite.ApiMobileDTO;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace DrateTix.Droid2.Fragments
{
    public class HomePageConfigFragment : BaseFragment
    {
        View _Fragment;
        HomePagConfigRecyclerObject _HomeThematicsObject;
        RecyclerView _HomePageConfigRecyclerView;
        HomePageConfigAdapter _HomePageConfigAdapter;
        SwipeRefreshLayout _SwipeRefreshLayout;
        /// <summary>
        /// Set only by the load that fetches; a load started meanwhile skips the fetch but still
        /// runs the swipe setup in its finally.
        /// </summary>
        bool _IsRefreshing = false;
        DeleteHomeThemeSwipe _SwipeController;
        ItemTouchHelper _ItemTouchhelper;

        public HomePageConfigFragment(MainActivity mainActivity)
        {
            _MainActivity = mainActivity;
            _HomeThematicsObject = new HomePagConfigRecyclerObject();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            AppCenterHelper.TrackEvent("Home page config view", nameof(HomePageConfigFragment), nameof(OnCreateView));
            _Fragment = inflater.Inflate(Resource.Layout.home_page_config, container, false);
            SetViewParent(_Fragment, _MainActivity);
            return _Fragment;
        }

        public override async void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            await SetHomePageRecycler();
        }

        public async Task SetHomePageRecycler()
        {
            try
            {
                // Load data
                await LoadDataForHomePageConfigAsync();

                // Set It
                _HomePageConfigRecyclerView = _Fragment.FindViewById<RecyclerView>(Resource.Id.HomePagconfigRecyclerView);
                _HomePageConfigAdapter = new HomePageConfigAdapter(_HomeThematicsObject, _MainActivity);
                _HomePageConfigRecyclerView.SetAdapter(_HomePageConfigAdapter);
                _HomePageConfigRecyclerView.SetLayoutManager(new LinearLayoutManager(_MainActivity));

                // Pull to Refresh
                _SwipeRefreshLayout = _Fragment.FindViewById<SwipeRefreshLayout>(Resource.Id.HomePagconfigswipeRefreshLayout);
                _SwipeRefreshLayout.Refresh += _SwipeRefreshLayout_RefreshAsync;

                // On first load the load's finally has already built the swipe helper, but before
                // the RecyclerView was found, so it was attached to null; this call rebuilds it on
                // the real list.
                if (!_HomeThematicsObject.NoResult)
                {
                    // Init Delete Home Theme item by left swipe
                    InitDeleteHomeThemeSwipe();
                }

            }
            catch (Exception ex)
            {
                AppCenterHelper.TrackError(nameof(HomePageConfigFragment), nameof(SetHomePageRecycler), ex);
                // Errors while wiring views show the fragment's error state; errors inside the
                // load are caught there and only set NoResult.
                ShowEmptyState(eTypeEmptyState.Error);
            }
        }

        public async Task LoadDataForHomePageConfigAsync()
        {
            bool isLoading = false;
            try
            {
                // Without a connection the API is not called, and returning inside try still runs
                // the finally, which disables the swipe.
                if (!ConnectivityTest.CheckConnection())
                {
                    _HomeThematicsObject.NoResult = true;
                    _HomeThematicsObject.EmptyStateType = eTypeEmptyState.NoInternetConnection;
                    return;
                }

                // Refreshing
                if (!_IsRefreshing)
                {
                    // Show Fragment overlay
                    ShowFragmentOverlay();

                    // Sets it to true
                    _IsRefreshing = isLoading = true;

                    // Settings.UserId is nullable and .Value throws when it has no value, which
                    // the catch turns into the Error empty state.
                    _HomeThematicsObject.Thematics = await Api.GetClient<ApiClientHomeThematic>().GetHomeThematics(Settings.UserId.Value, Settings.LanguageId, Settings.GlobalTopicId);

                    // No Menu items
                    if (_HomeThematicsObject.Thematics.Count == 0)
                    {
                        // An empty reply becomes a no-result state rather than an empty list, and
                        // this return still passes through the finally.
                        _HomeThematicsObject.NoResult = true;
                        _HomeThematicsObject.EmptyStateType = eTypeEmptyState.NoThemeFound;
                        return;
                    }

                    _HomeThematicsObject.NoResult = false;
                }
            }
            catch (Exception ex)
            {
                AppCenterHelper.TrackError(nameof(HomePageConfigFragment), nameof(LoadDataForHomePageConfigAsync), ex);
                _HomeThematicsObject.NoResult = true;
                _HomeThematicsObject.EmptyStateType = eTypeEmptyState.Error;
                return;
            }
            finally
            {
                // Only the call that set it sets it to false and hides the overlay
                if (isLoading)
                {
                    _IsRefreshing = false;
                    HideFragmentOverlay();
                }

                // Runs on every call, including early returns and calls that skipped the fetch, so
                // the swipe follows whatever NoResult now holds.
                if (_HomeThematicsObject.NoResult)
                {
                    // Detach the delete swipe
                    DetachDeleteHomeThemeSwipe();
                }
                else
                {
                    // Init Delete Home Theme item by left swipe
                    InitDeleteHomeThemeSwipe();
                }
            }
        }

        /// <summary>
        /// Each call detaches the previous helper, then creates a new one and attaches it; swipes
        /// work only on left swipes.
        /// </summary>
        public void InitDeleteHomeThemeSwipe()
        {
            _ItemTouchhelper?.AttachToRecyclerView(null);
            _SwipeController = new DeleteHomeThemeSwipe(this, Texts.HideTheme, ItemTouchHelper.Left);
            // A new controller starts enabled, which also undoes an earlier
            // DetachDeleteHomeThemeSwipe that disabled the old one.
            _SwipeController.EnableSwipe();
            _ItemTouchhelper = new ItemTouchHelper(_SwipeController);
            _ItemTouchhelper.AttachToRecyclerView(_HomePageConfigRecyclerView);
        }

        public void DetachDeleteHomeThemeSwipe()
        {
            // Only the controller is disabled; its ItemTouchHelper stays attached until
            // InitDeleteHomeThemeSwipe replaces both.
            if (_SwipeController != null)
                _SwipeController.DisableSwipe();
        }

        public async void _SwipeRefreshLayout_RefreshAsync(object sender, EventArgs e)
        {
            _SwipeRefreshLayout.Refreshing = true;

            // For starter users the list is not reloaded; the spinner is just turned off.
            if (!Settings.IsStarter)
            {
                // Reset parameters
                if (_HomeThematicsObject != null)
                    _HomeThematicsObject.Thematics.Clear();
                // Clearing and notifying first empties the list on screen while the reload runs.
                _HomePageConfigAdapter.NotifyDataSetChanged();

                // Load data
                await LoadDataForHomePageConfigAsync();

                // Refresh data
                _HomePageConfigAdapter.UpdateData(_HomeThematicsObject);
            }

            // Turned off in both branches, after UpdateData has given the adapter the reloaded
            // object.
            _SwipeRefreshLayout.Refreshing = false;
        }
    }
}
