/*
 * Post cell callbacks for taps on the whole cell, the action button and the tag.
 */
using Android.Views;

namespace DrateTix.Droid2.Utils
{
    public interface IPostViewHolderClicks
    {
        void OnPostViewHolder_CellClick(View view);
        void OnPostViewHolder_ActionBtnClick(View view);
        void OnPostViewHolder_TagClick(View view);
    }
}
