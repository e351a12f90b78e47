/*
 * Profile row with a tappable privacy policy label. Init sets the label's font, size, colour and
 * text. A tap on the label goes to the shared listener's OnPrivayPolicyLabelClick, with the label
 * passed as the argument.
 */
using Android.Content.Res;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using DrateTix.Core.Translations;
using DrateTix.Droid2.Utils;

namespace DrateTix.Droid2.Fragments
{
    public class ProfilePrivyPolicyViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
    {
        public TextView Label;
        private IProfileViewHoldersClicks _MListener;
        public string CustomPrivacyPolicyLink;

        public ProfilePrivyPolicyViewHolder(View itemView, IProfileViewHoldersClicks listener) : base(itemView)
        {
            _MListener = listener;
            Label = itemView.FindViewById<TextView>(Resource.Id.text);
            // The label itself is the click target. OnClick reacts only when the view Id is text.
            Label.SetOnClickListener(this);
        }

        public void OnClick(View v)
        {
            switch (v.Id)
            {
                case Resource.Id.text:
                    _MListener.OnPrivayPolicyLabelClick(Label);
                    break;
            }
        }

        public void Init(AssetManager assets)
        {
            Label.Typeface = Fonts.MediumTextStyle(assets);
            Label.TextSize = 16.7f;
            Label.SetTextColor(Color.Black);
            Label.Text = Texts.PrivacyPolicy;
        }
    }
}
