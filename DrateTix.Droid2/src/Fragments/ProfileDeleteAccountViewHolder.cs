/*
 * Profile row holding the delete-account button. Init gives the button white medium-weight text on
 * a Primary-tinted background. Clicks go to the shared IProfileViewHoldersClicks listener's
 * OnDeleteAccountBtnClick, with the button passed as the argument.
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
    public class ProfileDeleteAccountViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
    {
        private IProfileViewHoldersClicks _MListener;
        public Button DeleteAccountBtn;
        
        public ProfileDeleteAccountViewHolder(View itemView, IProfileViewHoldersClicks listener) : base(itemView)
        {
            _MListener = listener;
            DeleteAccountBtn = itemView.FindViewById<Button>(Resource.Id.btnDeleteMyAccount);
            // The holder is its own click listener. OnClick checks the view Id, so only
            // btnDeleteMyAccount reaches the callback.
            DeleteAccountBtn.SetOnClickListener(this);
        }

        public void OnClick(View view)
        {
            switch (view.Id)
            {
                case Resource.Id.btnDeleteMyAccount:
                    _MListener.OnDeleteAccountBtnClick(DeleteAccountBtn);
                    break;
            }
        }

        public void Init(AssetManager assets)
        {
            DeleteAccountBtn.Text = Texts.DeleteMyAccount;
            DeleteAccountBtn.SetTextColor(Colors.White);
            DeleteAccountBtn.Typeface = Fonts.MediumTextStyle(assets);
            DeleteAccountBtn.TextSize = 16.7f;
            Drawable _Drawable = DeleteAccountBtn.Background;
            // SrcAtop paints Colors.Primary over the opaque area of the existing background
            // drawable. The drawable keeps its shape and takes the new colour.
            _Drawable.SetColorFilter(new PorterDuffColorFilter(Colors.Primary, PorterDuff.Mode.SrcAtop));
        }
    }
}
