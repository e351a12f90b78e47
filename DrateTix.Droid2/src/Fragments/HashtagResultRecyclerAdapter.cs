/*
 * Renders the shared HashtagResultObject that the fragment fills page by page. GetItemViewType
 * picks a row kind from the position, the NoResult flag, LastPage and each post's OnTop and
 * HeaderImage; OnCreateViewHolder inflates the matching layout, and OnBindViewHolder fills it.
 * Binding the row three from the end raises NeedMorePosts, which the fragment answers by loading
 * the next page and notifying this adapter. The adapter is also the click listener for its view
 * holders, handling the share button, tag taps, post cells and the header's back button.
 */
using Android.Runtime;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using DrateTix.Droid2.Utils;
using System;
using DrateTix.Core.Helpers;
using KBSuite.ApiMobileDTO;
using Android.Widget;
using AndroidX.Fragment.App;
using DrateTix.Core.Translations;
using DrateTix.Droid2.Components;
using DrateTix.Core.Utils;
using DrateTix.Droid2.Components.ViewHolders;

namespace DrateTix.Droid2.Fragments
{
    /// <summary>
    /// Post list for one hashtag: position 0 is the header, then posts at position - 1 and a loading
    /// row while more pages remain, or a single empty-state row when there are no results.
    /// </summary>
    public class HashtagResultRecyclerAdapter : RecyclerView.Adapter, IPostViewHolderClicks, IMenuItemHeaderViewHolder
    {
        MainActivity _MainActivity = null;
        View _HashtagResultFragment = null;
        /// <summary>
        /// These int values are what GetItemViewType returns and OnCreateViewHolder switches on, so
        /// the two must stay in step.
        /// </summary>
        enum eTypeView { Header, EmptyState, Loading, OnTopPost, WithOnTopImagePost, WithNoOnTopImagePost }
        /// <summary>
        /// Shared with the fragment, which changes its posts and flags before notifying; the
        /// adapter never writes to it.
        /// </summary>
        public HashtagResultObject Datas = null;
        public event EventHandler NeedMorePosts;

        public HashtagResultRecyclerAdapter(HashtagResultObject data, MainActivity mainActivity, View hashtagResultFragment)
        {
            Datas = data;
            _MainActivity = mainActivity;
            _HashtagResultFragment = hashtagResultFragment;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // Header
            if (position == 0)
            {
                HashtagResultHeaderViewHolder header = holder as HashtagResultHeaderViewHolder;
                // A blank label shows as "..." until a page with a label arrives; the header adds
                // the leading #.
                header.Init(string.IsNullOrWhiteSpace(Datas.PostListObject.Label) ? "..." : Datas.PostListObject.Label, _MainActivity.Assets);
                return;
            }

            // Empty state
            if (Datas.NoResult)
            {
                // With NoResult, ItemCount is 2, so the only row after the header is this empty
                // state.
                EmptyStateViewHolder emptyStateViewHolder = holder as EmptyStateViewHolder;
                emptyStateViewHolder.Init(Datas.EmptyStateType, _MainActivity.Assets);
                return;
            }

            // Check if it is near the end
            if (position == ItemCount - 3)
            {
                // With 10 posts and more pages left, ItemCount is 12 (header at 0, posts at 1 to
                // 10, loading at 11), so binding position 9, the ninth post, asks for the next
                // page. The fragment's loading guard ignores a request while a page is in flight.
                if (NeedMorePosts != null)
                    NeedMorePosts(this, EventArgs.Empty);
            }

            // Loading
            if (holder.GetType() == typeof(ViewHolderLoading))
            {
                // Loading rows are recognised by holder type, because their position has no post
                // behind it.
                ViewHolderLoading viewHolderLoading = holder as ViewHolderLoading;
                viewHolderLoading.Init();
                return;
            }

            // Init viewholder
            PostListItem postDatas = Datas.PostListObject.Items[position - 1];

            // On Top POST
            if (postDatas.OnTop)
            {
                // OnTop posts get the background-image card, with its layout params and a 10-unit
                // right margin set in code on each bind.
                BackgroundImage_PostViewHolder onTopPostViewholder = holder as BackgroundImage_PostViewHolder;
                onTopPostViewholder.Init(postDatas, _MainActivity.Assets, position - 1);

                // Set MarginLayout
                ViewGroup.MarginLayoutParams lp = new Android.Widget.LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
                lp.SetMargins(0, 0, 10, 0);
                onTopPostViewholder.MainCardView.LayoutParameters = lp;
                return;
            }

            // Has image
            if (!string.IsNullOrWhiteSpace(postDatas.HeaderImage))
            {
                // This cast matches the holder that GetItemViewType chose from the same
                // HeaderImage test.
                LeftImage_PostViewHolder leftPostViewholder = holder as LeftImage_PostViewHolder;
                leftPostViewholder.Init(postDatas, _MainActivity.Assets, position - 1);
            }
            // Has no image
            else
            {

                NoLeftImage_PostViewHolder noImagePostViewholder = holder as NoLeftImage_PostViewHolder;
                noImagePostViewholder.Init(postDatas, _MainActivity.Assets, position - 1);
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Init View holder
            View itemView = null;
            switch (viewType)
            {
                case (int)eTypeView.WithOnTopImagePost:
                    itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.thumbnail_with_image, parent, false);
                    return new LeftImage_PostViewHolder(itemView, this);

                case (int)eTypeView.WithNoOnTopImagePost:
                    itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.thumbnail_without_image, parent, false);
                    return new NoLeftImage_PostViewHolder(itemView, this);

                case (int)eTypeView.Header:
                    itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.hashtag_result_header, parent, false);
                    return new HashtagResultHeaderViewHolder(itemView, this);

