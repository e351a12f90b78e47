/*
 * Callbacks for a menu cell tap and for its action button tap.
 */
using Android.Views;

namespace DrateTix.Droid2.Utils
{
    public interface IGeneralMenuViewHolderClick
    {
        void OnMenuItemCell_Click(View view);
        void OnMenuItemCell_ActionBtnClick(View view);
    }
}
