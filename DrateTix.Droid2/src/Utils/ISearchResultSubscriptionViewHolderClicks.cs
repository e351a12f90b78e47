/*
 * A single callback for a tap on a subscription search result.
 */
using Android.Views;

namespace DrateTix.Droid2.Utils
{
    public interface ISearchResultSubscriptionViewHolderClicks
    {
        void OnSubscriptionClick(View view);
    }
}