                case (int)eTypeView.Loading:
                    itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.data_items_loading, parent, false);
                    return new ViewHolderLoading(itemView, this);

                case (int)eTypeView.EmptyState:
                    itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.empty_state, parent, false);
                    return new EmptyStateViewHolder(itemView);

                case (int)eTypeView.OnTopPost:
                    itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.thumbnail_with_background_image, parent, false);
                    return new BackgroundImage_PostViewHolder(itemView, this);
            }
            return null;
        }

        public override int GetItemViewType(int position)
        {
            // The order matters: header first, then empty state, then the loading slot at
            // Items.Count + 1, so only real post positions reach the index below.
            try
            {
                // Header
                if (position == 0)
                    return (int)eTypeView.Header;

                // Show empty state instead
                if (Datas.NoResult)
                    return (int)eTypeView.EmptyState;

                // Loading, after the last post
                if (position == Datas.PostListObject.Items.Count + 1 && !Datas.LastPage)
                    return (int)eTypeView.Loading;

                // Init viewholder
                PostListItem postDatas = Datas.PostListObject.Items[position - 1];

                // On Top POST
                if (postDatas.OnTop)
                    return (int)eTypeView.OnTopPost;
                // Has no image
                else if (string.IsNullOrWhiteSpace(postDatas.HeaderImage))
                    return (int)eTypeView.WithNoOnTopImagePost;
                else
                    return (int)eTypeView.WithOnTopImagePost;
            }
            catch (Exception ex)
            {
                // Any failure, such as an index past the posts, is logged and shown as a loading
                // row rather than thrown.
                AppCenterHelper.TrackError(nameof(HashtagResultFragment), nameof(GetItemViewType), ex);
                return (int)eTypeView.Loading;
            }
        }

        public override int ItemCount
        {
            get
            {
                // No results gives two rows: the header and the single empty-state row.
                if (Datas.NoResult) return 2;
                // The header adds 1 to the post count, and the loading row 1 more while more pages
                // remain.
                return Datas.PostListObject.Items.Count + 1 + (Datas.LastPage ? 0 : 1);
            }
        }
        public void OnPostViewHolder_CellClick(View view) => CustomTextView.OnClickPostCell(view, _MainActivity);

        public void OnPostViewHolder_ActionBtnClick(View view)
        {
            // The view's Tag is read as the post's index in Items. Settings.PostShareState decides
            // whether the shared link is the post's Url or its SourceUrl.
            PostListItem item = Datas.PostListObject.Items[Convert.ToInt32(view.Tag)];
            string url = Settings.PostShareState == ePostShare.URL ? item.Url : item.SourceUrl;
            var modal = PostShareBottomDialog.NewInstance(item.Title, item.RawHeaderTextOrSummary, url, _MainActivity);
            modal.Show(_MainActivity.SupportFragmentManager, "");
        }

        /// <summary>
        /// Back in the header behaves like the system back button; the header's action button does
        /// nothing here.
        /// </summary>
        public void OnHeaderBackBtnClick(View view) => _MainActivity.OnBackPressed();
        public void OnHeaderActionBtnClick(View view) { }

        public void OnPostViewHolder_TagClick(View view)
        {
            // Tag taps arrive as the tapped TextView, which is handed on together with the
            // activity.
            TextView textView = (TextView)view;
            CustomTextView.OnClickTagTextView(textView, _MainActivity);
        }
    }
}
