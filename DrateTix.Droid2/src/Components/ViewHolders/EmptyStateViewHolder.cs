/*
 * Fills a list row that stands for an empty state. Init takes the message from
 * EmptyStateViewModel, shows it without upper-casing, and picks the illustration through
 * GetEmptyStateImageCode.
 */
using Android.Content.Res;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using DrateTix.Core.ViewModels;
using RecyclerView = AndroidX.RecyclerView.Widget.RecyclerView;

namespace DrateTix.Droid2.Components.ViewHolders
{
    internal class EmptyStateViewHolder : RecyclerView.ViewHolder
    {
        public TextView Label;
        public ImageView Image;

        public EmptyStateViewHolder(View itemView) : base(itemView)
        {
            Label = itemView.FindViewById<TextView>(Resource.Id.emptystate_message_textview);
            Image = itemView.FindViewById<ImageView>(Resource.Id.emptystate_imageView);
        }

        /// <summary>
        /// This mapping also sends CATEGORIES and DEFAULT to the new-posts illustration, unlike the
        /// one in BaseFragment. A type that is not listed here returns 0.
        /// </summary>
        public int GetEmptyStateImageCode(eTypeEmptyState type)
        {
            var drawableIndex = 0;
            switch (type)
            {
                case eTypeEmptyState.BOOKMARKS:
                    drawableIndex = Resource.Drawable.bookmarks_emptystate_illustration;
                    break;
                case eTypeEmptyState.POSTS:
                case eTypeEmptyState.NO_SUBSCRIPTIONS:
                case eTypeEmptyState.SUB_MSG:
                case eTypeEmptyState.NEWS:
                case eTypeEmptyState.FAV:
                case eTypeEmptyState.WAITING_PASSWORD:
                case eTypeEmptyState.WELCOME:
                case eTypeEmptyState.SEE_MORE:
                case eTypeEmptyState.CATEGORIES:
                case eTypeEmptyState.OTHER_USER_POST:
                case eTypeEmptyState.DEFAULT:
                case eTypeEmptyState.SERVER_ERROR:
                    drawableIndex = Resource.Drawable.newposts_emptystate_illustration;
                    break;
                case eTypeEmptyState.NO_POSTS:
                    drawableIndex = Resource.Drawable.default_placeholder_square_big;
                    break;
            }
            return drawableIndex;
        }

        public void Init(eTypeEmptyState type, AssetManager assets)
        {
            var (notification, message) = EmptyStateViewModel.GetInfosEmptyState(type);
            Label.InitCustomTextView(assets, message, true);

            var image = GetEmptyStateImageCode(type);
            Image.SetImageResource(image);
        }
    }
}
