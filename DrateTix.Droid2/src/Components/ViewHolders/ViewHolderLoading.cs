/*
 * List row holding a progress bar. Init makes the bar visible; nothing in this holder hides it
 * again.
 */
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using DrateTix.Core.Translations;
using DrateTix.Droid2.Utils;
using RecyclerView = AndroidX.RecyclerView.Widget.RecyclerView;

namespace DrateTix.Droid2.Components.ViewHolders
{
    public class ViewHolderLoading : RecyclerView.ViewHolder
    {
        public ProgressBar ProgressBar;

        public ViewHolderLoading(View itemView, IPostViewHolderClicks listener) : base(itemView)
        {
            ProgressBar = (ProgressBar)itemView.FindViewById(Resource.Id.progress_bar_load);
        }

        public void Init()
        {
            ProgressBar.Visibility = ViewStates.Visible;
        }
    }
}
