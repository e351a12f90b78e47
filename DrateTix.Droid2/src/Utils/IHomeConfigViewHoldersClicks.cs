/*
 * A single callback for a theme tap, given the tapped view.
 */
using Android.Views;

namespace DrateTix.Droid2.Utils
{
    public interface IHomeConfigViewHoldersClicks
    {
        void OnThemeClick(View view);
    }
}
