/*
 * Seven profile screen callbacks, one for each control, from the password edit to the privacy
 * policy; each gets the tapped view.
 */
using Android.Views;

namespace DrateTix.Droid2.Utils
{
    public interface IProfileViewHoldersClicks
    {
        void OnEditPasswordBtnClick(View view);
        void OnDisconnectionBtnClick(View view);
        void OnBookmarkLabelClick(View view);
        void OnCreateNewPostLabelClick(View view);
        void OnStartTutorial(View view);
        void OnDeleteAccountBtnClick(View view);
        void OnPrivayPolicyLabelClick(View view);
    }
}
