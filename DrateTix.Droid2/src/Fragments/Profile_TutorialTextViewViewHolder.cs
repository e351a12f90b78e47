/*
 * Profile row that starts a tutorial. The row's tutorial type is stored on the label and chooses
 * its text. A tap goes to the shared listener's OnStartTutorial, with the label passed as the
 * argument.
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
    public class Profile_TutorialTextViewViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
    {
        public TextView Label;
        private IProfileViewHoldersClicks _MListener;

        public Profile_TutorialTextViewViewHolder(View itemView, IProfileViewHoldersClicks listener, eTutoType type) : base(itemView)
        {
            _MListener = listener;
            Label = itemView.FindViewById<TextView>(Resource.Id.text);
            Label.SetOnClickListener(this);
            // The type is stored in the label's Tag as an int. The listener receives only the
            // label, so this is where it can find the type.
            Label.Tag = (int)type;
        }

        public void OnClick(View v)
        {
            switch (v.Id)
            {
                case Resource.Id.text:
                    _MListener.OnStartTutorial(Label);
                    break;
            }
        }

        /// <summary>
        /// Init's type only chooses the text; the Tag was fixed from the constructor's type. Both
        /// must be the same value for the text to match the tutorial that starts.
        /// </summary>
        public void Init(AssetManager assets, eTutoType type)
        {
            string _Lable = "";
            switch (type)
            {
                case eTutoType.Notification:
                    _Lable = Texts.Notifications;
                    break;
                case eTutoType.NewPostCreation:
                    _Lable = Texts.NewPost;
                    break;
                case eTutoType.HomeThematics:
                    _Lable = Texts.HomePageThemes;
                    break;
                // Any type without a case leaves the label empty.
                default:
                    break;
            }
            Label.Typeface = Fonts.MediumTextStyle(assets);
            Label.TextSize = 16.7f;
            Label.SetTextColor(Color.Black);
            Label.Text = _Lable;
        }
    }
}
