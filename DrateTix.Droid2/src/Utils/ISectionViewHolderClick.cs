/*
 * A single callback for a tap on a section button.
 */
using Android.Views;

namespace DrateTix.Droid2.Utils
{
    public interface ISectionViewHolderClick
    {
        void OnSectionButtonClick(View view);
    }
}
