/*
 * Holds a section header row: a styled label and an arrow button. Only the button's click is
 * passed on, to an ISectionViewHolderClick. Init sets the text, colours both views with
 * Colors.Primary and shows the arrow only when asked.
 */
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using DrateTix.Droid2.Components;

namespace DrateTix.Droid2.Utils
{
    public class SectionViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
    {
        #region Variable
        public AppCompatTextView TextView;
        public ImageButton Button;
        ISectionViewHolderClick _MListener;
        #endregion
        /// <summary>
        /// The listener is optional; with visibleButton left false in Init, the arrow stays Gone
        /// and OnClick cannot fire.
        /// </summary>
        public SectionViewHolder(View itemView, ISectionViewHolderClick listener = null) : base(itemView)
        {
            _MListener = listener;
            TextView = itemView.FindViewById<AppCompatTextView>(Resource.Id.tvSectionLabel);
            Button = itemView.FindViewById<ImageButton>(Resource.Id.OpenCloseArrows);
            Button.SetOnClickListener(this);
        }

      

        public void OnClick(View v)
        {
            // Only the arrow is registered, yet the id is still checked before calling the
            // listener.
            if (v.Id == Resource.Id.OpenCloseArrows)
            {
                _MListener.OnSectionButtonClick(Button);
            }
          

        }

        public void Init(string label, Android.Content.Res.AssetManager assets, bool visibleButton = false)
        {
            TextView.Text = label;
            TextView.Typeface = Fonts.SemiBoldTextStyle(assets);
            TextView.SetTextColor(Colors.Primary);
            // SrcAtop tints the icon's opaque pixels with the primary colour while its transparent
            // areas stay clear.
            Button.SetColorFilter(Colors.Primary, Android.Graphics.PorterDuff.Mode.SrcAtop);
            Button.Visibility = visibleButton ? ViewStates.Visible : ViewStates.Gone;
        }
    }
}
