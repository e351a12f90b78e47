/*
 * Shows the user's top-level menu in one of two ways: as a single embedded menu item, or as a list
 * or two-column grid of items with pull-to-refresh. SetGeneralMenuView drives the flow.
 * LoadMenuItems fetches the items and sets SingleMenuItem, SetGeneralMenuSubviewsVisibility
 * switches between the swipe-refresh area and the single-item layout, and then either a
 * MenuItemFragment fills the single-item layout or one of the two adapters is bound. Each adapter
 * is handed the _MenuItems list it is constructed with as its own data, so clearing that list
 * changes what it shows. When the fragment becomes visible again, IfCategoriesChanged compares a
 * fresh fetch with the held items to choose between a full rebuild, a refresh, or nothing.
 */
using Android.Content;
using Android.OS;
using AndroidX.SwipeRefreshLayout.Widget;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using DrateTix.Core.Helpers;
using DrateTix.Core.Translations;
using DrateTix.Core.Utils;
using DrateTix.DataAccess;
using DrateTix.Droid2.Components;
using DrateTix.Droid2.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DrateTix.Droid2.Fragments
{
    /// <summary>
    /// Must be built with the hosting MainActivity, which goes into the inherited _MainActivity
    /// field and supplies assets, navigation and the fragment manager used below.
    /// </summary>
    public class GeneralMenuFragment: BaseFragment
    {
        // Starts empty, so the adapters bind an empty menu when the first load fails.
        private List<KBSuite.ApiMobileDTO.MenuItem> _MenuItems = new List<KBSuite.ApiMobileDTO.MenuItem>();
      
        private KBSuite.ApiMobileDTO.MenuLevel _MenuLevel;
        /// <summary>
        /// True when the server says the appearance menu serves as the general menu. It selects the
        /// list layout over the grid and turns off single-item mode. It is fetched only for
        /// non-starter users, so for starters it keeps its earlier value, false at first.
        /// </summary>
        private bool _isAppearanceMenuSetAsGeneralMenu;
        /// <summary>
        /// Root view inflated in OnCreateView; every FindViewById in this fragment and in both
        /// adapters searches under it.
        /// </summary>
        private View _GeneralMenuFragment;
        private RecyclerView _GeneralMenuRecyclerView;
        private GeneralMenuRecyclerAdapter _GeneralMenuRecyclerAdapter;
        private GeneralMenuListRecyclerAdapter _GeneralMenuListRecyclerAdapter;
        private SwipeRefreshLayout _SwipeRefreshLayout;
        private bool _IsRefreshing;
        /// <summary>
        /// Set by LoadMenuItems and reset to false at the start of each load; true only when
        /// exactly one item came back and the appearance flag is false.
        /// </summary>
        private bool SingleMenuItem;
        /// <summary>
        /// Child fragment that renders the single item inside this fragment's layout; it stays null
        /// until SetSingleMenuItem runs.
        /// </summary>
        private MenuItemFragment SingleMenuItemFragment;
        private string _MenuGeneralLabel;

        public GeneralMenuFragment(MainActivity mainActivity)
        {
            _MainActivity = mainActivity;

        }
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            AppCenterHelper.TrackEvent("General Menu view", nameof(GeneralMenuFragment), nameof(OnCreateView));
            // attachToRoot is false because the fragment manager attaches the returned view to the
            // container itself.
            _GeneralMenuFragment = inflater.Inflate(Resource.Layout.GeneralMenu, container, false);
            SetViewParent(_GeneralMenuFragment, _MainActivity);
            return _GeneralMenuFragment;

        }
        /// <summary>
        /// This is async void because it overrides a lifecycle method; SetGeneralMenuView catches
        /// its own exceptions, so none escapes from here.
        /// </summary>
        public async override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

          
            await SetGeneralMenuView();
        }

        /// <summary>
        /// Builds the whole screen: load, toggle subviews, then fill either the single item or the
        /// multi-item header and list. Any exception from these steps is tracked and shown as the
        /// error empty state.
        /// </summary>
        public async Task SetGeneralMenuView()
        {
            try
            {
                await LoadMenuItems();
                // Visibility has to be set after the load, because it depends on the
                // SingleMenuItem value that LoadMenuItems decides.
                SetGeneralMenuSubviewsVisibility(SingleMenuItem);
                if (SingleMenuItem)
                {
                    await SetSingleMenuItem();
                }
                else
                {
                    // Runs synchronously despite its name; it binds an adapter to whatever
                    // _MenuItems holds now.
                    SetMultipleMenuItemsAsync();
                }
            }
            catch (Exception e)
            {
                AppCenterHelper.TrackError(nameof(GeneralMenuFragment), nameof(SetGeneralMenuView), e);
                ShowEmptyState(DrateTix.Core.ViewModels.eTypeEmptyState.Error);

            }           
        }
        /// <summary>
        /// Fetches the menu into _MenuItems and decides SingleMenuItem. With no connection the list
        /// is replaced by an empty one. If a request throws, the previous list is kept and the
        /// error state is shown. If a load is already running, it returns without touching the
        /// list.
        /// </summary>
        private async Task LoadMenuItems()
        {
            bool isLoading = false;
            try
            {
                HideEmptyState();
                // Reset before any early return, so a skipped or failed load falls back to the
                // multi-item layout.
                SingleMenuItem = false;

                if (!ConnectivityTest.CheckConnection())
                {
                    _MenuItems = new List<KBSuite.ApiMobileDTO.MenuItem>();
                    ShowEmptyState(DrateTix.Core.ViewModels.eTypeEmptyState.NoInternetConnection);
                  
                    return;
                }

                // Guards against overlapping loads; the call that set the flag clears it in
                // finally, so a failed request does not block later loads.
                if (!_IsRefreshing)
                {
                    ShowFragmentOverlay();
                    _IsRefreshing = isLoading = true;
                    if (!Settings.IsStarter)
                    _isAppearanceMenuSetAsGeneralMenu = await Api.GetClient<ApiClientMain>().IsAppearanceMenuSetAsGeneralMenu(Settings.UserId.Value, Settings.GlobalTopicId);
                    // A null response becomes an empty list, so after a successful fetch callers
                    // can count and index _MenuItems without null checks.
                    _MenuItems= await Api.GetClient<ApiClientMenu>().GetMenu(Settings.UserId.Value, Settings.LanguageId, Settings.GlobalTopicId) ?? new List<KBSuite.ApiMobileDTO.MenuItem>();
                    // An empty menu reuses the no-connection empty state, and the bound adapters
                    // show no rows.
                    if (_MenuItems == null || _MenuItems.Count == 0)
                    {
                        ShowEmptyState(DrateTix.Core.ViewModels.eTypeEmptyState.NoInternetConnection);
                    }
                  

                    // Single-item mode applies only when the appearance flag is false. For
                    // example, 1 item with the flag false gives true; 1 item with the flag true,
                    // or 2 items either way, leaves it false.
                    if (_isAppearanceMenuSetAsGeneralMenu == false)
                    {
                        if (_MenuItems?.Count == 1)
                        {
                            SingleMenuItem = true;
                            // This return still runs the finally block, which clears _IsRefreshing
                            // and hides the overlay.
                            return;
                        }
                    }
                    SingleMenuItem = false;
                }
            }
            catch (Exception e)
            {
                ShowEmptyState(DrateTix.Core.ViewModels.eTypeEmptyState.Error);
                AppCenterHelper.TrackError(nameof(GeneralMenuFragment), nameof(LoadMenuItems), e);
            }
            finally
            {
                // Only the call that took the loading flag releases it; the no-connection return
                // and a skipped load leave the flag and overlay as they were.
                if (isLoading)
                {
                    _IsRefreshing = false;
                    HideFragmentOverlay();
                }
            }

        }
        /// <summary>
        /// Needs at least one item in _MenuItems. In this file it is called only when
        /// SingleMenuItem is true, which requires exactly one.
        /// </summary>
        public async Task SetSingleMenuItem()
        {
            var MenuItem = _MenuItems[0];
            SingleMenuItemFragment = new MenuItemFragment(_MainActivity, MenuItem, true, this);
            // The child gets this fragment's root view and is populated directly, with no fragment
            // transaction in this code, so it works on views inflated here.
            SingleMenuItemFragment._MenuItemFragment = _GeneralMenuFragment;
            await SingleMenuItemFragment.PopulateMenuItemView();
        }
         /// <summary>
         /// Sets the header, binds the list or the grid adapter according to the appearance flag,
         /// and wires pull-to-refresh.
         /// </summary>
         public void SetMultipleMenuItemsAsync()
        {
            PopulateHeaderForMultipleMenuItems();
            if (_isAppearanceMenuSetAsGeneralMenu == true)
            {
                PopulateGeneralMenuListRecyclerView();

            }
            else
            {
                PopulateGeneralMenuRecyclerView();
            }
            _SwipeRefreshLayout = null;
            _SwipeRefreshLayout = _GeneralMenuFragment.FindViewById<SwipeRefreshLayout>(Resource.Id.swipeRefreshLayout);
            // Removing the handler before adding it keeps a single subscription when this runs
            // again after a rebuild, so one pull does not start several refreshes.
            _SwipeRefreshLayout.Refresh -= _SwipeRefreshLayout_RefreshAsync;
            _SwipeRefreshLayout.Refresh += _SwipeRefreshLayout_RefreshAsync;
        }
        /// <summary>
        /// The two containers are mutually exclusive: single mode hides the swipe-refresh area and
        /// shows the single-item layout, and multi mode does the reverse.
        /// </summary>
        public void SetGeneralMenuSubviewsVisibility(bool singleMenuItem)
        {
            SwipeRefreshLayout generalMenuSwipeRefreshLayout = _GeneralMenuFragment.FindViewById<SwipeRefreshLayout>(Resource.Id.swipeRefreshLayout);
            generalMenuSwipeRefreshLayout.Visibility = singleMenuItem ? ViewStates.Gone : ViewStates.Visible;

            LinearLayout singleMenuItemLinearLayout = _GeneralMenuFragment.FindViewById<LinearLayout>(Resource.Id.singleMenuItemLinearLayout);
            singleMenuItemLinearLayout.Visibility = singleMenuItem ? ViewStates.Visible : ViewStates.Gone;
        }
        /// <summary>
        /// On becoming visible, with a connection and a non-empty menu, it fetches again. A switch
        /// between one and several items rebuilds the whole view, any other difference refreshes
        /// the current mode, and no difference leaves the screen unchanged.
        /// </summary>
        public async override void OnHiddenChanged(bool hidden)
        {
            base.OnHiddenChanged(hidden);
            if (!hidden)
            {
                try
                {
                    if (ConnectivityTest.CheckConnection())
                    {
                      if(  _MenuItems?.Count > 0)
                        {
                            var (categoriesDifferent, menuTypeChanged) = await IfCategoriesChanged();
                            if (menuTypeChanged)
                            {
                                // A full rebuild is needed because single and multi modes use
                                // different subviews and code paths.
                                await SetGeneralMenuView();

                                return;
                            }
                            if (categoriesDifferent)
                            {
                                if (SingleMenuItem)
                                {
                                    // The list is reloaded first so the child fragment receives
                                    // the new first item before it refreshes.
                                    await LoadMenuItems();
                                    SingleMenuItemFragment._MenuItem = _MenuItems[0];
                                    SingleMenuItemFragment._SwipeRefreshLayout_RefreshAsync(null, null);

                                    return;
                                    
                                }
                                else
                                {
                                    // The refresh handler does not read its sender or args, so
                                    // passing nulls is enough.
                                    _SwipeRefreshLayout_RefreshAsync(null, null);

                                    return;

                                }
                               
                            }

                        }
                    }
                }
                catch (Exception e)
                {
                    AppCenterHelper.TrackError(nameof(GeneralMenuFragment), nameof(OnHiddenChanged), e);
                }
            }
        }
        /// <summary>
        /// Chooses the header by priority: starter users always get Texts.Thematics; otherwise the
        /// appearance flag chooses Texts.Menu over Texts.Categories.
        /// </summary>
        public void PopulateHeaderForMultipleMenuItems()
        {
            var header = "";
             
            if (Settings.IsStarter)
            {
                header = Texts.Thematics;
            }
            else if (_isAppearanceMenuSetAsGeneralMenu == true)
            {
                header = Texts.Menu;
            }
            else
            {
                header = Texts.Categories;

            }
           
               var mainHeaderTextView = _GeneralMenuFragment.FindViewById<TextView>(Resource.Id.mainHeader);
              CustomTextView.InitCustomTextView(mainHeaderTextView, _MainActivity.Assets, header);
               mainHeaderTextView.Typeface = Fonts.BoldTextStyle(_MainActivity.Assets);
        
        }

        public void PopulateGeneralMenuListRecyclerView()
        {

            try
            {
                // Reassigning this shared field makes ScrollToTop act on whichever recycler view
                // was bound last.
                _GeneralMenuRecyclerView = _GeneralMenuFragment.FindViewById<RecyclerView>(Resource.Id.generalMenuRecyclerView);
                _GeneralMenuListRecyclerAdapter = new GeneralMenuListRecyclerAdapter(_MenuItems, _MainActivity, _GeneralMenuFragment);
                _GeneralMenuRecyclerView.SetAdapter(_GeneralMenuListRecyclerAdapter);
                // List style: one vertical column on generalMenuRecyclerView.
                _GeneralMenuRecyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
            }
            catch (Exception e)
            {
                ShowEmptyState(DrateTix.Core.ViewModels.eTypeEmptyState.Error);

                AppCenterHelper.TrackError(nameof(GeneralMenuFragment), nameof(PopulateGeneralMenuRecyclerView), e);
            }
        }
        public void PopulateGeneralMenuRecyclerView()
        {
            try
            {
                // Grid style uses a separate recyclerView, whose width the grid adapter reads to
                // size each cell.
                _GeneralMenuRecyclerView = _GeneralMenuFragment.FindViewById<RecyclerView>(Resource.Id.recyclerView);
                _GeneralMenuRecyclerAdapter = new GeneralMenuRecyclerAdapter(_MenuItems, _MainActivity, _GeneralMenuFragment);
                _GeneralMenuRecyclerView.SetAdapter(_GeneralMenuRecyclerAdapter);
                // Two columns; together with the cell height rule in the adapter this gives a grid
                // of roughly square tiles.
                _GeneralMenuRecyclerView.SetLayoutManager(new GridLayoutManager(Activity, 2));
              
            }
            catch (Exception e)
            {
                ShowEmptyState(DrateTix.Core.ViewModels.eTypeEmptyState.Error);
         
                AppCenterHelper.TrackError(nameof(GeneralMenuFragment), nameof(PopulateGeneralMenuRecyclerView), e);
            }
        }

        /// <summary>
        /// In single mode it delegates to the child fragment; otherwise it scrolls the last bound
        /// recycler view. All exceptions are swallowed, so the caller is never affected.
        /// </summary>
        internal void ScrollToTop()
        {
            try
            {
                if (SingleMenuItem)
                {
                    if (SingleMenuItemFragment != null)
                    {
                        SingleMenuItemFragment.ScrollToTop();
                    }
                }
                else
                {
                    if (_GeneralMenuRecyclerView != null)
                    {
                        _GeneralMenuRecyclerView.SmoothScrollToPosition(0);
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Pull-to-refresh handler, also called directly from OnHiddenChanged. Unlike
        /// SetGeneralMenuView, it reuses existing adapters through UpdateData and sets the
        /// visibility of both recycler views, because the style may differ from the one first
        /// built.
        /// </summary>
        public async void _SwipeRefreshLayout_RefreshAsync(object sender, EventArgs e)
        {
                if (_SwipeRefreshLayout != null)
                {
                    _SwipeRefreshLayout.Refreshing = true;
                }

            // Clears the old list first; the adapters may hold this same list, so they are told
            // at once and show nothing until new data arrives.
            _MenuItems?.Clear();
            _GeneralMenuRecyclerAdapter?.NotifyDataSetChanged();
            _GeneralMenuListRecyclerAdapter?.NotifyDataSetChanged();
            // A successful fetch assigns a new list to _MenuItems, while the adapters still hold
            // the old, cleared one; UpdateData below copies the new items into it.
            await LoadMenuItems();
            SetGeneralMenuSubviewsVisibility(SingleMenuItem);

                if (SingleMenuItem)
                {
                    await SetSingleMenuItem();

                }

                else
                {
                    PopulateHeaderForMultipleMenuItems();
                    var generalMenuRecyclerView = _GeneralMenuFragment.FindViewById<RecyclerView>(Resource.Id.recyclerView);
                    var generalMenuListRecyclerView = _GeneralMenuFragment.FindViewById<RecyclerView>(Resource.Id.generalMenuRecyclerView);

                    if (_isAppearanceMenuSetAsGeneralMenu == true)
                    {
                        generalMenuRecyclerView.Visibility = ViewStates.Gone;
                        generalMenuListRecyclerView.Visibility = ViewStates.Visible;

                        // If this style was never bound before, for example when the first build
                        // used the grid, the adapter is created here instead.
                        if (_GeneralMenuListRecyclerAdapter!=null)
                        {
                       
                        _GeneralMenuListRecyclerAdapter.UpdateData(_MenuItems);
                        }
                        else
                        {
                            PopulateGeneralMenuListRecyclerView();
                        }
                    }
                    else
                    {
                        generalMenuListRecyclerView.Visibility = ViewStates.Gone;
                        generalMenuRecyclerView.Visibility = ViewStates.Visible;
                        if (_GeneralMenuRecyclerAdapter != null)
                        {
                            _GeneralMenuRecyclerAdapter.UpdateData(_MenuItems);
                        }
                        else
                        {
                            PopulateGeneralMenuRecyclerView();
                        }
                    }
                   
                }

                // Failed fetches are caught inside LoadMenuItems, so the spinner is still stopped
                // after one.
                if (_SwipeRefreshLayout != null)
                {
                    _SwipeRefreshLayout.Refreshing = false;
                }
           
        }

        /// <summary>
        /// Returns (categoriesDifferent, menuTypeChanged). menuTypeChanged is false only when both
        /// lists have exactly one item or both have more than one: holding 1 and fetching 3 gives
        /// true; holding 2 and fetching 5 gives false. Any exception returns (false, false), so
        /// OnHiddenChanged does nothing.
        /// </summary>
        private async Task<(bool, bool)> IfCategoriesChanged()
        {

            try
            {
                var different = new List<KBSuite.ApiMobileDTO.MenuItem>();
                var categories = await Api.GetClient<ApiClientMenu>().GetMenu(Settings.UserId.Value, Settings.LanguageId, Settings.GlobalTopicId);
                var menuTypeChanged = !((_MenuItems.Count == 1 && categories.Count == 1)
                    ||(_MenuItems.Count > 1 && categories.Count > 1));

                // This builds the symmetric difference by Id: fetched ids that are not held, plus
                // held ids no longer returned. For held {1,2} and fetched {2,3}, it yields items 3
                // and 1, so the count of 2 means different.
                different  = categories
               .Where(n => !_MenuItems.Select(n1 => (n1.Id)).Contains(n.Id)).ToList();
                different .AddRange(_MenuItems.Where(n => !categories.Select(n1 => (n1.Id)).Contains(n.Id)).ToList());

                if (different.Count > 0)
                {
                    return (true, menuTypeChanged);
                }
               
                // The id sets match, so each held item is compared with its fetched counterpart.
                // The first mismatch in image, label, thematic id, subscription id or active flag
                // reports a change.
                foreach (var menuItem in _MenuItems)
                {
                    var newMenuItem = categories.Where(x => x.Id == menuItem.Id).FirstOrDefault();
                    if (newMenuItem.Image == menuItem.Image
                        && newMenuItem.Label == menuItem.Label
                        && newMenuItem.UserHomeThematicId == menuItem.UserHomeThematicId
                        && newMenuItem.UserSubscriptionId == menuItem.UserSubscriptionId
                        && newMenuItem.UserSubscriptionIsActive == menuItem.UserSubscriptionIsActive)
                    {
                        continue;
                    }
                    else
                    {
                        return (true, menuTypeChanged);
                    }
                }
                return (false, menuTypeChanged);
            }
            catch (Exception e)
            {
                AppCenterHelper.TrackError(nameof(GeneralMenuFragment), nameof(IfCategoriesChanged), e);
                return (false, false);
            }
           

        }
    }
    /// <summary>
    /// Grid adapter. Datas is the list passed in, so UpdateData clears and refills that same list.
    /// The adapter is also the click target of its view holders and finds the tapped item from the
    /// position stored in the clicked view's Tag.
    /// </summary>
    public class GeneralMenuRecyclerAdapter : RecyclerView.Adapter, IGeneralMenuViewHolderClick
    {
        private MainActivity _MainActivity;
        private View _GeneralMenuFragment;
        public List<KBSuite.ApiMobileDTO.MenuItem> Datas;
        public GeneralMenuRecyclerAdapter(List<KBSuite.ApiMobileDTO.MenuItem> data,
                                                            MainActivity mainActivity,
                                                            View generalMenuyFragment)
        {

            Datas = data;
            _MainActivity = mainActivity;
            _GeneralMenuFragment = generalMenuyFragment;
        }
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
           
            var menuItem = Datas[position];
            var recyclerView = _GeneralMenuFragment.FindViewById<RecyclerView>(Resource.Id.recyclerView);
            if (recyclerView != null)
            {
                var width = recyclerView.Width;
                // Each cell is half the recycler view's width minus 10 tall: a width of 1080 gives
                // 530, close to square in a two-column grid.
                holder.ItemView.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent)
                {
                    Height = (width / 2)-10
                };

            }
            // OnCreateViewHolder here creates only GeneralMenuViewHolder instances, so the cast
            // matches.
            var menuItemViewHolder = holder as GeneralMenuViewHolder;
            menuItemViewHolder.Init(menuItem, _MainActivity.Assets, position);

        }

        public override int GetItemViewType(int position)
        {
            return (int)eTypeView.MenuItemTypeView;
           
        }

        /// <summary>
        /// A null list counts as zero items.
        /// </summary>
        public override int ItemCount
            =>
             Datas == null ? 0 : Datas.Count()
            ;

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.general_menu_item, parent, false);
            return new GeneralMenuViewHolder(view, this);
        }
        public void UpdateData(List<KBSuite.ApiMobileDTO.MenuItem> newDatas)
        {
            Datas.Clear();
            Datas.AddRange(newDatas);
            NotifyDataSetChanged();
        }

        /// <summary>
        /// Starter users and items without children go straight to the result screen; all other
        /// items open a nested MenuItemFragment.
        /// </summary>
        public void OnMenuItemCell_Click(View view)
        {
            var menuItem = Datas[System.Convert.ToInt32(view.Tag)];
           
                AndroidX.Fragment.App.Fragment fragment = null;
                if (Settings.IsStarter
                || !menuItem.HasChildren)
                {
                    fragment = new MenuItemResultFragment(_MainActivity, menuItem);
                    _MainActivity.NavigateToFragment(fragment, nameof(MenuItemResultFragment));

                }
                else
                {
                    fragment = new MenuItemFragment(_MainActivity, menuItem);
                    _MainActivity.NavigateToFragment(fragment, nameof(MenuItemFragment));
                }
        }
        /// <summary>
        /// Without a connection the tap is ignored; otherwise a bottom dialog opens for the tapped
        /// item.
        /// </summary>
        public void OnMenuItemCell_ActionBtnClick(View view)
        {
            if (ConnectivityTest.CheckConnection())
            {
                var menuItem = Datas[System.Convert.ToInt32(view.Tag)];
                var bottomDialog = MenuItemActionBottomDialog.NewInstance(menuItem, _MainActivity);
                bottomDialog.Show(_MainActivity.SupportFragmentManager, "");

            }
          
        }
        enum eTypeView { MenuItemTypeView }
    }

    /// <summary>
    /// List-style adapter; like the grid adapter, it holds the passed list itself and receives
    /// clicks from its MenuItemTagViewHolder rows.
    /// </summary>
    public class GeneralMenuListRecyclerAdapter : RecyclerView.Adapter, IMenuItemViewHoldersClicks
    {
        private MainActivity _MainActivity;
        private View _GeneralMenuFragment;
      
        private List<KBSuite.ApiMobileDTO.MenuItem> Datas;

        public GeneralMenuListRecyclerAdapter(List<KBSuite.ApiMobileDTO.MenuItem> data,    
                                                            MainActivity mainActivity,
                                                            View generalMenuFragment)
        {
            
            Datas = data;
            _MainActivity = mainActivity;
            _GeneralMenuFragment = generalMenuFragment;
      
        }
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var menuItem = Datas[position];
            var menuItemTagViewHolder = holder as MenuItemTagViewHolder;
            menuItemTagViewHolder.Init(menuItem, position
                                        , _MainActivity.Assets);
       
        }
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
                View view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.MenuItemTag, parent, false);
                return new MenuItemTagViewHolder(view, this);
        }
        public override int GetItemViewType(int position)
        {
            return (int)eTypeView.Tag;
        }

        public override int ItemCount
           =>
            Datas.Count
            ;
        public void UpdateData(List<KBSuite.ApiMobileDTO.MenuItem> newDatas)
        {
            Datas.Clear();
            Datas.AddRange(newDatas);
            NotifyDataSetChanged();
        }

        /// <summary>
        /// Unlike the grid adapter, this ignores the starter setting: only HasChildren decides
        /// between MenuItemFragment and MenuItemResultFragment.
        /// </summary>
        public void OnMenuItemCellClick(View view)
        {
           
            // The row's position is read back from the clicked view's Tag.
            var index = Convert.ToInt32(view.Tag);
            var menuItem = Datas[index];

            AndroidX.Fragment.App.Fragment fragment = null;
            string fragmentName="";
            if (menuItem.HasChildren)
            {
                    fragment = new MenuItemFragment(_MainActivity, menuItem);
                    fragmentName = nameof(MenuItemFragment);
            }
            else
            {
                fragment = new MenuItemResultFragment(_MainActivity, menuItem);
                fragmentName = nameof(MenuItemResultFragment);
            }

            _MainActivity.NavigateToFragment(fragment, fragmentName);
        }

        public void OnMenuItemSeeAllPostsClick(View view)
        {
         
        }

        enum eTypeView {  Tag }



     
    }
}
