/*
 * Handles a swipe on a subscription row by asking the user to confirm, then deleting that
 * subscription through the API. It reads the id and label that SubscriptionViewHolder.Init stored
 * on the swiped holder. After a successful delete it does not remove the row locally; it starts
 * the fragment's swipe-refresh handler to reload the list from the server. Offline swipes and any
 * error show a short toast, and errors are also tracked.
 */
using System;
using AndroidX.RecyclerView.Widget;
using DrateTix.DataAccess;
using DrateTix.Core.Helpers;
using DrateTix.Core.Utils;
using Android.App;
using DrateTix.Core.Translations;
using Android.Content;
using Android.Widget;
using DrateTix.Droid2.Utils;

namespace DrateTix.Droid2.Fragments
{
    public class DeleteSubscriptionSwipe : RecyclerRightSwipe
    {
        public DeleteSubscriptionSwipe(SubscriptionsFragment fragment, string swipeLabel, int startSwipeIndex) : base(fragment, swipeLabel, startSwipeIndex)
        {
        }

        public override void CustomActionOnSwipe(RecyclerView.ViewHolder viewHolder)
        {
            try
            {
                if (ConnectivityTest.CheckConnection())
                {
                    // If the swiped holder is not a SubscriptionViewHolder, this cast throws and
                    // the outer catch shows the general error toast.
                    var subscriptionViewHolder = (SubscriptionViewHolder)viewHolder;
                    int id = subscriptionViewHolder.Id;
                    string label = subscriptionViewHolder.Label;

                    // The Id field of the holder defaults to 0 until Init runs, so a swipe on a
                    // row that was never bound does nothing.
                    if (id != 0)
                    {
                        var builder = new AlertDialog.Builder(_Fragment._MainActivity);
                        builder.SetTitle(label);
                        builder.SetMessage(Texts.ConfirmDeleteSubscription);
                        // This callback runs after CustomActionOnSwipe has returned, so the outer
                        // try does not cover it; the inner try/catch handles its failures.
                        builder.SetPositiveButton(Texts.Yes, async (senderAlert, args) =>
                        {
                            try
                            {
                                // The refresh handler is async void and is not awaited, so the
                                // dialog callback finishes before the reload does.
                                await Api.GetClient<ApiClientSubscription>().DeleteSubscription(id);
                                ((SubscriptionsFragment)_Fragment)._SwipeRefreshLayout_RefreshAsync(null, null);
                            }
                            catch (System.Exception ex)
                            {
                                Toast.MakeText(_Fragment.Context, Texts.GeneralError, ToastLength.Short).Show();
                                AppCenterHelper.TrackError("SubscriptionsFragment", "CustomActionOnSwipe", ex);
                            }
                        });
                        // The No button gets an empty handler, so it only dismisses the dialog.
                        builder.SetNegativeButton(Texts.No, (senderAlert, args) =>
                        {
                        });

                        Dialog dialog = builder.Create();
                        dialog.Show();
                    }               
                }
                else
                {
                    Toast.MakeText(_Fragment.Context, Texts.NoInternetDescription, ToastLength.Short).Show();

                }
            }
            catch (System.Exception ex)
            {
                Toast.MakeText(_Fragment.Context, Texts.GeneralError, ToastLength.Short).Show();
                AppCenterHelper.TrackError("SubscriptionsFragment", "CustomActionOnSwipe", ex);
            }
        }
    }
}
