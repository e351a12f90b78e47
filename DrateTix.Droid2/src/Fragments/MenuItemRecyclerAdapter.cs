/*
 * Drives a RecyclerView that shows one level of a menu tree. Row 0 is always a header. When there
 * are no results, row 1 is an empty-state row. Otherwise an optional "see all posts" row comes
 * next, shown only when the current item is clickable, followed by one row per child item.
 * GetItemViewType, ItemCount and OnBindViewHolder must apply the same position rules to the shared
 * MenuItemRecyclerObject, or a holder would be bound to the wrong kind of row. The view holders
 * send their clicks back to this adapter through two listener interfaces. The adapter then pushes
 * a MenuItemFragment or a MenuItemResultFragment on the main activity, goes back, or opens an
 * action dialog.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using DrateTix.Core.Translations;
using DrateTix.Core.Utils;
using DrateTix.Core.ViewModels;
using DrateTix.Droid2.Components;
using DrateTix.Droid2.Utils;
using KBSuite.ApiMobileDTO;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace DrateTix.Droid2.Fragments
{
    /// <summary>
    /// Acts as the click listener for every row holder it creates, except the empty-state one, so
    /// all navigation starts here.
    /// </summary>
    public class MenuItemRecyclerAdapter : RecyclerView.Adapter, IMenuItemViewHoldersClicks, IMenuItemHeaderViewHolder
    {
        MainActivity _MainActivity;
        View _MenuItemFragment;
        /// <summary>
        /// Replaced as a whole by UpdateDataSet. Every row count, view type and child index is read
        /// from it, so it has to match what the RecyclerView was last notified of.
        /// </summary>
        MenuItemRecyclerObject Datas;
        /// <summary>
        /// The item passed to the action dialog. It stays null until a data set arrives with both a
        /// current item and a menu level.
        /// </summary>
        MenuItem _ActionBtnData;

        public MenuItemRecyclerAdapter(MenuItemRecyclerObject data, MainActivity mainActivity, View menuItemFragment)
        {
            Datas = data;
            _MainActivity = mainActivity;
            _MenuItemFragment = menuItemFragment;
            // If either part is missing, no action data is captured, and a later action click
            // passes null to the dialog.
            if (data.CurentItem != null && data.MenuLevel != null)
            {
                SetActionBtnData();
            }
        }
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            if (position == 0)
            {
                // The breadcrumb text is built from the parents of the displayed level.
                string menuItemBreadCrumb = MenuItemBreadCrumb.CreateMenuItemBreadCrumb(Datas.MenuLevel.Parents);
                // The "as" cast gives null if the holder is of another type. This depends on
                // GetItemViewType returning Header for position 0.
                var viholder = holder as MenuItemHeaderViewHolder;
                viholder.Init(Datas.CurentItem, _MainActivity.Assets, Datas.WithoutBackBtn, menuItemBreadCrumb);
            }
            else
            {
                // With NoResult, ItemCount is 2, so position 1 is the only non-header row and gets
                // the empty-state holder.
                if (Datas.NoResult)
                {
                    var viholder = holder as Components.ViewHolders.EmptyStateViewHolder;

                    viholder.Init( Datas.EmptyStateType, _MainActivity.Assets);
                }
                else if (position == 1 && Datas.CurentItem.IsClickable)
                {
                    var viholder = holder as MenuItemSeeAllPostsViewHolder;
                    viholder.Init(_MainActivity.Assets);
                }
                else
                {
                    // Turns a list position into a child index by skipping the header and, when
                    // present, the see-all row. For example, with a clickable item, position 2
                    // becomes index 0; with a non-clickable item, position 1 becomes index 0. The
                    // holder keeps this index for the click handler.
                    int index = position - (Datas.CurentItem.IsClickable ? 2 : 1);
                    MenuItem menuItem = Datas.MenuLevel.Children[index];

                    var viholder = holder as MenuItemTagViewHolder;
                    viholder.Init(menuItem, index, _MainActivity.Assets);
                }
                
            }
        }
        /// <summary>
        /// These values are the integer view types that GetItemViewType returns and
        /// OnCreateViewHolder switches on.
        /// </summary>
        private enum eTypeView
        {
            Header = 0,
            SeeAllPosts = 1,
            Tag = 2,
            EmptyState = 3,
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = null;

            switch (viewType)
            {
                case (int)eTypeView.Header:
                    // Layouts are inflated with attachToRoot false, because the RecyclerView
                    // attaches rows itself.
                    itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.recycler_cells_tagCategoryResult_header, parent, false);
                    return new MenuItemHeaderViewHolder(itemView, this);
                case (int)eTypeView.SeeAllPosts:
                    
                    itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.recycler_cells_menuItem_seeAllPosts, parent, false);
                    return new MenuItemSeeAllPostsViewHolder(itemView, this);
                case (int)eTypeView.Tag:
                    itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.recycler_cells_menuItem_tag, parent, false);
                    return new MenuItemTagViewHolder(itemView, this);
                case (int)eTypeView.EmptyState:
                    itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.recycler_cells_emptyState, parent, false);
                    return new Components.ViewHolders.EmptyStateViewHolder(itemView);

                default:
                    // A view type outside the four enum values gets no holder. GetItemViewType
                    // only ever returns those four.
                    return null;
            }

        }
        public override int GetItemViewType(int position)
        {
            // Any exception while deciding the type, for example missing data, is logged and the
            // row falls back to the Tag type.
            try
            {
                if (position == 0)
                {
                    return (int)eTypeView.Header;
                }
                else if (Datas.NoResult)
                {
                    return (int)eTypeView.EmptyState;
                }
                else if (position == 1 && Datas.CurentItem.IsClickable)
                {
                    return (int)eTypeView.SeeAllPosts;
                }
                else
                {
                    return (int)eTypeView.Tag;
                }
            }
            catch (Exception ex)
            {
                AppCenterHelper.TrackError("MenuItemRecyclerAdapter", "GetItemViewType", ex);
            }
            return (int)eTypeView.Tag;
        }
        public override int ItemCount
        {
            get
            {
                // Header plus one empty-state row.
                if(Datas.NoResult)
                {
                    return 2;
                }

                
                // Children plus the header plus the optional see-all row. For example, 3 children
                // of a clickable item give 3 + 1 + 1 = 5 rows.
                return Datas.MenuLevel.Children.Count + 1 + (Datas.CurentItem.IsClickable ? 1 : 0);
            }
        }

        public void OnMenuItemCellClick(View view)
        {
            // The label's Tag holds the child index stored by MenuItemTagViewHolder.Init, so it
            // indexes the same Children list.
            int position = Convert.ToInt32(((TextView)view).Tag);
            MenuItem menuItemData = Datas.MenuLevel.Children[position];
            Fragment fragment;
            string navigationStackItemTitle = "";
            // Items with children open another menu level. Leaf items open the list of their
            // posts.
            if (menuItemData.HasChildren)
            {
                fragment = new MenuItemFragment(_MainActivity, menuItemData, false);
                navigationStackItemTitle = "MenuItemFragment";
            }
            else
            {
                fragment = new MenuItemResultFragment(_MainActivity, menuItemData);
                navigationStackItemTitle = "MenuItemResultFragment";
            }

            _MainActivity.NavigateToFragment(fragment, navigationStackItemTitle);
        }

        public void OnMenuItemSeeAllPostsClick(View view)
        {
            // Opens the post list for the current item itself, not for one of its children.
            Fragment fragment = new MenuItemResultFragment(_MainActivity, Datas.CurentItem);
            _MainActivity.NavigateToFragment(fragment, "MenuItemResultFragment");
        }

        public void OnHeaderBackBtnClick(View view)
        {
            _MainActivity.OnBackPressed();
        }

        public void OnHeaderActionBtnClick(View view)
        {
            // Without a connection the click does nothing.
            if (ConnectivityTest.CheckConnection())
            {
                MenuItemActionBottomDialog actionDialog = MenuItemActionBottomDialog.NewInstance(_ActionBtnData, _MainActivity);
                actionDialog.Show(_MainActivity.SupportFragmentManager, "");
            }
        }

        public void SetActionBtnData()
        {
            _ActionBtnData = Datas.CurentItem;
        }

        /// <summary>
        /// Swaps in a new data set. Action data is updated only when the new object has both a
        /// current item and a level; otherwise the previous item is kept. A full redraw follows
        /// because the row count and layout may change completely.
        /// </summary>
        internal void UpdateDataSet(MenuItemRecyclerObject newObject)
        {
            Datas = newObject;
            
            if (newObject.CurentItem != null && newObject.MenuLevel != null)
            {
                SetActionBtnData();
            }
            NotifyDataSetChanged();
        }
    }
    /// <summary>
    /// Row that offers the posts of the current item. A click on its label is passed to the
    /// adapter.
    /// </summary>
    public class MenuItemSeeAllPostsViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
    {
        public TextView LabelTxt { get; set; }
        IMenuItemViewHoldersClicks _MListener;

        public MenuItemSeeAllPostsViewHolder(View itemView, IMenuItemViewHoldersClicks listener) : base(itemView)
        {
            _MListener = listener;

            LabelTxt = itemView.FindViewById<TextView>(Resource.Id.recycler_cell_menuItem_seeAllPosts_label);
            LabelTxt.SetOnClickListener(this);
        }
        public void OnClick(View view)
        {
            _MListener.OnMenuItemSeeAllPostsClick(LabelTxt);
        }
        public void Init(Android.Content.Res.AssetManager assets)
        {
            LabelTxt.InitCustomTextView(assets, Texts.SeeAllPosts, true, 20f, Colors.BlackColorCode, null);
            LabelTxt.Typeface = Fonts.SemiBoldTextStyle(assets);
        }
    }
    
    /// <summary>
    /// Row for one child item. The child's index is kept in the label's Tag so the click can be
    /// resolved without keeping the item.
    /// </summary>
    public class MenuItemTagViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
    {
        public TextView LabelTxt { get; set; }
        public ImageButton SubscriptionBtn { get; set; }
        IMenuItemViewHoldersClicks _MListener;

        public MenuItemTagViewHolder(View itemView, IMenuItemViewHoldersClicks listener) : base(itemView)
        {
            _MListener = listener;

            LabelTxt = itemView.FindViewById<TextView>(Resource.Id.recycler_cell_menuItem_tag_label);
            SubscriptionBtn = itemView.FindViewById<ImageButton>(Resource.Id.recycler_cell_menuItem_tag_subscribe_btn);
            LabelTxt.SetOnClickListener(this);
        }
        public void OnClick(View view)
        {
            _MListener.OnMenuItemCellClick(LabelTxt);
        }
        public void Init(MenuItem menuItem, int position, Android.Content.Res.AssetManager assets)
        {
            LabelTxt.InitCustomTextView(assets, menuItem.Label, true, 16.7f, Colors.BlackColorCode, null);
            // Rewritten on every bind, because recycled holders would otherwise keep the index of
            // an earlier row.
            LabelTxt.Tag = position;
            // The subscription button is shown only when the subscription is active and has an id.
            // Both branches set visibility, so recycled rows cannot keep a stale state.
            if (menuItem.UserSubscriptionIsActive && menuItem.UserSubscriptionId != null)
            {
                SubscriptionBtn.Visibility = ViewStates.Visible;
            }
            else
            {
                SubscriptionBtn.Visibility = ViewStates.Gone;
            }
        }
       
    }
    /// <summary>
    /// Header row with the item's image, its title, a parent breadcrumb, a back button and an
    /// action button.
    /// </summary>
    public class MenuItemHeaderViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
    {
        public ImageView TopImageView { get; set; }
        public ImageButton BackBtn { get; set; }
        public TextView TxtView { get; set; }
        public TextView MenuItemPathTxt{ get; set; }
        public ImageButton ActionBtn { get; set; }

        public RelativeLayout Layout { get; set; }
        IMenuItemHeaderViewHolder _MListener;

        public MenuItemHeaderViewHolder(View itemView, IMenuItemHeaderViewHolder listener) : base(itemView)
        {
            _MListener = listener;

            TopImageView = itemView.FindViewById<ImageView>(Resource.Id.recycler_cell_tagCategoryResult_header_img);
            BackBtn = itemView.FindViewById<ImageButton>(Resource.Id.recycler_cell_tagCategoryResult_header_back_btn);
            TxtView = itemView.FindViewById<TextView>(Resource.Id.recycler_cell_tagCategoryResult_header_txt);
            MenuItemPathTxt = itemView.FindViewById<TextView>(Resource.Id.recycler_cell_tagCategoryResult_header_menuitempath);
            ActionBtn = itemView.FindViewById<ImageButton>(Resource.Id.recycler_cell_tagCategoryResult_header_action_btn);

            Layout = itemView.FindViewById<RelativeLayout>(Resource.Id.recycler_cell_tagCategoryResult_header_layout);

            // Both buttons share this holder as their listener, and OnClick tells them apart by
            // view id.
            BackBtn.SetOnClickListener(this);
            ActionBtn.SetOnClickListener(this);
        }

        public void OnClick(View view)
        {
            if(view.Id == Resource.Id.recycler_cell_tagCategoryResult_header_back_btn)
            {
                _MListener.OnHeaderBackBtnClick(BackBtn);
            }
            else if(view.Id == Resource.Id.recycler_cell_tagCategoryResult_header_action_btn)
            {
                _MListener.OnHeaderActionBtnClick(ActionBtn);
            }
        }

        public void Init(MenuItem menuItem, Android.Content.Res.AssetManager assets, bool withoutBackBtn, string parentsBreadCrumb)
        {
            TopImageView.InitCustomImageView(menuItem.Image, Resource.Drawable.default_medias, true);
            TxtView.InitCustomTextView(assets, menuItem.Label, true, 23f, Colors.WhiteColorCode, null);
            TxtView.Typeface = Fonts.BoldTextStyle(assets);

            // Set visible on every bind. An empty breadcrumb still shows an empty line.
            MenuItemPathTxt.Visibility = ViewStates.Visible;
            MenuItemPathTxt.InitCustomTextView(assets, parentsBreadCrumb, true, 12f, Colors.WhiteColorCode, null);
            MenuItemPathTxt.Typeface = Fonts.SemiBoldTextStyle(assets);
            if (withoutBackBtn)
            {
                BackBtn.Visibility = ViewStates.Gone;
            }
            else
            {
                BackBtn.Visibility = ViewStates.Visible;
            }

            // Tag items get no action button, so the action dialog can only be opened for other
            // item types.
            if(menuItem.Type == eMenuItemType.Tag)
            {
                ActionBtn.Visibility = ViewStates.Gone;
            }
            else
            {
                ActionBtn.Visibility = ViewStates.Visible;
            }
            
        }
    }
    /// <summary>
    /// Data for one menu level. The constructor fills in an empty level, empty child and parent
    /// lists and a blank current item, so the adapter has non-null collections to count and bind
    /// before real data arrives.
    /// </summary>
    public class MenuItemRecyclerObject : RecyclerObject
    {
        public MenuLevel MenuLevel { get; set; }
        public MenuItem CurentItem { get; set; }
        public bool WithoutBackBtn { get; set; }

        public MenuItemRecyclerObject()
        {
            MenuLevel = new MenuLevel() { Item = new MenuItem(), Children = new List<MenuItem>(), Parents = new List<MenuItem>() };
            CurentItem = new MenuItem();
           
            // Marked as not on the last page.
            LastPage = false;
        }
    }
}
