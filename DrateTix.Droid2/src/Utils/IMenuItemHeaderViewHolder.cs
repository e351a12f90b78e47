/*
 * Header callbacks for the back and action buttons; each gets the tapped view.
 */
using Android.Views;

namespace DrateTix.Droid2.Utils
{
    public interface IMenuItemHeaderViewHolder
    {
        void OnHeaderBackBtnClick(View view);//back button click listener

        void OnHeaderActionBtnClick(View view);
    }
}
