/*
 * Profile row for the password, made of a label, a masked value and an edit button. Init styles
 * all three views. Taps on the edit button go to the shared listener's OnEditPasswordBtnClick,
 * with the button passed as the argument.
 */
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;

using AndroidX.RecyclerView.Widget;
using DrateTix.Core.Translations;
using DrateTix.Droid2.Components;
using DrateTix.Droid2.Utils;

namespace DrateTix.Droid2.Fragments
{
    public class ProfilePasswordViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
    {
        private IProfileViewHoldersClicks _MListener;
        public TextView Lable;
        public TextView Password;
        public Button EditBtn;

        public ProfilePasswordViewHolder(View itemView, IProfileViewHoldersClicks listener) : base(itemView)
        {
            _MListener = listener;
            Lable = itemView.FindViewById<TextView>(Resource.Id.lable);
            Password = itemView.FindViewById<TextView>(Resource.Id.passwordTextView);
            EditBtn = itemView.FindViewById<Button>(Resource.Id.editButton);
            EditBtn.SetOnClickListener(this);
        }

        /// <summary>
        /// Matches on the view Id, so only editButton reaches the listener.
        /// </summary>
        public void OnClick(View view)
        {
            switch (view.Id)
            {
                case Resource.Id.editButton:
                    _MListener.OnEditPasswordBtnClick(EditBtn);
                    break;
            }
        }

        public void Init(AssetManager assets)
        {
            Lable.InitCustomTextView(assets, Texts.Password, false, 11f, Colors.GreyishColorCode);
            // A fixed five-star mask is shown. This holder never receives the real password, so
            // its length does not show.
            Password.InitCustomTextView(assets, "*****", false, 15f, Colors.BlackColorCode);
            EditBtn.InitCustomButton(assets, Texts.Edit, Fonts.MontserratMediumFont, 15f, null, true);
            Drawable _Drawable = EditBtn.Background;
            // SrcAtop tints the button's existing background black and keeps its shape.
            _Drawable.SetColorFilter(new PorterDuffColorFilter(Colors.Black, PorterDuff.Mode.SrcAtop));
        }
    }
}
