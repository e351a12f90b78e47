/*
 * Holds one theme row. Init fills the text view and keeps the theme id and label, which the
 * swipe-to-delete handler reads back. Clicks on the text are forwarded to the listener given at
 * construction.
 */
using Android.Content.Res;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using DrateTix.Droid2.Components;
using DrateTix.Droid2.Utils;

namespace DrateTix.Droid2.Fragments
{
    public class HomePageConfigThemeViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
    {
        private IHomeConfigViewHoldersClicks _MListener;

        #region Constructor
        public TextView ThemeTxt;
        public int ThemeId;
        public string Label;

        public HomePageConfigThemeViewHolder(View itemView, IHomeConfigViewHoldersClicks listener) : base(itemView)
        {
            _MListener = listener;
            ThemeTxt = itemView.FindViewById<TextView>(Resource.Id.homePageConfigThemeTxt);
            ThemeTxt.SetOnClickListener(this);
        }

        #endregion

        public void OnClick(View v)
        {
            var resourceId = v.Id;

            switch (resourceId)
            {
                case Resource.Id.homePageConfigThemeTxt:
                    _MListener.OnThemeClick(this.ThemeTxt);
                    break;
            }
        }

        public void Init(string text, int themeId, AssetManager assets)
        {
           CustomTextView.InitCustomTextView(this.ThemeTxt, assets, text, true, 18,Colors.BlackColorCode);
            // The id also goes on the view's Tag, because OnThemeClick receives only the TextView.
            ThemeTxt.Tag = themeId;
            // Until Init runs, ThemeId stays 0, which the delete swipe treats as no theme.
            ThemeId = themeId;
            Label = text;
        }

        
    }
}
