/*
 * A single callback for the home header's config button tap.
 */
using Android.Views;

namespace DrateTix.Droid2.Utils
{
    public interface IHomeHeaderViewHolderClick
    {
        void OnHomeConfigBtnClick(View view);
    }
}
