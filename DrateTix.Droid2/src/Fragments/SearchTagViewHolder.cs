/*
 * Shows one suggested tag as an image with an uppercase caption. Taps on either view go to the
 * listener with the caption, because Init stores the tag's id in the caption's Tag and the
 * listener reads the id from there.
 */
using Android;
using Android.OS;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using DrateTix.Core.Utils;
using DrateTix.Droid2.Components;
using KBSuite.ApiMobileDTO;
using Android.Content.Res;
using DrateTix.Droid2.Utils;
using Android.Views;
using Android.Content;

namespace DrateTix.Droid2.Fragments
{
    public class SearchTagViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
    {
        private ISearchTagViewHolderClick _MListener;

        public ImageView Image { get; set; }
        public TextView Lable { get; set; }
        public SearchTagViewHolder(View itemView, ISearchTagViewHolderClick listener) : base(itemView)
        {
            _MListener = listener;

            Lable = itemView.FindViewById<TextView>(Resource.Id.Search_Tag);
            Image = itemView.FindViewById<ImageView>(Resource.Id.Search_SuggestedImage);

            Image.SetOnClickListener(this);
            Lable.SetOnClickListener(this);

        }

        public void OnClick(View view)
        {
            // Only the two views registered in the constructor send clicks here, and both take the
            // same path.
            switch (view.Id)
            {
                case Resource.Id.Search_Tag:
                case Resource.Id.Search_SuggestedImage:
                    _MListener.OnSearchTagClick(Lable);
                    break;
            }
        }

        public void Init(Tag tag, AssetManager assets)
        {
            Lable.Text = tag.Label.ToUpper();
            Lable.TextSize = 11.3f;
            Lable.SetTextColor(Colors.White);
            Lable.Typeface = Fonts.BoldTextStyle(assets);
            // This id is what SearchSuggestedTagsRecyclerAdapter.OnSearchTagClick converts back to
            // an int, so the Tag must stay the numeric id.
            Lable.Tag = tag.Id;
       
            CustomImageView.InitCustomImageView(Image , tag.Image , Resource.Drawable.no_tags , true);
        }
    }
}
