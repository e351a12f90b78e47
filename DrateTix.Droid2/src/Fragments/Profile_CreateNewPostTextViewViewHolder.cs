/*
 * Profile row with a tappable label for creating or suggesting a post. Init picks the wording from
 * the user's admin flag. A tap goes to the shared listener's OnCreateNewPostLabelClick, with the
 * label passed as the argument.
 */
using Android.Content.Res;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using DrateTix.Core.Translations;
using DrateTix.Droid2.Components;
using DrateTix.Droid2.Utils;

namespace DrateTix.Droid2.Fragments
{
    public class Profile_CreateNewPostTextViewViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
    {
        public TextView Label;
        private IProfileViewHoldersClicks _MListener;

        public Profile_CreateNewPostTextViewViewHolder(View itemView, IProfileViewHoldersClicks listener) : base(itemView)
        {
            _MListener = listener;
            Label = itemView.FindViewById<TextView>(Resource.Id.text);
            Label.SetOnClickListener(this);
        }

        public void OnClick(View v)
        {
            switch (v.Id)
            {
                case Resource.Id.text:
                    _MListener.OnCreateNewPostLabelClick(Label);
                    break;
            }
        }

        public void Init(AssetManager assets, bool userIsPostAdmin)
        {
            Label.Typeface = Fonts.MediumTextStyle(assets);
            Label.TextSize = 16.7f;
            Label.SetTextColor(Color.Black);
            // Post admins see the create-a-new-post text and everyone else sees the suggest-a-post
            // text. The same click callback runs in both cases.
            Label.Text = userIsPostAdmin ? Texts.CreateANewPost : Texts.SuggestAPost;
        }
    }
}
