/*
 * Shows a paged list of notification posts with a header row, pull-to-refresh and a loading row
 * that asks for the next page. The fragment fetches pages through PostListViewModel.GetPostList
 * into one NotificationRecyclerObject, and the adapter reads that same object for its row count,
 * view types and bindings. Once the activity is created, the first page loads before the adapter
 * and swipe layout exist, and then they are wired to it. Paging is guarded by _IsRefreshing. A
 * refresh waits for any page in flight, clears the list and reloads page 1. When the fragment is
 * shown again, it compares the newest post id with the first cached one and refreshes if they
 * differ.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using HtmlAgilityPack;
using DrateTix.Core.Helpers;
using DrateTix.Core.Translations;
using DrateTix.Core.Utils;
using DrateTix.Core.ViewModels;
using DrateTix.Droid2.Components;
using DrateTix.Droid2.Components.ViewHolders;
using DrateTix.Droid2.Utils;
using KBSuite.ApiMobileDTO;

namespace DrateTix.Droid2.Fragments
{
    /// <summary>
    /// Owns the shared NotificationRecyclerObject that the adapter reads by reference, so changes
    /// to PostList, LastPage or NoResult appear on screen only after NotifyDataSetChanged.
    /// </summary>
    class NotificationsFragment : BaseFragment
    {
        #region Private members

        /// <summary>
        /// Root view inflated in OnCreateView. PopulateNotificationsRecyclerView finds the list and
        /// the swipe layout in it, and it is also handed to the adapter.
        /// </summary>
        View _NotificationsFragment;

        RecyclerView _NotificationsRecyclerView;
        NotificationsRecyclerAdapter _NotificationsRecyclerAdapter;
        /// <summary>
        /// Stays null until PopulateNotificationsRecyclerView wires it, and OnHiddenChanged uses
        /// that null to skip refreshing before the first population.
        /// </summary>
        SwipeRefreshLayout _SwipeRefreshLayout;

        /// <summary>
        /// Set while a page request is in flight. Loads requested in the meantime skip the fetch
        /// entirely rather than queueing, and leave the flag to the request in flight.
        /// </summary>
        bool _IsRefreshing = false;

        #endregion

        #region Public members

        /// <summary>
        /// Created in the constructor with an empty list and LastPage false, so before the first
        /// fetch the adapter can count a header plus a loading row.
        /// </summary>
        public NotificationRecyclerObject NotificationRecyclerObject;
        /// <summary>
        /// Passed to every GetPostList call and to the adapter. When null, the header shows the
        /// settings button; otherwise it shows the back button and subtitle.
        /// </summary>
        public int? _Id;

        #endregion

        /// <summary>
        /// Only sets up data here; all view work waits for the lifecycle callbacks.
        /// </summary>
        public NotificationsFragment(MainActivity mainActivity, int? id = null)
        {
            this._MainActivity = mainActivity;
            NotificationRecyclerObject = new NotificationRecyclerObject()
            {
                LastPage = false,
                PostList = new List<PostListItem>()
            };
            _Id = id;
        }

        #region Life cycle

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            AppCenterHelper.TrackEvent("Notifications view", "NotificationsFragment", "OnCreateView");

            // Inflated without attaching to the container; the fragment machinery attaches the
            // returned view.
            this._NotificationsFragment = inflater.Inflate(Resource.Layout.fragment_notifications, container, false);
            SetViewParent(this._NotificationsFragment, _MainActivity);
            return this._NotificationsFragment;
        }

        public async override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            // Runs after OnCreateView, so _NotificationsFragment is already set when
            // PopulateNotificationsRecyclerView looks up its children.
            await PopulateNotificationsRecyclerView();
        }

        public override async void OnHiddenChanged(bool hidden)
        {
            base.OnHiddenChanged(hidden);

            if (!hidden)
            {
                // The check needs a connection. The page-1 request stands apart from paging: it
                // reads neither _CurrentPage nor the cached list.
                if (ConnectivityTest.CheckConnection())
                    try
                    {
                        // Page 1 is fetched only to compare its first item with what is already
                        // shown.
                        PostList mostRecentPosts = await PostListViewModel.GetPostList(_Id, ePostListFilter.Notification, null, 1, ConnectivityTest.CheckConnection(), true);
                        if (null != mostRecentPosts && mostRecentPosts.Items?.Count > 0)
                            // Until the first population has wired the list and its swipe layout,
                            // that population is the refresh.
                            if (null != this.NotificationRecyclerObject && null != this._SwipeRefreshLayout)
                            {
                                // Example: if the cached first post has id 42 and the server's
                                // first is 57, a refresh runs; if both are 42, nothing happens. An
                                // empty cached list always refreshes. The refresh is fired and not
                                // awaited.
                                if (this.NotificationRecyclerObject.PostList.Count == 0)
                                    _SwipeRefreshLayout_RefreshAsync(null, null);
                                else if (this.NotificationRecyclerObject.PostList[0].Id != mostRecentPosts.Items[0].Id)
                                    _SwipeRefreshLayout_RefreshAsync(null, null);
                            }
                    }
                    catch (Exception ex)
                    {
                        // A failed check is logged and leaves the current list as it is.
                        AppCenterHelper.TrackError("NotificationsFragment", "OnHiddenChanged", ex);
                    }
                // Runs on every show, online or offline, even after the fetch fails.
                LoadNotificationsTutorialIfNecessairy();
            }

        }
        #endregion

        #region Populate RecyclerView

        /// <summary>
        /// The order matters. LoadNextPostsAsync fills page 1 into the shared object while the
        /// adapter is still null, and the adapter is then built over that object, so its first
        /// layout already has the rows. Any exception shows the error empty state.
        /// </summary>
        public async Task PopulateNotificationsRecyclerView()
        {
            try
            {
                await LoadNextPostsAsync();

                this._NotificationsRecyclerView = this._NotificationsFragment.FindViewById<RecyclerView>(Resource.Id.fragment_notification_recyclerview);
                this._NotificationsRecyclerAdapter = new NotificationsRecyclerAdapter(this.NotificationRecyclerObject, _Id, Resources.DisplayMetrics.WidthPixels, this._MainActivity, this._NotificationsFragment);
                // The adapter raises this when binding nears the end of the list, which drives
                // paging.
                this._NotificationsRecyclerAdapter.NeedMorePosts += NotificationsAdapter_NeedMorePosts;
                this._NotificationsRecyclerView.SetAdapter(this._NotificationsRecyclerAdapter);

                this._NotificationsRecyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
                this._SwipeRefreshLayout = this._NotificationsFragment.FindViewById<SwipeRefreshLayout>(Resource.Id.fragment_notification_swipeRefreshLayoutoptions);
                // Hooked only after the adapter exists, because the refresh handler calls
                // NotifyDataSetChanged on it.
                this._SwipeRefreshLayout.Refresh += this._SwipeRefreshLayout_RefreshAsync;
            }
            catch (Exception ex)
            {
                ShowEmptyState(eTypeEmptyState.Error);
                AppCenterHelper.TrackError("NotificationsFragment", "PopulateNotificationsRecyclerView", ex);
            }
        }

        /// <summary>
        /// Fired from binding, possibly many times. Calls that arrive while a page is loading
        /// return at once because of _IsRefreshing.
        /// </summary>
        private async void NotificationsAdapter_NeedMorePosts(object sender, EventArgs e)
        {
            await LoadNextPostsAsync();
        }

        #endregion

        #region  Services

        /// <summary>
        /// Next page to request. It starts at 1, advances after each completed guarded load, and is
        /// reset to 1 by a refresh. It does not advance when page 1 comes back empty or when a load
        /// throws.
        /// </summary>
        int _CurrentPage = 1;
        /// <summary>
        /// Returns false only when page 1 comes back empty. It returns true in every other case,
        /// including a skipped call and a caught exception.
        /// </summary>
        private async Task<bool> LoadNextPostsAsync()
        {
            bool isLoading = false;
            try
            {
                // The full overlay covers only the first page; later pages show the adapter's
                // loading row instead.
                if (_CurrentPage == 1)
                    ShowFragmentOverlay();

                HideEmptyState();
                if (!_IsRefreshing)
                {
                    _IsRefreshing = isLoading = true;
                    int newAddedDataCount = 0;

                    PostList result = await PostListViewModel.GetPostList(_Id, ePostListFilter.Notification, null, _CurrentPage, ConnectivityTest.CheckConnection(), true);

                    // Falls back to the translated notifications title when the server sends no
                    // label.
                    if (null != result && !string.IsNullOrWhiteSpace(result.Label)) NotificationRecyclerObject.Label = result.Label;
                    else NotificationRecyclerObject.Label = Texts.Notifications;

                    // Items are appended to the existing list, so pages build up in order.
                    if (null != result && result.Items.Count > 0)
                    {
                        NotificationRecyclerObject.NoResult = false;
                        foreach (PostListItem item in result.Items)
                        {
                            // Skips ids already listed, for example when posts shift between
                            // pages, so newAddedDataCount counts only posts that are really new.
                            var itemToCheck = NotificationRecyclerObject.PostList.Where(p => p.Id == item.Id).ToList().FirstOrDefault();
                            if (null == itemToCheck)
                            {
                                NotificationRecyclerObject.PostList.Add(item);
                                newAddedDataCount++;
                            }
                        }
                    }
                    else if (_CurrentPage == 1)
                    {
                        // Both branches mark NoResult, so the adapter shows exactly the header and
                        // one empty-state row, differing only in which empty state.
                        if (!ConnectivityTest.CheckConnection())
                        {
                            NotificationRecyclerObject.NoResult = true;
                            NotificationRecyclerObject.EmptyStateType = eTypeEmptyState.NoInternetConnection;
                            return false;
                        }
                        else
                        {
                            NotificationRecyclerObject.NoResult = true;
                            NotificationRecyclerObject.EmptyStateType = eTypeEmptyState.NoAlertPostListFound;
                            return false;
                        }
                    }

                    bool wasLastPage = NotificationRecyclerObject.LastPage;
                    // Fewer than 10 new posts ends paging. Example: a page of 10 where 3 are
                    // already listed adds 7, so LastPage becomes true.
                    if (newAddedDataCount < 10 && NotificationRecyclerObject.PostList.Count != 0)
                        NotificationRecyclerObject.LastPage = true;

                    // Offline, paging stops, which also removes the loading row.
                    if(!ConnectivityTest.CheckConnection())
                        NotificationRecyclerObject.LastPage = true;

                    // `_NotificationsRecyclerAdapter` is still null during the very first load,
                    // because `PopulateNotificationsRecyclerView` creates it afterwards.
                    // Redrawn when this page ends the paging too, so that the loading row goes.
                    if ((newAddedDataCount > 0 || NotificationRecyclerObject.LastPage != wasLastPage) && null != this._NotificationsRecyclerAdapter)
                        this._NotificationsRecyclerAdapter.NotifyDataSetChanged();

                    // Advances even when every item was a duplicate, so the next request moves
                    // past this page.
                    _CurrentPage++;
                }
            }
            catch (Exception ex)
            {
                // No notify happens here. The refresh path notifies afterwards; during the first
                // load the adapter is created later and reads this state.
                NotificationRecyclerObject.NoResult = true;
                NotificationRecyclerObject.EmptyStateType = eTypeEmptyState.Error;
                AppCenterHelper.TrackError("NotificationsFragment", "LoadNextPostsAsync", ex);
            }
            finally
            {
                // The call that set the guard always clears it and hides the overlay, including
                // after an early return or an exception.
                if (isLoading)
                {
                    _IsRefreshing = false;
                    HideFragmentOverlay();
                }
            }
            return true;
        }

        internal void ScrollToTop()
        {
            // A no-op before population, while the list is still null.
            if (null != _NotificationsRecyclerView)
                this._NotificationsRecyclerView.SmoothScrollToPosition(0);
        }

        #endregion

        #region SwipeRefreshLayout

        /// <summary>
        /// Also called from OnHiddenChanged with null arguments, so it sets the spinner itself
        /// rather than relying on the swipe gesture.
        /// </summary>
        private async void _SwipeRefreshLayout_RefreshAsync(object sender, EventArgs e)
        {
            // Needs _SwipeRefreshLayout and _NotificationsRecyclerAdapter, which exist only after
            // PopulateNotificationsRecyclerView.
            this._SwipeRefreshLayout.Refreshing = true;

            // A page still in flight ends first, so that it is not added to the cleared list.
            while (_IsRefreshing)
                await Task.Delay(100);

            // Restarting at page 1 also brings back the first-page overlay and the empty-state
            // handling in LoadNextPostsAsync.
            this._CurrentPage = 1;
            if (null != NotificationRecyclerObject.PostList)
                NotificationRecyclerObject.PostList.Clear();
            // Re-enables the loading row and paging that the previous load may have ended.
            NotificationRecyclerObject.LastPage = false;
            // The cleared list is shown at once, not only after the reload.
            this._NotificationsRecyclerAdapter.NotifyDataSetChanged();
            // NoResult is not cleared before this call; it turns false only if the reload brings
            // items.
            await LoadNextPostsAsync();

            // Notifies unconditionally so the load's outcome, such as an empty state, is shown even
            // if it added nothing.
            this._NotificationsRecyclerAdapter.NotifyDataSetChanged();

            // Turns the spinner off only after the reload and the final redraw.
            this._SwipeRefreshLayout.Refreshing = false;
        }

        #endregion

        #region NotificationTutorial
        /// <summary>
        /// The settings flag is set right after navigating, so the tutorial opens once, on the
        /// first show.
        /// </summary>
        public void LoadNotificationsTutorialIfNecessairy()
        {
            if (!Settings.HasSeenNotificationsTutorial)
            {
                AndroidX.Fragment.App.Fragment newFragment = new TutorialFragment(_MainActivity, eTutoType.Notification);
                _MainActivity.NavigateToFragment(newFragment, "TutorialFragment");
                DrateTix.Core.Helpers.Settings.HasSeenNotificationsTutorial = true;
            }
        }

        #endregion
    }

    /// <summary>
    /// Row layout: position 0 is always the header, and post `i` sits at position `i + 1`, then the
    /// loading row while more pages may come. With `NoResult` there are exactly 2 rows: the header
    /// and one empty-state row.
    /// </summary>
    public class NotificationsRecyclerAdapter : RecyclerView.Adapter, IPostViewHolderClicks, IRecyclerHeaderButtonViewHolderClick
    {

        #region Private members

        /// <summary>
        /// Used for asset access, navigation and showing dialogs from row and header clicks.
        /// </summary>
        MainActivity _MainActivity;
        View _NotificationsFragment;
        int? _Id;

        /// <summary>
        /// The integers returned by GetItemViewType and switched on in OnCreateViewHolder; both
        /// must stay in step.
        /// </summary>
        enum eTypeView
        {
            Header = 0,
            WithImage = 1,
            WithoutImage = 2,
            Loading = 3,
            EmptyState = 4
        }

        #endregion

        #region Public members

        /// <summary>
        /// The same instance as the fragment's NotificationRecyclerObject. The adapter only reads
        /// it, and the fragment changes it.
        /// </summary>
        public NotificationRecyclerObject Datas;
        /// <summary>
        /// Raised from OnBindViewHolder; the fragment answers by loading the next page.
        /// </summary>
        public event EventHandler NeedMorePosts;

        #endregion

        public NotificationsRecyclerAdapter(NotificationRecyclerObject postList, int? id,
            int widthScreen, MainActivity mainActivity, View notificationsFragment)
        {
            this.Datas = postList;
            this._Id = id;
            this._MainActivity = mainActivity;
            this._NotificationsFragment = notificationsFragment;
        }

        #region implements Adapter

        /// <summary>
        /// Follows the same position rules as GetItemViewType, and each `as` cast relies on the
        /// holder having been created for that type.
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            if (position == 0)
            {
                var view = holder as NotificationHeaderViewHolder;
                // True when no id was given, which selects the general header with the settings
                // button.
                view.Init(_MainActivity.Assets, _Id == null ? true : false, Datas.Label);
            }
            else
            {
                // With NoResult, the only non-header row is position 1, the empty state.
                if (Datas.NoResult)
                {
                    var view = holder as EmptyStateViewHolder;
                    view.Init(Datas.EmptyStateType, _MainActivity.Assets);
                }
                else
                {
                    // Download more posts if bottom of recycler
                    if (position == ItemCount - 2)
                        NeedMorePosts?.Invoke(this, EventArgs.Empty);

                    // The loading row is found by holder type, not by position, so it is never
                    // indexed into PostList.
                    if (holder.GetType() == typeof(ViewHolderLoading))
                    {
                        var view = holder as ViewHolderLoading;
                        view.Init();
                    }
                    else
                    {
                        // The header shifts posts by one: position 1 is PostList[0], and position
                        // 20 is PostList[19].
                        PostListItem item = Datas.PostList[position - 1];

                        if (string.IsNullOrWhiteSpace(item.HeaderImage))
                        {
                            var view = holder as NoLeftImage_PostViewHolder;
                            // The post's list index is passed along with the item.
                            view.Init(item, _MainActivity.Assets, position - 1);
                        }
                        else
                        {
                            var view = holder as LeftImage_PostViewHolder;
                            view.Init(item, _MainActivity.Assets, position - 1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Inflates one layout per view type and returns null for any value not in eTypeView.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = null;
            switch (viewType)
            {
                case (int)eTypeView.WithImage:
                    {
                        itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.viewholder_mainlist_withleftimage, parent, false);
                        return new LeftImage_PostViewHolder(itemView, this);
                    }
                case (int)eTypeView.WithoutImage:
                    {
                        itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.viewholder_mainlist_nobackgroundimage, parent, false);
                        return new NoLeftImage_PostViewHolder(itemView, this);
                    }
                case (int)eTypeView.Header:
                    {
                        itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.recycler_header, parent, false);
                        return new NotificationHeaderViewHolder(itemView, this);
                    }
                case (int)eTypeView.Loading:
                    {
                        itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.recycler_loading, parent, false);
                        return new ViewHolderLoading(itemView, this);
                    }
                case (int)eTypeView.EmptyState:
                    {
                        itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.viewholder_recycler_empty, parent, false);
                        return new EmptyStateViewHolder(itemView);
                    }
                default:
                    return null;
            }
        }

        public override int GetItemViewType(int position)
        {
            try
            {
                if (position == 0)
                    return (int)eTypeView.Header;
                else
                {
                    // NoResult
                    if (Datas.NoResult)
                        return (int)eTypeView.EmptyState;

                    // While more pages may come, the row after the last post, at position
                    // `PostList.Count + 1`, is the loading row. With 20 posts that is position 21.
                    // `OnBindViewHolder` requests more posts when binding position 20
                    // (`ItemCount - 2`), the last post.
                    if (position == Datas.PostList.Count + 1 && Datas.LastPage == false)
                        return (int)eTypeView.Loading;

                    // Whether a header image is present picks the layout, and OnBindViewHolder
                    // repeats the same test to choose its cast.
                    PostListItem item = Datas.PostList[position - 1];

                    if (string.IsNullOrWhiteSpace(item.HeaderImage))
                        return (int)eTypeView.WithoutImage;
                    else
                        return (int)eTypeView.WithImage;
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged and falls back to the header type.
                AppCenterHelper.TrackError("NotificationsFragment", "GetItemViewType", ex);
                return (int)eTypeView.Header;
            }
        }

        /// <summary>
        /// Header plus one row per post and the loading row while more pages may come, or header
        /// plus the empty-state row.
        /// </summary>
        public override int ItemCount
        {
            // Example: 20 posts with more to come gives 22 rows; once LastPage is set it gives 21;
            // with NoResult it is always 2.
            get
            {
                if (Datas.NoResult)
                    return 2;
                else
                    return Datas.PostList.Count + 1 + (Datas.LastPage ? 0 : 1);
            }
        }

        #endregion

        #region Listener

        public void OnPostViewHolder_CellClick(View view)
        {
            // A tap on a post cell is handed to CustomTextView, along with the activity.
            CustomTextView.OnClickPostCell(view, _MainActivity);
        }

        public void OnPostViewHolder_ActionBtnClick(View view)
        {

            // The view's Tag is read as the post's index in PostList.
            var item = Datas.PostList[Convert.ToInt32(view.Tag)];
            // The user's share setting decides whether the post's own Url or its SourceUrl is
            // shared.
            var url = Settings.PostShareState == ePostShare.URL ? item.Url: item.SourceUrl;

            PostShareBottomDialog postShareBottomDialog = PostShareBottomDialog.NewInstance(item.Title, item.RawHeaderTextOrSummary, url, _MainActivity);
            postShareBottomDialog.Show(_MainActivity.SupportFragmentManager, "");
        }


        /// <summary>
        /// Reachable only in the general view, where Init shows this button.
        /// </summary>
        public void OnRecyclerHeaderRightButtonClick(View view)
        {
            AndroidX.Fragment.App.Fragment newFragment = new SubscriptionsFragment(_MainActivity);
            _MainActivity.NavigateToFragment(newFragment, "SubscriptionsFragment");
        }

        public void OnPostViewHolder_TagClick(View view)
        {
            var textView = (TextView)view;
            CustomTextView.OnClickTagTextView(textView, _MainActivity);
        }

        /// <summary>
        /// The back button is visible only for a list opened with an id.
        /// </summary>
        public void OnRecyclerHeaderBackButtonClick(View view)
        {
            _MainActivity.OnBackPressed();
        }

        #endregion

    }

    #region Header

    /// <summary>
    /// The list's first row. It shows the label and either a settings button or a back button with
    /// a subtitle, and sends clicks to the adapter.
    /// </summary>
    public class NotificationHeaderViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
    {
        IRecyclerHeaderButtonViewHolderClick _MListener;

        public AndroidX.AppCompat.Widget.AppCompatTextView HeaderTextView;
        public AndroidX.AppCompat.Widget.AppCompatTextView HeaderSubtitleTextView;
        public ImageButton SubscriptionImageBtn;
        public ImageButton BackImageBtn;

        public NotificationHeaderViewHolder(View itemView, IRecyclerHeaderButtonViewHolderClick listener) : base(itemView)
        {
            this._MListener = listener;
            HeaderTextView = itemView.FindViewById<AndroidX.AppCompat.Widget.AppCompatTextView>(Resource.Id.recycler_header_txtHeader);
            HeaderSubtitleTextView = itemView.FindViewById<AndroidX.AppCompat.Widget.AppCompatTextView>(Resource.Id.recycler_header_subtitle);
            SubscriptionImageBtn = itemView.FindViewById<ImageButton>(Resource.Id.recycler_header_ImageBtn);
            BackImageBtn = itemView.FindViewById<ImageButton>(Resource.Id.recycler_header_backImageBtn);

            SubscriptionImageBtn.SetOnClickListener(this);
            BackImageBtn.SetOnClickListener(this);
        }

        /// <summary>
        /// Both buttons share this listener, so the view id picks which callback runs.
        /// </summary>
        public void OnClick(View v)
        {
            if (v.Id == Resource.Id.recycler_header_ImageBtn)
            {
                _MListener.OnRecyclerHeaderRightButtonClick(SubscriptionImageBtn);
            }
            else if(v.Id == Resource.Id.recycler_header_backImageBtn)
            {
                _MListener.OnRecyclerHeaderBackButtonClick(BackImageBtn);
            }
        }

        /// <summary>
        /// Called on every bind of position 0, so the label is redrawn whenever the list is
        /// notified.
        /// </summary>
        public void Init(Android.Content.Res.AssetManager assets, bool isGeneralNotification, string headerLabel)
        {
            CustomTextView.InitCustomTextView(HeaderTextView, assets, headerLabel, true, 30, Colors.BlackColorCode);
            HeaderTextView.Typeface = Fonts.BoldTextStyle(assets);

            CustomTextView.InitCustomTextView(HeaderSubtitleTextView, assets, Texts.Subscription, true, 10, Colors.BlackColorCode);
            HeaderSubtitleTextView.Typeface = Fonts.SemiBoldTextStyle(assets);

            // The general view hides the back button and subtitle; the per-id view shows them and
            // hides the settings button.
            if (isGeneralNotification)
            {
                SubscriptionImageBtn.SetImageResource(Resource.Drawable.icon_settings);
                SubscriptionImageBtn.Visibility = ViewStates.Visible;
                BackImageBtn.Visibility = ViewStates.Gone;
                HeaderSubtitleTextView.Visibility = ViewStates.Gone;
            }
            else
            {
                SubscriptionImageBtn.Visibility = ViewStates.Gone;
                BackImageBtn.Visibility = ViewStates.Visible;
                HeaderSubtitleTextView.Visibility = ViewStates.Visible;
            }
            
        }
    }

    #endregion

    #region RecyclerObject

    /// <summary>
    /// Adds the header label and the post list to the paging and empty-state flags that the
    /// fragment and adapter read.
    /// </summary>
    public class NotificationRecyclerObject : RecyclerObject
    {
        public string Label { get; set; }
        public List<PostListItem> PostList { get; set; }
    }

    #endregion
}
