using Android.Views;

namespace DrateTix.Droid2.Utils
{
    /// <summary>
    /// Back-button click from the bookmarks header.
    /// </summary>
    public interface IBookmarksHeaderViewHolderClick
    {
        void OnBackBtnClick(View view);//back button click listener
    }
}
