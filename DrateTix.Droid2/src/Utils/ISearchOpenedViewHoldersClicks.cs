/*
 * A single callback for a tap on a search cell.
 */
using Android.Views;

namespace DrateTix.Droid2.Utils
{
    public interface ISearchOpenedViewHoldersClicks
    {
        void OnSearchCellClick(View view);
    }
}
