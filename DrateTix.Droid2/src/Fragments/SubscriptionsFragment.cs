using Android.Views;
using DrateTix.Core.Helpers;
using System.Threading.Tasks;
using System.Collections.Generic;
using DrateTix.DataAccess;
using KBSuite.ApiMobileDTO;
using System;
using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using Android.OS;
using DrateTix.Core.Utils;
using DrateTix.Droid2.Components;
using DrateTix.Core.Translations;
using DrateTix.Core.ViewModels;

namespace DrateTix.Droid2.Fragments
{
    /// <summary>
    /// Subscriptions screen: loads the user's subscriptions for the current global topic, then
    /// wires the list, pull to refresh and swipe to delete.
    /// </summary>
    public class SubscriptionsFragment : BaseFragment    
    {
        #region Componenets

            private View _Fragment;
            private SubscriptionsRecyclerObject _Subscriptions;
            private RecyclerView _SubscriptionsRecyclerView;
            private SubscriptionsAdapter _SubscriptionsAdapter;
            private SwipeRefreshLayout _SwipeRefreshLayout;
            /// <summary>
            /// Guards against a second load starting while one is running; the load that set it
            /// resets it in its finally block.
            /// </summary>
            private bool _IsRefreshing = false;

        #endregion

        public SubscriptionsFragment(MainActivity mainActivity) : base()
        {
            _MainActivity = mainActivity;
            _Subscriptions = new SubscriptionsRecyclerObject();
        }

        #region Initialisation
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            AppCenterHelper.TrackEvent("Subscriptions view", "SubscriptionsFragment", "OnCreateView");
            _Fragment = inflater.Inflate(Resource.Layout.subscriptions_fragment, container, false);
            SetViewParent(_Fragment, _MainActivity);

            return _Fragment;
        }

        public async override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            //The load datas of the subscription and populate the reclylerview
            await SetSubscriptionsRecycler();
        }
        #endregion

        #region Population de Subscription
        /// Méthode de remplissage de la vue des abonnements
        public async Task SetSubscriptionsRecycler()
        {
            // Any failure while loading or wiring the views is logged and replaced by the
            // technical error empty state.
            try 
            {
                //Load list of subscription
                await LoadDataForSubscriptionsAsync();
                //Init Recyclerview
                _SubscriptionsRecyclerView = _Fragment.FindViewById<RecyclerView>(Resource.Id.subscriptionsRecyclerView);
                _SubscriptionsAdapter = new SubscriptionsAdapter(_Subscriptions, _MainActivity, this);
                _SubscriptionsRecyclerView.SetAdapter(_SubscriptionsAdapter);
                _SubscriptionsRecyclerView.SetLayoutManager(new LinearLayoutManager(_MainActivity));
                //Swipe refresh
                _SwipeRefreshLayout = _Fragment.FindViewById<SwipeRefreshLayout>(Resource.Id.subscriptionsSwipeRefreshLayout);
                // The handler is added each time this method runs, so calling it again would
                // attach the refresh handler twice.
                _SwipeRefreshLayout.Refresh += _SwipeRefreshLayout_RefreshAsync;
                //Add swipe left event on subcription view 
                var deleteSubscriptionSwipe = new DeleteSubscriptionSwipe(this, Texts.Delete, startSwipeIndex: 2);
                // The swipe starts at index 2 because positions 0 and 1 are the header and the
                // section title, which must not be swiped.
                ItemTouchHelper deleteSubscriptionItemTouchHelper = new ItemTouchHelper(deleteSubscriptionSwipe);        
                deleteSubscriptionItemTouchHelper.AttachToRecyclerView(_SubscriptionsRecyclerView);
            }
            catch (System.Exception ex)
            {
                AppCenterHelper.TrackError("SubscriptionsFragment", "SetSubscriptionsRecycler", ex);
                ShowEmptyState(eTypeEmptyState.Error);
            }
        }

        /// Methode to get subscription datas and put it in the object
        public async Task LoadDataForSubscriptionsAsync()
        {
            bool isLoading = false;
            try        
            {
                // The overlay is hidden in the finally block, so it also goes away on the
                // no-internet return and on errors, unless another call's load still runs.
                ShowFragmentOverlay();
                //If the user don't have internet
                if (!ConnectivityTest.CheckConnection())
                {
                    // Offline leaves the current list as it is and shows the no-internet state,
                    // since NoResult makes the adapter draw only the empty state.
                    _Subscriptions.EmptyStateType = eTypeEmptyState.NoInternetConnection;
                    _Subscriptions.NoResult = true;
                    return;
                }

                // If a load is already running, this call returns without fetching and leaves the
                // data unchanged.
                if (!_IsRefreshing)
                {
                    _IsRefreshing = isLoading = true;
                    //Get the subscription
                    _Subscriptions.List = await Api.GetClient<ApiClientSubscription>().GetSubscriptions(Settings.UserId.Value, Settings.LanguageId, Settings.GlobalTopicId);
                    //Test if there is any subscription available for the user on current global topic
                    if (_Subscriptions.List.Count > 0)
                    {
                        // NoResult decides the row layout in the adapter: false means a header, a
                        // section and one row per subscription.
                        _Subscriptions.NoResult = false; 
                    }
                    else //Test to set the empty state of the subscriptions
                    {
                        _Subscriptions.NoResult = true;
                        _Subscriptions.EmptyStateType = eTypeEmptyState.NoSubscriptionFound;
                    }
                }
            }
            catch (System.Exception ex)
            {
                AppCenterHelper.TrackError("SubscriptionsFragment", "LoadDataForSubscriptionsAsync", ex);
                // Any API failure is shown as a technical error rather than an empty list.
                _Subscriptions.EmptyStateType = eTypeEmptyState.Error;
                _Subscriptions.NoResult = true;
            }
            finally
            {
                if (isLoading)
                {
                    _IsRefreshing = false;
                }
                if (!_IsRefreshing)
                {
                    HideFragmentOverlay();
                }
            }
        }

        /// Behavior for the swipe refresh layout
        public async void _SwipeRefreshLayout_RefreshAsync(object sender, System.EventArgs e)
        {
            // Clearing the list before the reload means a failed or offline reload ends with an
            // empty list shown behind the empty state.
            _SwipeRefreshLayout.Refreshing = true;
            //Clean the actual subscriptions list
            if (_Subscriptions?.List != null)
            {
                _Subscriptions.List.Clear();
                _SubscriptionsAdapter.NotifyDataSetChanged();
            }
            //Reload the subscriptions from server
            await LoadDataForSubscriptionsAsync();
            //Update the layout
            _SubscriptionsAdapter.UpdateData(_Subscriptions);
            // Refreshing is switched off only after the adapter has the new data, so the spinner
            // covers the whole reload.
            _SwipeRefreshLayout.Refreshing = false;
        }
        #endregion
    }
}
