/*
 * Callbacks for the header's right and back buttons; ConfigHeaderViewHolder calls only the right
 * one.
 */
using Android.Views;

namespace DrateTix.Droid2.Utils
{
    public interface IRecyclerHeaderButtonViewHolderClick
    {
        void OnRecyclerHeaderRightButtonClick(View view);
        void OnRecyclerHeaderBackButtonClick(View view);
    }
}
