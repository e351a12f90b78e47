using Android.OS;
using Android.Views;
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

namespace DrateTix.Droid2.Fragments
{
    /// <summary>
    /// One level of the content menu. The root level has no parent menu fragment and refreshes
    /// itself; deeper levels pass the refresh to the parent menu fragment.
    /// </summary>
    public class MenuItemFragment : BaseFragment
    {
        #region Componenets
        public GeneralMenuFragment _GeneralMenuFragment;
        public MenuItem _MenuItem;
        private MenuLevel _MenuLevel;
        public MenuItemRecyclerObject MenuItemRecyclerObject;
        public View _MenuItemFragment;
        public SwipeRefreshLayout _SwipeRefreshLayout;
        public RecyclerView _MenuItemRecyclerView;
        public MenuItemRecyclerAdapter _MenuItemRecyclerAdapter;
        public bool _IsRefreshing = false;
        public bool _WithoutBackBtn = false;
        #endregion

        public MenuItemFragment(MainActivity mainActivity, MenuItem menuItem, bool withoutBackBtn = false, GeneralMenuFragment generalMenuFragment = null) 
        {
            _MainActivity = mainActivity;
            _MenuItem = menuItem;
            _GeneralMenuFragment = generalMenuFragment;
            this.MenuItemRecyclerObject = new MenuItemRecyclerObject() 
            {
                CurentItem = menuItem,
                WithoutBackBtn = withoutBackBtn
            };
        }

        #region Initialisation
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            AppCenterHelper.TrackEvent("Menu Item View", "MenuItemFragment", "OnCreateView");
            _MenuItemFragment = inflater.Inflate(Resource.Layout.menuItem_fragment, container, false);
            SetViewParent(_MenuItemFragment, _MainActivity);

            return _MenuItemFragment;
        }

