/*
 * Handles a swipe on a theme row by asking the user to confirm, then deleting that theme through
 * the home-thematic API client and reloading the fragment's list. The theme id and label are read
 * back from the swiped row's holder, where HomePageConfigThemeViewHolder.Init stored them. Each
 * failure ends in a short general-error toast plus an error report.
 */
using Android.App;
using Android.Content;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using DrateTix.Core.Helpers;
using DrateTix.Core.Translations;
using DrateTix.Core.Utils;
using DrateTix.DataAccess;
using DrateTix.Droid2.Utils;
using System;

namespace DrateTix.Droid2.Fragments
{
    public class DeleteHomeThemeSwipe : RecyclerRightSwipe
    {
        public DeleteHomeThemeSwipe(HomePageConfigFragment fragment, string swipeLabel, int startSwipeIndex) : base(fragment, swipeLabel, startSwipeIndex)
        {

        }

        /// <summary>
        /// The outer try covers only the checks and the building and showing of the dialog, since
        /// the Yes handler runs later on its own.
        /// </summary>
        public override void CustomActionOnSwipe(RecyclerView.ViewHolder viewHolder)
        {
            try
            {

                // Without a connection no dialog opens; a toast explains why instead.
                if (ConnectivityTest.CheckConnection())
                {
                    // If the swiped holder is of another type, this cast throws and the outer
                    // catch shows the general error toast.
                    HomePageConfigThemeViewHolder themeViewHolder = (HomePageConfigThemeViewHolder)viewHolder;
                    int themeId = themeViewHolder.ThemeId;

                    string label = themeViewHolder.Label;

                    // An id of 0 is the int default, so a holder that was never given an id
                    // through Init gets no dialog and the swipe just ends.
                    if (themeId != 0)
                    {
                        // The dialog is built on the fragment's main activity, since it needs an
                        // activity to show.
                        var alertDialog = new AlertDialog.Builder(this._Fragment._MainActivity);
                        alertDialog.SetTitle(label);
                        alertDialog.SetMessage(Texts.ConfirmHideTheme);
                        // Refresh runs only after the server call completes, so the list never
                        // shows the theme as still present. The handler runs after this method
                        // returns, so it catches a failing delete itself.
                        alertDialog.SetPositiveButton(Texts.Yes, async (senderAlert, args) =>
                        {
                            try
                            {
                                // themeId is a local copied at swipe time, so the delete targets
                                // that theme even if the holder is bound to another row before Yes
                                // is tapped.
                                await Api.GetClient<ApiClientHomeThematic>().DeleteThematic(themeId);

                                ((HomePageConfigFragment)_Fragment)._SwipeRefreshLayout_RefreshAsync(null, null);
                            }
                            catch (Exception ex)
                            {
                                Toast.MakeText(_Fragment.Context, Texts.GeneralError, ToastLength.Short).Show();
                                AppCenterHelper.TrackError("HomePageConfigFragment", "CustomActionOnSwipe", ex);
                            }
                        });

                        // The empty handler only closes the dialog and leaves the list as it is.
                        alertDialog.SetNegativeButton(Texts.No, (senderAlert, args) =>
                        {

                        });

                        Dialog dialog = alertDialog.Create();
                        dialog.Show();
                    }
                }
                else
                {
                    Toast.MakeText(_Fragment.Context, Texts.NoInternetDescription, ToastLength.Short).Show();
                }

            }
            catch (Exception ex)
            {
                Toast.MakeText(_Fragment.Context, Texts.GeneralError, ToastLength.Short).Show();
                AppCenterHelper.TrackError("HomePageConfigFragment", "CustomActionOnSwipe", ex);
            }
        }
    }
}
