/*
 * Feeds a RecyclerView that lists the posts of one menu item. Row 0 is a header, then comes either
 * a single empty-state row or one row per post, followed by a loading row while more pages remain.
 * GetItemViewType picks a row kind from the position and from the post's OnTop and HeaderImage.
 * OnCreateViewHolder inflates the matching layout, and OnBindViewHolder repeats the same tests to
 * cast and fill the holder, so these three must stay in step. Binding near the end raises
 * NeedMorePosts so the owner can load the next page. The adapter also handles clicks from the post
 * and header holders.
 */
using System;

using Android.Content.Res;
using Android.Views;
using Android.Widget;

using AndroidX.RecyclerView.Widget;

using KBSuite.ApiMobileDTO;

using DrateTix.Droid2.Components;
using DrateTix.Droid2.Utils;
using DrateTix.Droid2.Components.ViewHolders;
using DrateTix.Core.Helpers;
using DrateTix.Core.Translations;
using DrateTix.Core.Utils;

namespace DrateTix.Droid2.Fragments
{
    public class TagCategoryResultRecyclerAdapter : RecyclerView.Adapter, IPostViewHolderClicks, IMenuItemHeaderViewHolder
    {
        MainActivity _MainActivity;
        View _HomePageFragment;
        /// <summary>
        /// Taken from data.MenuItem once in the constructor. Replacing Datas or its MenuItem later
        /// does not change what the header action dialog receives.
        /// </summary>
        KBSuite.ApiMobileDTO.MenuItem _ActionBtnMenuItemObject;

        public MenuItemResultObject Datas;
        /// <summary>
        /// Raised from OnBindViewHolder when the row five from the end is bound. The adapter itself
        /// loads nothing.
        /// </summary>
        public event EventHandler NeedMorePosts;

        public TagCategoryResultRecyclerAdapter(MenuItemResultObject data, MainActivity mainActivity, View homePageFragment)
        {
            Datas = data;
            _MainActivity = mainActivity;
            _HomePageFragment = homePageFragment;
            _ActionBtnMenuItemObject = data.MenuItem;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            if (position == 0)
            {
                var viewHolder = holder as TagCategoryResultHeaderViewHolder;
                viewHolder.Init(Datas.MenuItem, _MainActivity.Assets);
            }
            else if (Datas.NoResult)
            {
                var viewHolder = holder as EmptyStateViewHolder;
                viewHolder.Init(Datas.EmptyStateType, _MainActivity.Assets);
            }
            else
            {
                // With 20 posts and more pages, ItemCount is 22, so binding position 17 (the 17th
                // post) raises the event. It fires again each time that position is rebound.
                if (position == ItemCount - 5) NeedMorePosts?.Invoke(this, EventArgs.Empty);

                // Checked by holder type rather than by position. A loading holder produced by the
                // catch in GetItemViewType is therefore filled here without indexing Items.
                if (holder.GetType() == typeof(ViewHolderLoading))
                {
                    var viewHolder = holder as ViewHolderLoading;
                    viewHolder.Init();
                }
                else
                {
                    // Post rows start after the header, so position 1 is Items[0]. The same
                    // zero-based index is passed to Init.
                    var post = Datas.PostListObject.Items[position - 1];

                    if (post.OnTop)
                    {
                        var viewHolder = holder as BackgroundImage_PostViewHolder;
                        viewHolder.Init(post, _MainActivity.Assets, position - 1);

                        // OnTop cards fill the row, with a 10-pixel right margin.
                        var style = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
                        style.SetMargins(0, 0, 10, 0);
                        viewHolder.MainCardView.LayoutParameters = style;
                    }
                    else
                    {
                        // Must match GetItemViewType: a blank HeaderImage produced a NoLeftImage
                        // holder, and any other value a LeftImage holder.
                        if (string.IsNullOrWhiteSpace(post.HeaderImage))
                        {
                            var viewHolder = holder as NoLeftImage_PostViewHolder;
                            viewHolder.Init(post, _MainActivity.Assets, position - 1);
                        }
                        else
                        {
                            var viewHolder = holder as LeftImage_PostViewHolder;
                            viewHolder.Init(post, _MainActivity.Assets, position - 1);
                        }
                    }
                }
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = null;

            switch (viewType)
            {
                case (int)eTypeView.WithOnTopImagePost:
                    // The WithOnTopImagePost kind is used for posts that are not on top but have a
                    // header image, and it gets the left-image layout.
                    itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.view_homepage_leftimage_post, parent, false);
                    return new LeftImage_PostViewHolder(itemView, this);

                case (int)eTypeView.WithNoOnTopImagePost:
                    itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.view_homepage_noleftimage_post, parent, false);
                    return new NoLeftImage_PostViewHolder(itemView, this);

                case (int)eTypeView.Header:
                    itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.view_menuitem_header, parent, false);
                    return new TagCategoryResultHeaderViewHolder(itemView, this);

