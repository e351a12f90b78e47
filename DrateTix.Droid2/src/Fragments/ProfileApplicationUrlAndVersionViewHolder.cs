/*
 * Footer row of the profile list, showing the platform URL and the app version on two centred
 * lines.
 */
using Android.Content.Res;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using DrateTix.Core.Helpers;
using DrateTix.Core.Translations;
using DrateTix.Droid2.Components;
using Xamarin.Essentials;

namespace DrateTix.Droid2.Fragments
{
    public class ProfileApplicationUrlAndVersionViewHolder : RecyclerView.ViewHolder
    {
        public TextView ApplicationUrlAndVersionNumberTxtV;
        
        public ProfileApplicationUrlAndVersionViewHolder(View itemView) : base(itemView)
        {
            ApplicationUrlAndVersionNumberTxtV = itemView.FindViewById<TextView>(Resource.Id.applicationUrlAndVersionNumberTxtV);
        }

        public void Init(AssetManager assets)
        {
            // The platform URL comes first, then a newline, then Texts.AppVersion formatted with
            // VersionTracking.CurrentVersion. The version only appears if that text holds a {0}
            // placeholder.
            ApplicationUrlAndVersionNumberTxtV.InitCustomTextView(assets, Settings.KBPlatformUrl + "\n" + string.Format(Texts.AppVersion, VersionTracking.CurrentVersion), true, 10f, Utils.Colors.WarmGreyColorCode);
            ApplicationUrlAndVersionNumberTxtV.TextAlignment = Android.Views.TextAlignment.Center;
        }
    }
}
