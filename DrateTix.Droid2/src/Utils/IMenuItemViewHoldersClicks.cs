/*
 * Callbacks for a menu item cell tap and its see-all-posts control.
 */
using Android.Views;

namespace DrateTix.Droid2.Utils
{
    public interface IMenuItemViewHoldersClicks
    {
        void OnMenuItemCellClick(View view);
        void OnMenuItemSeeAllPostsClick(View view);
    }
}
