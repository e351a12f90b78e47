/*
 * Callbacks for a subscription label tap and its alert button tap.
 */
using Android.Views;

namespace DrateTix.Droid2.Utils
{
    public interface ISubscriptionViewHolderClick
    {
        void OnSubscriptioLabelClick(View view);
        void OnSubscriptionAlertButtonClick(View view);
    }
}
