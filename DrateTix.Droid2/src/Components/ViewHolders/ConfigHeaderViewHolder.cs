/*
 * Binds a settings header row: a title in the medium font and an image button whose taps are
 * forwarded to the listener.
 */
using Android.Content.Res;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using DrateTix.Droid2.Utils;

namespace DrateTix.Droid2.Components.ViewHolders
{
    public class ConfigHeaderViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
    {

        IRecyclerHeaderButtonViewHolderClick _MListener;

        public AppCompatTextView HeaderTextView;
        public ImageButton ImageBtn;

        public ConfigHeaderViewHolder(View itemView, IRecyclerHeaderButtonViewHolderClick listener) : base(itemView)
        {
            _MListener = listener;

            HeaderTextView = itemView.FindViewById<AppCompatTextView>(Resource.Id.config_header_title);
            ImageBtn = itemView.FindViewById<ImageButton>(Resource.Id.config_header_image_btn);
            // This holder is the click listener, so OnClick receives the button taps.
            ImageBtn.SetOnClickListener(this);
        }

        public void OnClick(View v)
        {
            if (v.Id == Resource.Id.config_header_image_btn)
            {
                // The listener gets the button itself. OnRecyclerHeaderBackButtonClick is never
                // called from this holder.
                _MListener.OnRecyclerHeaderRightButtonClick(ImageBtn);
            }
        }

        public void Init(string headerLable, AssetManager assets)
        {
            HeaderTextView.Text = headerLable;
            HeaderTextView.Typeface = Fonts.MediumTextStyle(assets);
        }
    }
}
