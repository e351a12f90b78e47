/*
 * Search header callbacks: an editor action from the search field with its IME action id and key
 * event, and a cancel tap.
 */
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

namespace DrateTix.Droid2.Utils
{
    public interface ISearchHeaderViewHolderClicks
    {
        void OnSearchEditTextEditorAction(TextView v, [GeneratedEnum] ImeAction actionId, KeyEvent e);
        void OnCancelBtnClick(View view);
    }
}
