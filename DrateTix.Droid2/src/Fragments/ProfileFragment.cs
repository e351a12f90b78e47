/*
 * Shows the signed-in user's profile in a RecyclerView, backed by a single MyProfileObject that
 * holds the user, languages, global topics and privacy policy link. OnActivityCreated runs
 * PopulateProfileRecyclerView, which fills that object through LoadProfileObject, then binds the
 * adapter and wires pull-to-refresh. A refresh swaps in a fresh object, reloads it and hands it to
 * the adapter. LoadProfileObject reports offline and failure states through NoResult and
 * EmptyStateType instead of throwing, and shares the _IsRefreshing flag between the first load and
 * refreshes.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using DrateTix.Core.Helpers;
using DrateTix.Core.Utils;
using DrateTix.Core.ViewModels;
using DrateTix.Droid2.Components;
using DrateTix.ViewModels;
using KBSuite.ApiMobileDTO;

namespace DrateTix.Droid2.Fragments
{
    public class ProfileFragment : BaseFragment
    {
        View _ProfileFragment;
        RecyclerView _ProfileRecyclerView;
        ProfileRecyclerAdapter _ProfileRecyclerAdapter;
        AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout _SwipeRefreshLayout;
        private bool _IsRefreshing;
        public ProfileFragment(MainActivity mainActivity)
        {
            _MainActivity = mainActivity;
            // Created here so LoadProfileObject can assign properties on it without a null check.
            RecyclerObject = new MyProfileObject();
        }
        public MyProfileObject RecyclerObject;
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            AppCenterHelper.TrackEvent("Profile view", "ProfileFragment", "OnCreateView");
            _ProfileFragment = inflater.Inflate(Resource.Layout.fragment_profile, container, false);
            SetViewParent(_ProfileFragment, _MainActivity);
            return _ProfileFragment;
        }

        public override async void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            // OnCreateView has already run by now, so _ProfileFragment is inflated when the views
            // are looked up.
            await PopulateProfileRecyclerView();
        }

        public override void OnStart()
        {
            base.OnStart();
        }
        public async System.Threading.Tasks.Task PopulateProfileRecyclerView()
        {
            // Load Form recyclerObject
            try
            {
                await LoadProfileObject();
                // Built after the load so the adapter starts with filled data. LoadProfileObject
                // catches its own errors, so the catch below mainly covers view lookup and adapter
                // setup.
                _ProfileRecyclerAdapter = new ProfileRecyclerAdapter(RecyclerObject, _MainActivity, _ProfileFragment);
                _ProfileRecyclerView = _ProfileFragment.FindViewById<RecyclerView>(Resource.Id.profile_RecyclerView);
                _ProfileRecyclerView.SetAdapter(_ProfileRecyclerAdapter);
                _ProfileRecyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
                _SwipeRefreshLayout = _ProfileFragment.FindViewById<AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout>(Resource.Id.profile_swipeContainer);
                // The refresh handler is attached only after setup succeeds, so a refresh always
                // has an adapter to update.
                _SwipeRefreshLayout.Refresh += _SwipeRefreshLayout_RefreshAsync;
            }
            catch (Exception ex)
            {
                ShowEmptyState(eTypeEmptyState.Error);
                AppCenterHelper.TrackError(nameof(ProfileFragment), nameof(PopulateProfileRecyclerView), ex);
            }
        }

        private async void _SwipeRefreshLayout_RefreshAsync(object sender, EventArgs e)
        {
            _SwipeRefreshLayout.Refreshing = true;
            if (RecyclerObject != null)
            {
                // A fresh object clears values from the previous load, such as NoResult and
                // EmptyStateType, before reloading.
                RecyclerObject = new MyProfileObject();
            }
            await LoadProfileObject();
            // The adapter still holds the old instance, so the new one must be passed in
            // explicitly.
            _ProfileRecyclerAdapter.UpdateData(RecyclerObject);
            _SwipeRefreshLayout.Refreshing = false;
        }

        public async System.Threading.Tasks.Task LoadProfileObject()
        {
            bool isLoading = false;
            try
            {
                if (ConnectivityTest.CheckConnection())
                {
                    // Guards against overlapping loads, such as a pull-to-refresh during the first
                    // load. A call that finds a load in progress returns without fetching, so
                    // RecyclerObject keeps whatever it already holds, and leaves the flag and
                    // overlay to that load.
                    if (_IsRefreshing == false) {
                        _IsRefreshing = isLoading = true;
                        ShowFragmentOverlay();
                        HideEmptyState();
                        // Reading Value on a UserId that has no value throws. The catch below
                        // turns this into the Error empty state.
                        RecyclerObject.User = await Api.GetClient<DataAccess.ApiClientUser>().GetUser(Settings.UserId.Value);
                        RecyclerObject.Languages = await Api.GetClient<DataAccess.ApiClientMain>().GetLanguages();
                        var mvm = new MainViewModel();
                        RecyclerObject.GlobalTopics = await mvm.GetUserGlobalTopicList(true);
                        RecyclerObject.PrivacyPolicyLink = await Api.GetClient<DataAccess.ApiClientMain>().GetPrivacyPolicyLink(Settings.LanguageId);
                        // NoResult is cleared only after every fetch succeeds. A failure partway
                        // through leaves the earlier assignments in place and sets NoResult in the
                        // catch.
                        RecyclerObject.NoResult = false;
                    }
                }
                else
                {
                    // Offline, nothing is fetched. Any data already in the object stays, with the
                    // empty-state flags set over it.
                    RecyclerObject.NoResult = true;
                    RecyclerObject.EmptyStateType = eTypeEmptyState.NoInternetConnection;
                }
            }
            catch (Exception ex)
            {
                AppCenterHelper.TrackError(nameof(ProfileFragment), nameof(LoadProfileObject), ex);
                RecyclerObject.NoResult = true;
                RecyclerObject.EmptyStateType = eTypeEmptyState.Error;
            }
            finally {
                // Only the call that started the load clears the flag and hides its overlay.
                if (isLoading) {
                    _IsRefreshing = false;
                    HideFragmentOverlay();
                }
            }
        }

        public void ScrollToTop()
        {
            // The field stays null until PopulateProfileRecyclerView has found the view.
            if (this._ProfileRecyclerView != null)
            this._ProfileRecyclerView.SmoothScrollToPosition(0);
        }
    }
}
