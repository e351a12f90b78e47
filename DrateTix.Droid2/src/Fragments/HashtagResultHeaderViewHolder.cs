/*
 * Header row of the hashtag result list: it shows the hashtag label in bold with a leading '#',
 * and reports back-button taps to the IMenuItemHeaderViewHolder passed in, which for the hashtag
 * adapter calls the activity's OnBackPressed.
 */
using Android.Content.Res;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using DrateTix.Core.Helpers;
using DrateTix.Core.Translations;
using DrateTix.Droid2.Components;
using DrateTix.Droid2.Utils;

namespace DrateTix.Droid2.Fragments
{
    public class HashtagResultHeaderViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
    {
        public TextView Label;
        public ImageButton BackBtn;
        IMenuItemHeaderViewHolder _MListener = null;
        public HashtagResultHeaderViewHolder(View itemView, IMenuItemHeaderViewHolder listener) : base(itemView)
        {
            _MListener = listener;

            Label = itemView.FindViewById<TextView>(Resource.Id.HashtagResultHeaderViewHolder_Label);
            BackBtn = itemView.FindViewById<ImageButton>(Resource.Id.HashtagResultHeaderViewHolder_BackBtn);
            BackBtn.SetOnClickListener(this);
        }

        /// <summary>
        /// Only the back button registers this holder as its click listener, yet the id is still
        /// checked before the listener is called.
        /// </summary>
        public void OnClick(View view)
        {
            int id = view.Id;

            // Back Button
            if (id == Resource.Id.HashtagResultHeaderViewHolder_BackBtn)
            {
                _MListener.OnHeaderBackBtnClick(BackBtn);
            }
        }

        public void Init(string label, AssetManager assets)
        {
            CustomTextView.InitCustomTextView(Label, assets, $"#{label}", true, 23);
            // The typeface is set after InitCustomTextView, so the label ends up bold.
            Label.Typeface = Fonts.BoldTextStyle(assets);
        }
    }
}
