/*
 * Holds the header row of the bookmarks list: a title label and a back button whose clicks go to
 * the listener passed in, which here is the adapter. The constructor finds both views and
 * registers the holder as the button's click handler. Init styles the label.
 */
using Android.Content.Res;
using Android.Views;
using Android.Widget;
using DrateTix.Core.Helpers;
using DrateTix.Core.Translations;
using DrateTix.Droid2.Components;
using DrateTix.Droid2.Utils;
using AndroidX.RecyclerView.Widget;

namespace DrateTix.Droid2.Fragments
{
    public class BookmarksHeaderViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
    {
        public TextView Label;
        public ImageButton BackBtn;
        private IBookmarksHeaderViewHolderClick _MListener;

        public BookmarksHeaderViewHolder(View itemView, IBookmarksHeaderViewHolderClick listener) : base(itemView)
        {
            _MListener = listener;

            Label = itemView.FindViewById<TextView>(Resource.Id.bookmarks_label);
            BackBtn = itemView.FindViewById<ImageButton>(Resource.Id.bookmarks_back_btn);

            BackBtn.SetOnClickListener(this);
        }

        public void OnClick(View view)
        {
            if (view.Id == Resource.Id.bookmarks_back_btn)
            {
                _MListener.OnBackBtnClick(BackBtn);
            }
        }

        /// <summary>
        /// Called from OnBindViewHolder on every bind, so the text, size, colour and bold font are
        /// reapplied each time the header is shown.
        /// </summary>
        public void Init(AssetManager assets)
        {
            CustomTextView.InitCustomTextView(Label, assets, Texts.Bookmarks, true, 30f, Colors.BlackColorCode, null);
            Label.Typeface = Fonts.BoldTextStyle(assets);
        }

    }
}