        public async override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            //Load Datas and then populate all the layout
            await PopulateMenuItemView();
        }
        #endregion

        #region Population du GeneralMenu
        /// Method to populate the generalmenu view
        public async System.Threading.Tasks.Task PopulateMenuItemView()
        {
            try
            {
                //Load datas
                await LoadMenuItemObject();
                //Recycler
                _MenuItemRecyclerAdapter = new MenuItemRecyclerAdapter(this.MenuItemRecyclerObject, _MainActivity, _MenuItemFragment);
                _MenuItemRecyclerView = _MenuItemFragment.FindViewById<RecyclerView>(Resource.Id.menuItemRecylerView);
                _MenuItemRecyclerView.SetAdapter(_MenuItemRecyclerAdapter);
                _MenuItemRecyclerView.SetLayoutManager(new LinearLayoutManager(this.Activity));
                //Swipe and fresh
                _SwipeRefreshLayout = null;
                _SwipeRefreshLayout = _MenuItemFragment.FindViewById<SwipeRefreshLayout>(Resource.Id.menuItemSwipeRefreshLayout);
                // Removing before adding keeps a single handler when this method runs more than
                // once.
                _SwipeRefreshLayout.Refresh -= _SwipeRefreshLayout_RefreshAsync;
                _SwipeRefreshLayout.Refresh += _SwipeRefreshLayout_RefreshAsync;
            }
            catch (System.Exception ex)
            {
                AppCenterHelper.TrackError("MenuItemFragment", "PopulateMenuItemView", ex);
                ShowEmptyState(eTypeEmptyState.Error);
            }
        }

        /// Method to load the data and put it in the object
        public async System.Threading.Tasks.Task LoadMenuItemObject()
        {
            bool isLoading = false;
            try
            {
                //Test internet connexion 
                if (!ConnectivityTest.CheckConnection())
                {
                    // The offline check comes before the overlay is shown, so returning here skips
                    // showing it.
                    MenuItemRecyclerObject.NoResult = true;
                    MenuItemRecyclerObject.EmptyStateType = eTypeEmptyState.NoInternetConnection;
                    return;
                }

                //Default state
                ShowFragmentOverlay();
                HideEmptyState();

                // If a load is already running, this call returns without fetching, so MenuLevel
                // keeps its old value, and leaves the flag and overlay to that load.
                if (!_IsRefreshing)
                {
                    _IsRefreshing = isLoading = true;
                    //Get the datas
                    _MenuLevel = await Api.GetClient<ApiClientMenu>().GetMenuLevel(_MenuItem.Type, _MenuItem.Id, _MenuItem.HierarchicalId, Settings.UserId.Value, Settings.LanguageId, Settings.GlobalTopicId);
                    //Test if there is a menu level
                    if (_MenuLevel != null)
                    {
                        MenuItemRecyclerObject.MenuLevel = _MenuLevel;
                        MenuItemRecyclerObject.NoResult = false;
                        MenuItemRecyclerObject.CurentItem = _MenuItem;
                    }
                    else
                    {
                        // A null level chooses the empty state by item type: page, post list, or
                        // general content for tags and other types.
                        MenuItemRecyclerObject.NoResult = true;
                        //We Set the state depending on the item type
                        switch (_MenuItem.Type)
                        {
                            case eMenuItemType.Page:
                                MenuItemRecyclerObject.EmptyStateType = eTypeEmptyState.NoCategoryFound;
                                break;
                            case eMenuItemType.PostList:
                                MenuItemRecyclerObject.EmptyStateType = eTypeEmptyState.NoPostListFound;
                                break;
                            case eMenuItemType.Tag:
                            default:
                                MenuItemRecyclerObject.EmptyStateType = eTypeEmptyState.NoTagFound;
                                break;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                MenuItemRecyclerObject.NoResult = true;
                MenuItemRecyclerObject.EmptyStateType = eTypeEmptyState.Error;
                AppCenterHelper.TrackError("MenuItemFragment", "LoadMenuItemObject", ex);
            }
            finally
            {
                if (isLoading)
                {
                    _IsRefreshing = false;
                    HideFragmentOverlay();
                }
            }
        }

        /// Method which make the refresh behavior
        public async void _SwipeRefreshLayout_RefreshAsync(object sender, System.EventArgs e)
        {

            //if generaleMenuFragment == null, then the current Fragment is for @First Level
            //otherwise, its fragment for level +1-> Build GeneralMenu Fragment.

            if (_GeneralMenuFragment == null)
            {
                //Refresh for @First level menu
                //Set starting value for refreshing.
                _SwipeRefreshLayout.Refreshing = true;
                // MenuLevel starts as an empty level and a load replaces it only with a loaded
                // one, so it is never null here.
                if (this.MenuItemRecyclerObject.MenuLevel.Children != null)
                {
                    //Wipe current data
                    this.MenuItemRecyclerObject.MenuLevel.Children.Clear();
                    _MenuItemRecyclerAdapter.NotifyDataSetChanged();
                }
                //Load @First level menu from the Web Site
                await LoadMenuItemObject();
                //Update Recycler
                _MenuItemRecyclerAdapter.UpdateDataSet(this.MenuItemRecyclerObject);
                //Set end value for refreshing.
                _SwipeRefreshLayout.Refreshing = false;
            }
            else
            {
                //Refresh any menu Level stuff greater than @First Level
                //Set starting value for refreshing.
                _SwipeRefreshLayout.Refreshing = true;
                // This call is not awaited, so the spinner is switched off at once while the
                // parent menu fragment reloads.
                _GeneralMenuFragment._SwipeRefreshLayout_RefreshAsync(null, null);
                //Set end value for refreshing.
                _SwipeRefreshLayout.Refreshing = false;
            }
        }

        /// Methode used to call the ScrollToPosition methode of the recyclerView
        public void ScrollToTop()
        {
            if (_MenuItemRecyclerView != null)
            {
                // Position 0 is the top row, so this scrolls back to the top of the menu.
                _MenuItemRecyclerView.SmoothScrollToPosition(0);
            }
        }
        #endregion
    }
}