                case (int)eTypeView.Loading:
                    itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.view_loading_item, parent, false);
                    return new ViewHolderLoading(itemView, this);

                case (int)eTypeView.EmptyState:
                    itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.view_emptystates, parent, false);
                    return new EmptyStateViewHolder(itemView);

                case (int)eTypeView.OnTopPost:
                    itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.view_homepage_backgroundimage_post, parent, false);
                    return new BackgroundImage_PostViewHolder(itemView, this);
            }

            // Reached only for a view type not handled by the switch.
            return null;
        }

        /// <summary>
        /// The values double as the int view types returned by GetItemViewType and matched in
        /// OnCreateViewHolder.
        /// </summary>
        private enum eTypeView
        {
            Header,
            EmptyState,
            Loading,
            OnTopPost,
            WithOnTopImagePost,
            WithNoOnTopImagePost
        }

        public override int GetItemViewType(int position)
        {
            try
            {
                // The header is tested before NoResult, so it shows even when there are no
                // results. Every other row is then the empty state.
                if (position == 0) return (int)eTypeView.Header;
                if (Datas.NoResult) return (int)eTypeView.EmptyState;

                // With N posts, position N is the last post. When more pages remain, the row after
                // it, position N + 1, is the loading view.
                if (position == Datas.PostListObject.Items.Count + 1 && !Datas.LastPage) return (int)eTypeView.Loading;

                var post = Datas.PostListObject.Items[position - 1];

                if (post.OnTop) return (int)eTypeView.OnTopPost;

                if (string.IsNullOrWhiteSpace(post.HeaderImage)) return (int)eTypeView.WithNoOnTopImagePost;

                return (int)eTypeView.WithOnTopImagePost;
            }
            catch (Exception e)
            {
                AppCenterHelper.TrackError("MenuItemResultFragment", "GetItemViewType", e);
                // On any failure the row is treated as a loading row.
                return (int)eTypeView.Loading;
            }
        }

        /// <summary>
        /// With NoResult the list is header plus empty state, so 2 rows; otherwise 1 header row
        /// plus one row per post, and the loading row while more pages remain.
        /// </summary>
        public override int ItemCount
        {
            get
            {
                if (Datas.NoResult) return 2;
                // For example, 20 posts give 22 rows while more pages remain (header, posts at 1
                // to 20, loading at 21) and 21 rows on the last page.
                return Datas.PostListObject.Items.Count + 1 + (Datas.LastPage ? 0 : 1);
            }
        }

        public void OnPostViewHolder_CellClick(View view)
        {
            CustomTextView.OnClickPostCell(view, _MainActivity);
        }

        public void OnPostViewHolder_ActionBtnClick(View view)
        {
            // The view's Tag is converted to an int and used as a zero-based index into Items,
            // matching the position - 1 that binding passes to Init.
            var post = Datas.PostListObject.Items[Convert.ToInt32(view.Tag)];
            // The PostShareState setting chooses whether the post's Url or its SourceUrl is
            // shared.
            var url = Settings.PostShareState == ePostShare.URL ? post.Url : post.SourceUrl;
            var action = PostShareBottomDialog.NewInstance(post.Title, post.RawHeaderTextOrSummary, url, _MainActivity);
            action.Show(_MainActivity.SupportFragmentManager, "");
        }

        public void OnHeaderBackBtnClick(View view)
        {
            _MainActivity.OnBackPressed();
        }

        public void OnHeaderActionBtnClick(View view)
        {
            var action = MenuItemActionBottomDialog.NewInstance(_ActionBtnMenuItemObject, _MainActivity);
            action.Show(_MainActivity.SupportFragmentManager, "");
        }

        public void OnPostViewHolder_TagClick(View view)
        {
            // The clicked view is cast directly, so tag clicks must come from a TextView.
            var textView = (TextView)view;
            CustomTextView.OnClickTagTextView(textView, _MainActivity);
        }
    }
}
