/*
 * Holds the title and image button of a header row; it registers no click handler of its own.
 */
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using RecyclerView = AndroidX.RecyclerView.Widget.RecyclerView;

namespace DrateTix.Droid2.Components.ViewHolders
{
    public class HeaderViewHolder : RecyclerView.ViewHolder
    {
        public TextView TitleTxt;
        public ImageButton ImageBtn;
        public HeaderViewHolder(View itemView) : base(itemView)
        {
            TitleTxt = itemView.FindViewById<TextView>(Resource.Id.header_title);
            ImageBtn = itemView.FindViewById<ImageButton>(Resource.Id.header_image_btn);
        }
    }
}
