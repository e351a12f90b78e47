/*
 * Header row of the profile list. It shows the personal-account title in a large bold font.
 */
using Android.Content.Res;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using DrateTix.Core.Translations;
using DrateTix.Droid2.Components;
using DrateTix.Droid2.Utils;

namespace DrateTix.Droid2.Fragments
{
    public class ProfileHeaderViewHolder : RecyclerView.ViewHolder
    {
        public TextView HeaderTextView;

        public ProfileHeaderViewHolder(View itemView) : base(itemView)
        {
            HeaderTextView = itemView.FindViewById<TextView>(Resource.Id.textViewHeader);
        }

        public void Init(AssetManager assets)
        {
            HeaderTextView.InitCustomTextView(assets, Texts.PersonalAccount, true, 30f);
            // The typeface is set after InitCustomTextView, so the bold font is the one that
            // remains.
            HeaderTextView.Typeface = Fonts.BoldTextStyle(assets);
            // The title is kept to one line and cut off with an ellipsis at the end when it is too
            // long.
            HeaderTextView.SetLines(1);
            HeaderTextView.Ellipsize = Android.Text.TextUtils.TruncateAt.End;
        }
    }
}
