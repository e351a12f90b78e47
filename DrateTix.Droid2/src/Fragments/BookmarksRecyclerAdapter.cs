/*
 * Maps the shared BookmarksRecyclerObject onto a RecyclerView by choosing a row kind per position:
 * header, post, loading row or empty state. GetItemViewType and ItemCount derive the layout from
 * PostList, LastPage and NoResult. OnCreateViewHolder inflates the matching layout, and
 * OnBindViewHolder fills it. Binding near the end raises NeedMorePosts so the owner can fetch the
 * next page, and the owner must then call NotifyDataSetChanged for the new rows to appear. Clicks
 * from the row holders come back here and become navigation, sharing or tag handling through the
 * main activity.
 */
using System;
using Android.Views;
using DrateTix.Core.Helpers;
using DrateTix.Core.Utils;
using DrateTix.Droid2.Components;
using DrateTix.Droid2.Components.ViewHolders;
using DrateTix.Droid2.Utils;
using KBSuite.ApiMobileDTO;
using Android.Widget;
using static Android.Views.ViewGroup;

using Android.Graphics;
using Android.Views.InputMethods;

using DrateTix.Core.ViewModels;
using AndroidX.RecyclerView.Widget;
using AndroidX.Fragment.App;

namespace DrateTix.Droid2.Fragments
{
    /// <summary>
    /// Position 0 is always the header. Post rows at positions 1..Count map to PostList[position -
    /// 1], followed by a loading row while more pages remain. When NoResult is set, a single
    /// empty-state row replaces all posts.
    /// </summary>
    public class BookmarksRecyclerAdapter : RecyclerView.Adapter, IPostViewHolderClicks, IBookmarksHeaderViewHolderClick
    {
        private MainActivity _MainActivity;
        private View _BookmarkFragment;

        /// <summary>
        /// Shared with the fragment by reference, so changes made there show here after a notify.
        /// </summary>
        private BookmarksRecyclerObject Datas { get; set; }

        public event EventHandler NeedMorePosts;

        /// <summary>
        /// The numbers are the view type ids RecyclerView uses to reuse holders, so GetItemViewType
        /// and OnCreateViewHolder must agree on them.
        /// </summary>
        private enum eTypeView
        {
            OnTop = 0,
            NotOnTop_WithImage = 1,
            NotOnTop_WithoutImage = 2,
            Loading = 3,
            Header = 4,
            EmptyState = 5
        }

        public BookmarksRecyclerAdapter(BookmarksRecyclerObject data, MainActivity mainActivity, View bookmarkFragment) : base()
        {
            Datas = data;
            _MainActivity = mainActivity;
            _BookmarkFragment = bookmarkFragment;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            if (position == 0)
            {
                // The cast relies on GetItemViewType returning Header for position 0, so the
                // holder created for this position is of this type.
                BookmarksHeaderViewHolder holderHeader = holder as BookmarksHeaderViewHolder;
                holderHeader.Init(_MainActivity.Assets);
                return;
            }

            // With NoResult set, ItemCount is 2, so the only other position is 1, the empty-state
            // row.
            if (Datas.NoResult)
            {
                EmptyStateViewHolder holderEmptyState = holder as EmptyStateViewHolder;
                holderEmptyState.Init(Datas.EmptyStateType, _MainActivity.Assets);
                return;
            }

            // Binding the second-to-last row asks the fragment for the next page. With 20 posts and
            // more to come, ItemCount is 22 and the request fires at position 20, the last post.
            // Repeats during a fetch are dropped by the fragment.
            if (position == ItemCount - 2)
            {
                NeedMorePosts?.Invoke(this, EventArgs.Empty);
            }

            // The loading row is recognised by its holder type. It sits at position PostList.Count
            // + 1, one past the last post.
            if (holder.GetType() == typeof(ViewHolderLoading))
            {
                ViewHolderLoading holderLoading = holder as ViewHolderLoading;
                holderLoading.Init();
                return;
            }

            // Position 1 maps to index 0, because the header takes position 0.
            PostListItem item = Datas.PostList[position - 1];

            // The branches here follow the same OnTop and HeaderImage tests as GetItemViewType, so
            // each cast finds the holder created for that item.
            if (item.OnTop)
            {
                BackgroundImage_PostViewHolder holderOnTop = holder as BackgroundImage_PostViewHolder;
                holderOnTop.Init(item, _MainActivity.Assets,  position -1);
                LinearLayout.LayoutParams layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent);
                layoutParams.SetMargins(0, 0, 10, 0);
                holderOnTop.MainCardView.LayoutParameters = layoutParams;
                return;
            }

