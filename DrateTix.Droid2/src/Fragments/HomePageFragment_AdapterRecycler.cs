/*
 * Feeds the home page RecyclerView from one HomePageRecyclerObject. Rows run as a header, then
 * either an empty-state row or an optional horizontal slider block, an all-news title, the post
 * rows and a trailing loading row. GetItemViewType, ItemCount and OnBindViewHolder each work out
 * the same layout from Datas, Settings.IsStarter and whether SliderPostList has items, so all
 * three must change together. The slider row hosts a nested HomPageOnTopRecyclerAdapter built on
 * the same slider list. Both adapters act as click listeners for their post holders, which open a
 * post, a tag or a share sheet, and the header holder reports its config button back to the main
 * adapter.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.Res;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using DrateTix.Core.Helpers;
using DrateTix.Core.Translations;
using DrateTix.Core.Utils;
using DrateTix.Droid2.Components;
using DrateTix.Droid2.Components.ViewHolders;
using DrateTix.Droid2.Utils;
using KBSuite.ApiMobileDTO;

namespace DrateTix.Droid2.Fragments
{
    public class HomPageMainRecyclerAdapter : RecyclerView.Adapter, IPostViewHolderClicks, IHomeHeaderViewHolderClick
    {
        private MainActivity _MainActivity;
        private View _HomePageFragment;
        /// <summary>
        /// Replaced by a new adapter every time row 1 is bound with slider posts, so a reference
        /// held elsewhere can point at an adapter that is no longer attached.
        /// </summary>
        public HomPageOnTopRecyclerAdapter _OnTopAdapter;
        /// <summary>
        /// Read when the title rows are bound; above zero it shows the Texts.OnYourThemes suffix
        /// next to the slider and all-news titles.
        /// </summary>
        public int ThemeCount;

        /// <summary>
        /// Raised while binding the row two before the end. With a loading row present that is the
        /// last post, so the owner can fetch the next page before the bottom is reached; with 14
        /// rows, binding row 12 raises it.
        /// </summary>
        public event EventHandler NeedMorePosts;

        public HomePageRecyclerObject Datas;
        /// <summary>
        /// Set to the same list instance as Datas.SliderPostList and handed to the nested adapter,
        /// so changes made through any of these references are seen by all of them.
        /// </summary>
        public List<PostListItem> SliderDatas;


        public HomPageMainRecyclerAdapter(HomePageRecyclerObject data, MainActivity mainActivity, View homePageFragment)
        {
            Datas = data;
            SliderDatas = data.SliderPostList;
            _MainActivity = mainActivity;
            _HomePageFragment = homePageFragment;
        }

        /// <summary>
        /// Follows the same position rules as GetItemViewType and casts the holder to the type that
        /// method chose; if the two disagree, the as-cast yields null and the Init call throws.
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            if (position == 0)
            {
                var pHolder = holder as HomePageHeaderViewHolder;
                pHolder.Init(_MainActivity.Assets);
                return;
            }

            // With no result, every row after the header is bound as the empty state, and
            // ItemCount is then 2.
            if (Datas.NoResult)
            {
                var pHolder = holder as EmptyStateViewHolder;
                pHolder.Init(Datas.EmptyStateType, _MainActivity.Assets);
                var lp = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);
                // Applies only a right margin of 10pt, converted to pixels; these params replace
                // whatever the inflated layout had set.
                lp.SetMargins(0, 0, Utility.ConvertPtToPx(10), 0);
                pHolder.ItemView.LayoutParameters = lp;
                return;
            }

            //Adapter with on top images
            if (position == 1 && !Settings.IsStarter)
            {
                // Row 1 is the slider block when slider posts exist, or the all-news title when
                // they don't; starter mode has neither, so its row 1 is already a post.
                var hasOnTop = Datas.SliderPostList != null && Datas.SliderPostList.Count > 0;

                if (!hasOnTop)
                {
                    var pHolder = holder as HomePageAllNewsLayoutViewHolder;
                    pHolder.Init(_MainActivity.Assets, ThemeCount, Datas.MainPostListLabel);
                    return;
                }

                var onTopPostsHolder = holder as HomePageOnTopPostsLayoutViewHolder;
                onTopPostsHolder.Init(_MainActivity.Assets, ThemeCount, hasOnTop, Datas.SliderPostListLabel);

                // A fresh nested adapter is built on every bind of this row, wrapping SliderDatas
                // itself rather than a copy, with a horizontal layout manager.
                _OnTopAdapter = new HomPageOnTopRecyclerAdapter(SliderDatas, _MainActivity, _HomePageFragment);
                onTopPostsHolder.HomePageOntopRecyclerView.SetAdapter(_OnTopAdapter);
                onTopPostsHolder.HomePageOntopRecyclerView.SetLayoutManager(new LinearLayoutManager(onTopPostsHolder.HomePageOntopRecyclerView.Context, LinearLayoutManager.Horizontal, false));

                // SliderDatas is checked again because it is a separate field from
                // Datas.SliderPostList and can differ if either is reassigned.
                if (SliderDatas != null && SliderDatas.Count > 0)
                    onTopPostsHolder.HomePageOntopRecyclerView.Visibility = ViewStates.Visible;
                else
                    onTopPostsHolder.HomePageOntopRecyclerView.Visibility = ViewStates.Gone;
            }
            else
            {
                // Row 2 is the all-news title only when row 1 was taken by the slider block.
                var hasOnTopList = Datas.SliderPostList != null && Datas.SliderPostList.Count > 0;

                if (hasOnTopList && position == 2 && !Settings.IsStarter)
                {
                    var pHolder = holder as HomePageAllNewsLayoutViewHolder;
                    pHolder.Init(_MainActivity.Assets, ThemeCount, Datas.MainPostListLabel);
                    return;
                }

                // This runs before the loading check and on every bind of that row, so scrolling
                // back to it raises the event again.
                if (position == ItemCount - 2)
                    NeedMorePosts?.Invoke(this, EventArgs.Empty);

                // The loading row is recognised by holder type rather than by position, so it
                // depends on GetItemViewType having picked Loading for the last row.
                if (holder.GetType() == typeof(ViewHolderLoading))
                {
                    var pHolder = holder as ViewHolderLoading;
                    pHolder.Init();
                    return;
                }

                // Converts the adapter position to a MainPostList index by subtracting the rows
                // above the posts: 1 in starter mode (header), 3 with a slider (header, slider,
                // title), 2 without. For example, position 3 with a slider is post 0, and so is
                // position 2 without one.
                var item = Datas.MainPostList[Settings.IsStarter ? position - 1 : position - (hasOnTopList ? 3 : 2)];

                if (Settings.HomePageTextOnly)
                {
                    var pHolder = holder as NoBackgroundImage_PostViewHolder;
                    // The holder gets the list index, not the adapter position;
                    // OnPostViewHolder_ActionBtnClick later reads a view Tag as an index into
                    // MainPostList.
                    pHolder.Init(item, _MainActivity.Assets, Settings.IsStarter ? position - 1 : position - (hasOnTopList ? 3 : 2));
                }
                else
                {
                    var pHolder = holder as BackgroundImage_PostViewHolder;
                    pHolder.Init(item, _MainActivity.Assets, Settings.IsStarter ? position - 1 : position - (hasOnTopList ? 3 : 2));
                }
            }
        }

        /// <summary>
        /// Inflates one layout per view type. Post, header and loading holders get this adapter as
        /// their click listener, while the empty-state and title holders get none, and an unknown
        /// type returns null.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = null;

            switch (viewType)
            {

                // With Background Image
                case (int)eTypeView.WithOnTopImage:
                    itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.cell_post, parent, false);
                    return new BackgroundImage_PostViewHolder(itemView, this);
                // No Background Image
                case (int)eTypeView.WithNoOnTopImage:
                    itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_recycer_home_page_post_list, parent, false);
                    return new NoBackgroundImage_PostViewHolder(itemView, this);

                case (int)eTypeView.Header:
                    itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_recycler_home_page_layout, parent, false);
                    return new HomePageHeaderViewHolder(itemView, this);

                case (int)eTypeView.Loading:
                    itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_recycler_loading, parent, false);
                    return new ViewHolderLoading(itemView, this);

                case (int)eTypeView.EmptyState:
                    itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_recycler_empty_state_layout, parent, false);
                    return new EmptyStateViewHolder(itemView);

                case (int)eTypeView.OnTopPostsLayout:
                    itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_recycler_home_page_on_top_layout, parent, false);
                    return new HomePageOnTopPostsLayoutViewHolder(itemView);

                case (int)eTypeView.AllNewsTitle:
                    itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_recycler_home_page_all_news_layout, parent, false);
                    return new HomePageAllNewsLayoutViewHolder(itemView);

                default:
                    return null;
            }
        }

        /// <summary>
        /// Decides each row's type in the same order of checks as OnBindViewHolder: header, empty
        /// state, slider or title at row 1, title at row 2, loading at the last row while more
        /// pages remain, and otherwise a post row.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            try
            {
                //Header
                if (position == 0)
                    return (int)eTypeView.Header;

                if (Datas.NoResult)
                    return (int)eTypeView.EmptyState;
                
                //OnTopLayout
                if (position == 1 && !Settings.IsStarter)
                {
                    var hasOnTop = Datas.SliderPostList != null && Datas.SliderPostList.Count > 0;
                    return hasOnTop ? (int)eTypeView.OnTopPostsLayout : (int)eTypeView.AllNewsTitle;
                }

                var hasOnTopList = Datas.SliderPostList != null && Datas.SliderPostList.Count > 0;
                if (position == 2 && hasOnTopList && !Settings.IsStarter)
                    return (int)eTypeView.AllNewsTitle;

                //Loading, the row after the last post
                if (position == ItemCount - 1 && !Datas.LastPage)
                    return (int)eTypeView.Loading;

                //PostCell
                var item = Datas.MainPostList[Settings.IsStarter ? position - 1 : position - (hasOnTopList ? 3 : 2)];

                // Text-only mode selects the layout without images; otherwise every post row uses
                // the background-image layout.
                if (Settings.HomePageTextOnly)
                {
                    return (int)eTypeView.WithNoOnTopImage;
                }
                else
                {
                    return (int)eTypeView.WithOnTopImage;
                }
            }
            catch (Exception ex)
            {
                // Any exception, such as an index outside MainPostList, is logged and the row
                // falls back to the Loading type.
                AppCenterHelper.TrackError(nameof(HomePageFragment), "GetItemViewType", ex);
                return (int)eTypeView.Loading;
            }
        }

        /// <summary>
        /// Row count by mode. No result gives 2 rows (header and empty state). Starter mode gives
        /// posts + 1 (header only). Otherwise it is posts + 3 with a slider (header, slider block,
        /// all-news title) or posts + 2 without one. The loading row adds 1 while more pages
        /// remain. For example, 10 posts with a slider and more to come gives 14 rows.
        /// </summary>
        public override int ItemCount => Datas.NoResult ? 2 : (Settings.IsStarter ? Datas.MainPostList.Count + 1 :
                                    (Datas.SliderPostList != null && Datas.SliderPostList.Count > 0 ? Datas.MainPostList.Count + 3 : Datas.MainPostList.Count + 2)) + (Datas.LastPage ? 0 : 1);

        /// <summary>
        /// Post holders call back here; the cell and tag handlers pass the view and the activity on
        /// to CustomTextView.
        /// </summary>
        public void OnPostViewHolder_CellClick(View view)
        {
            CustomTextView.OnClickPostCell(view, _MainActivity);
        }

        public void OnPostViewHolder_ActionBtnClick(View view)
        {
            // The view Tag is converted to an int and used as the MainPostList index, so it must
            // hold the post's list position and not the adapter position.
            var item = Datas.MainPostList[System.Convert.ToInt32(view.Tag)];

            // The share sheet gets item.Url when Settings.PostShareState is URL, and
            // item.SourceUrl for any other state.
            var url = Settings.PostShareState == ePostShare.URL ? item.Url : item.SourceUrl;

            PostShareBottomDialog sheet = PostShareBottomDialog.NewInstance(item.Title, item.RawHeaderTextOrSummary, url, _MainActivity);
            sheet.Show(_MainActivity.SupportFragmentManager, "");
        }

        /// <summary>
        /// Triggered by the header's config button; the activity navigates to a new
        /// HomePageConfigFragment.
        /// </summary>
        public void OnHomeConfigBtnClick(View view)
        {
            var frag = new HomePageConfigFragment(_MainActivity);

            _MainActivity.NavigateToFragment(frag, "HomePageConfigFragment");
        }

        public void OnPostViewHolder_TagClick(View view)
        {
            // The cast assumes the clicked view is a TextView; any other view throws
            // InvalidCastException.
            var textView = (TextView)view;
            CustomTextView.OnClickTagTextView(textView, _MainActivity);
        }

        /// <summary>
        /// These integer values are the view-type ids that GetItemViewType returns and
        /// OnCreateViewHolder switches on.
        /// </summary>
        private enum eTypeView
        {
            WithOnTopImage, WithNoOnTopImage, Header, Loading, OnTopPostsLayout, AllNewsTitle, EmptyState
        }
    }

    /// <summary>
    /// Header row holding a title and a config button whose clicks are forwarded to the listener.
    /// </summary>
    public class HomePageHeaderViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
    {
        public TextView TodayTextView;
        public ImageButton ConfigBtn;

        private IHomeHeaderViewHolderClick _MListener;

        public HomePageHeaderViewHolder(View itemView, IHomeHeaderViewHolderClick listener) : base(itemView)
        {
            _MListener = listener;

            TodayTextView = itemView.FindViewById<TextView>(Resource.Id.today_txt);
            ConfigBtn = itemView.FindViewById<ImageButton>(Resource.Id.config_btn);

            // Only ConfigBtn is registered, so the id check in OnClick matches its clicks.
            ConfigBtn.SetOnClickListener(this);
        }

        public void OnClick(View view)
        {
            if (view.Id == Resource.Id.config_btn)
            {
                _MListener.OnHomeConfigBtnClick(ConfigBtn);
            }
        }

        public void Init(AssetManager assets)
        {
            // Shows Settings.PlatformName when it has non-blank text, otherwise Texts.Today, at
            // size 30.
            CustomTextView.InitCustomTextView(TodayTextView, assets, string.IsNullOrWhiteSpace(Settings.PlatformName) ? Texts.Today : Settings.PlatformName, true, 30, Colors.BlackColorCode);
            TodayTextView.Typeface = Fonts.BoldTextStyle(assets);
        }
    }

    /// <summary>
    /// Slider block row: a title, an optional themes suffix and the horizontal RecyclerView that
    /// the main adapter fills.
    /// </summary>
    public class HomePageOnTopPostsLayoutViewHolder : RecyclerView.ViewHolder
    {
        private LinearLayout MainLinearLayout;
        public TextView OnTopTextView;
        public TextView OnTopTextViewThemeTxt;
        public RecyclerView HomePageOntopRecyclerView;

        public HomePageOnTopPostsLayoutViewHolder(View itemView) : base(itemView)
        {
            MainLinearLayout = itemView.FindViewById<LinearLayout>(Resource.Id.viewForListTitleCategory);
            OnTopTextView = itemView.FindViewById<TextView>(Resource.Id.list_title_category_txt);
            HomePageOntopRecyclerView = itemView.FindViewById<RecyclerView>(Resource.Id.recycler);
            OnTopTextViewThemeTxt = itemView.FindViewById<TextView>(Resource.Id.list_title_category_txt_on_theme_txt);
        }

        /// <summary>
        /// The title uses sliderLabel unless it is blank, falling back to Texts.OnTop; when
        /// hasOnTopPosts is false, both the title bar and the list are hidden.
        /// </summary>
        public void Init(AssetManager assets, int themesCount, bool hasOnTopPosts, string sliderLabel)
        {
            CustomTextView.InitCustomTextView(OnTopTextView, assets, string.IsNullOrWhiteSpace(sliderLabel) ? Texts.OnTop : sliderLabel, true, 15, Colors.BlackColorCode);
            OnTopTextView.Typeface = Fonts.SemiBoldTextStyle(assets);

            if (themesCount > 0)
            {
                CustomTextView.InitCustomTextView(OnTopTextViewThemeTxt, assets, "(" + Texts.OnYourThemes + ")", true, 10, Colors.BlackColorCode);
                OnTopTextViewThemeTxt.Typeface = Fonts.SemiBoldTextStyle(assets);
                OnTopTextViewThemeTxt.Visibility = ViewStates.Visible;
            }
            else
            {
                OnTopTextViewThemeTxt.Visibility = ViewStates.Gone;
            }

            if (!hasOnTopPosts)
            {
                MainLinearLayout.Visibility = ViewStates.Gone;
                HomePageOntopRecyclerView.Visibility = ViewStates.Gone;
            }
            else
            {
                MainLinearLayout.Visibility = ViewStates.Visible;
                HomePageOntopRecyclerView.Visibility = ViewStates.Visible;
            }
        }
    }

    /// <summary>
    /// All-news title row, built like the slider title: it shows mainPostListLabel or
    /// Texts.AllNews, plus the themes suffix when themesCount is above zero.
    /// </summary>
    public class HomePageAllNewsLayoutViewHolder : RecyclerView.ViewHolder
    {
        public TextView AllNewsTextView;
        public TextView AllNewsTextViewThemeTxt;

        public HomePageAllNewsLayoutViewHolder(View itemView) : base(itemView)
        {
            AllNewsTextView = itemView.FindViewById<TextView>(Resource.Id.list_title_category_txt);
            AllNewsTextViewThemeTxt = itemView.FindViewById<TextView>(Resource.Id.list_title_category_txt_on_theme_txt);
        }

        public void Init(AssetManager assets, int themesCount, string mainPostListLabel)
        {
            CustomTextView.InitCustomTextView(AllNewsTextView, assets, !string.IsNullOrWhiteSpace(mainPostListLabel) ? mainPostListLabel : Texts.AllNews, true, 15, Colors.BlackColorCode);
            AllNewsTextView.Typeface = Fonts.SemiBoldTextStyle(assets);

            if (themesCount > 0)
            {
                CustomTextView.InitCustomTextView(AllNewsTextViewThemeTxt, assets, "(" + Texts.OnYourThemes + ")", true, 10, Colors.BlackColorCode);
                AllNewsTextViewThemeTxt.Typeface = Fonts.SemiBoldTextStyle(assets);
                AllNewsTextViewThemeTxt.Visibility = ViewStates.Visible;
            }
            else
            {
                AllNewsTextViewThemeTxt.Visibility = ViewStates.Gone;
            }
        }
    }

    /// <summary>
    /// Adapter for the horizontal slider list, with one row per item of Datas and no header or
    /// loading rows.
    /// </summary>
    public class HomPageOnTopRecyclerAdapter : RecyclerView.Adapter, IPostViewHolderClicks
    {
        private MainActivity _MainActivity;
        private View _HomePageFragment;

        public List<PostListItem> Datas { get; set; }

        public HomPageOnTopRecyclerAdapter(List<PostListItem> postList, MainActivity mainActivity, View homePageFragment)
        {
            Datas = postList;
            _MainActivity = mainActivity;
            _HomePageFragment = homePageFragment;
        }

        /// <summary>
        /// Text-only mode binds TopImage_PostViewHolder, otherwise NoTopImage_PostViewHolder,
        /// matching what OnCreateViewHolder builds for the types GetItemViewType returns; the
        /// adapter position is passed as the list index.
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var item = Datas[position];

            if (Settings.HomePageTextOnly)
            {
                var pHolder = holder as TopImage_PostViewHolder;
                pHolder.Init(item, _MainActivity.Assets, position);
            }
            else
            {
                var pHolder = holder as NoTopImage_PostViewHolder;
                pHolder.Init(item, _MainActivity.Assets, position);
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = null;

            switch (viewType)
            {
                // With Background Image
                case (int)eOnTopTypeView.WithOnTopImage:
                    itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_recycler_home_page_post_list_on_top_no_top_image, parent, false);
                    return new NoTopImage_PostViewHolder(itemView, this);
                // No Background Image
                case (int)eOnTopTypeView.WithNoOnTopImage:
                    itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_recycler_home_page_post_list_on_top, parent, false);
                    return new TopImage_PostViewHolder(itemView, this);

                default:
                    return null;
            }
        }

        /// <summary>
        /// An out-of-range position makes Datas[position] throw; the catch logs it and returns
        /// WithOnTopImage.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            try
            {
                var item = Datas[position];

                if (Settings.HomePageTextOnly)
                {
                    return (int)eOnTopTypeView.WithNoOnTopImage;
                }
                else
                {
                    return (int)eOnTopTypeView.WithOnTopImage;
                }
            }
            catch (Exception ex)
            {
                AppCenterHelper.TrackError(nameof(HomePageFragment), "GetItemViewType", ex);
                return (int)eOnTopTypeView.WithOnTopImage;
            }
        }

        public override int ItemCount => Datas.Count;

        public void OnPostViewHolder_CellClick(View view)
        {
            CustomTextView.OnClickPostCell(view, _MainActivity);
        }

        public void OnPostViewHolder_ActionBtnClick(View view)
        {
            // The Tag is used directly as a Datas index, matching the position that
            // OnBindViewHolder passes to Init.
            var item = Datas[System.Convert.ToInt32(view.Tag)];

            var url = Settings.PostShareState == ePostShare.URL ? item.Url : item.SourceUrl;

            PostShareBottomDialog sheet = PostShareBottomDialog.NewInstance(item.Title, item.RawHeaderTextOrSummary, url, _MainActivity);
            sheet.Show(_MainActivity.SupportFragmentManager, "");
        }

        public void OnPostViewHolder_TagClick(View view)
        {
            var textView = (TextView)view;
            CustomTextView.OnClickTagTextView(textView, _MainActivity);
        }

        /// <summary>
        /// When this adapter was created by HomPageMainRecyclerAdapter, Datas is that adapter's
        /// SliderDatas list. Clearing and refilling it in place therefore also changes the main
        /// adapter's slider count and ItemCount, while NotifyDataSetChanged refreshes only this
        /// nested list.
        /// </summary>
        public void UpdateOnTopPostListAdapterData(List<PostListItem> postList)
        {
            Datas.Clear();
            Datas.AddRange(postList);

            NotifyDataSetChanged();
        }

        private enum eOnTopTypeView
        {
            WithOnTopImage, WithNoOnTopImage,
        }
    }
}
