/*
 * A single callback for a tap on a search tag.
 */
using Android.Views;

namespace DrateTix.Droid2.Utils
{
    public interface ISearchTagViewHolderClick
    {
        void OnSearchTagClick(View view);
    }
}