            if (string.IsNullOrWhiteSpace(item.HeaderImage))
            {
                NoLeftImage_PostViewHolder holderListNoImg = holder as NoLeftImage_PostViewHolder;
                holderListNoImg.Init(item, _MainActivity.Assets, position - 1);
                return;
            }

            LeftImage_PostViewHolder holderList = holder as LeftImage_PostViewHolder;
            holderList.Init(item, _MainActivity.Assets, position - 1);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = null;
            switch (viewType)
            {
                case (int)eTypeView.OnTop:
                    itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.viewholder_post_ontop, parent, false);
                    return new BackgroundImage_PostViewHolder(itemView, this);
                case (int)eTypeView.NotOnTop_WithImage:
                    itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.viewholder_post_list, parent, false);
                    return new LeftImage_PostViewHolder(itemView, this);
                case (int)eTypeView.NotOnTop_WithoutImage:
                    itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.viewholder_post_list_noimage, parent, false);
                    return new NoLeftImage_PostViewHolder(itemView, this);
                case (int)eTypeView.Loading:
                    itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.viewholder_loading, parent, false);
                    return new ViewHolderLoading(itemView, this);
                case (int)eTypeView.Header:
                    itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.bookmark_fragment_header, parent, false);
                    return new BookmarksHeaderViewHolder(itemView, this);
                case (int)eTypeView.EmptyState:
                    itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.viewholder_state, parent, false);
                    return new EmptyStateViewHolder(itemView);
            }

            // Reached only for a view type outside the enum.
            return null;
        }

        public override int GetItemViewType(int position)
        {
            try
            {
                if (position == 0)
                {
                    return (int)eTypeView.Header;
                }

                if (Datas.NoResult)
                {
                    return (int)eTypeView.EmptyState;
                }

                // While more pages are expected, a loading placeholder follows the last post. With
                // 20 posts that is position 21.
                if (position == Datas.PostList.Count + 1 && !Datas.LastPage)
                {
                    return (int)eTypeView.Loading;
                }
                else
                {
                    PostListItem item = Datas.PostList[position - 1];

                    if (item.OnTop)
                    {
                        return (int)eTypeView.OnTop;
                    }

                    if (string.IsNullOrWhiteSpace(item.HeaderImage))
                    {
                        return (int)eTypeView.NotOnTop_WithoutImage;
                    }

                    return (int)eTypeView.NotOnTop_WithImage;
                }
            }
            catch (Exception e)
            {
                AppCenterHelper.TrackError("BookmarksRecyclerAdapter", "GetItemViewType", e);
                // On any exception the row falls back to the loading layout, whose binding does
                // not read PostList.
                return (int)eTypeView.Loading;
            }
        }

        /// <summary>
        /// With 20 posts this is 22 while more pages remain and 21 once LastPage is set.
        /// </summary>
        public override int ItemCount
        {
            get
            {
                // The header plus a single empty-state row.
                if (Datas.NoResult)
                {
                    return 2;
                }

                // Header, posts, and the loading row while more pages remain.
                return Datas.PostList.Count + 1 + (Datas.LastPage ? 0 : 1);
            }
        }

        public void OnPostViewHolder_CellClick(View view)
        {
            CustomTextView.OnClickPostCell(view, _MainActivity);
        }

        public void OnPostViewHolder_ActionBtnClick(View view)
        {   
            // The clicked view's Tag is read as an index into PostList.
            PostListItem item = Datas.PostList[Convert.ToInt32(view.Tag)];
            // The shared link is either the post's Url or its SourceUrl, depending on the
            // PostShareState setting.
            var urlItem = Settings.PostShareState == ePostShare.URL ? item.Url : item.SourceUrl;
            PostShareBottomDialog sheetDialog = PostShareBottomDialog.NewInstance(item.Title, item.RawHeaderTextOrSummary, urlItem, _MainActivity);
            sheetDialog.Show(_MainActivity.SupportFragmentManager, string.Empty);
        }
      
        public void OnBackBtnClick(View view)
        {
            // The header's back button acts like the main activity's back press.
            _MainActivity.OnBackPressed();
        }

        public void OnPostViewHolder_TagClick(View view)
        {
            TextView textView = (TextView)view;
            CustomTextView.OnClickTagTextView(textView, _MainActivity);
        }
    }
}
