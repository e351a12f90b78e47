/*
 * Profile row for the disconnect button. Init gives the button Primary-coloured text and a Primary
 * outline, and clicks are passed to the shared listener's OnDisconnectionBtnClick with the button
 * as the argument.
 */
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using DrateTix.Core.Translations;
using DrateTix.Droid2.Utils;

namespace DrateTix.Droid2.Fragments
{
    public class ProfileDisconnectionViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
    {
        private IProfileViewHoldersClicks _MListener;
        public Button DisconnectionBtn;
        
        public ProfileDisconnectionViewHolder(View itemView, IProfileViewHoldersClicks listener) : base(itemView)
        {
            _MListener = listener;
            DisconnectionBtn = itemView.FindViewById<Button>(Resource.Id.btnDisconnection);
            DisconnectionBtn.SetOnClickListener(this);
        }

        public void OnClick(View view)
        {
            switch (view.Id)
            {
                case Resource.Id.btnDisconnection:
                    _MListener.OnDisconnectionBtnClick(DisconnectionBtn);
                    break;
            }
        }

        public void Init(AssetManager assets)
        {
            DisconnectionBtn.Text = Texts.Disconnect;
            DisconnectionBtn.SetTextColor(Colors.Primary);
            DisconnectionBtn.Typeface = Fonts.MediumTextStyle(assets);
            DisconnectionBtn.TextSize = 16.7f;
            // The cast needs the layout to give btnDisconnection a GradientDrawable background.
            // Any other drawable type throws InvalidCastException here.
            GradientDrawable _GradientDrawable = (GradientDrawable)DisconnectionBtn.Background;
            // The stroke width of 3 is in pixels, so the outline does not scale with screen
            // density.
            _GradientDrawable.SetStroke(3, Colors.Primary);
        }
    }
}
