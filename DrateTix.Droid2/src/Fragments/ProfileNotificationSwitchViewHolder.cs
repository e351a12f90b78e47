/*
 * Holder for the notification row. It finds a label, an on/off switch, and a layout with a text
 * view for a notification failure message. The code that binds the row configures all four views.
 */
using Android.Views;
using Android.Widget;

using AndroidX.RecyclerView.Widget;

namespace DrateTix.Droid2.Fragments
{
    public class ProfileNotificationSwitchViewHolder : RecyclerView.ViewHolder
    {
        public TextView Lable;
        public Switch NotificationSwitch;
        public LinearLayout NotificationFailureDiscription;
        public TextView NotificationFailureTextView;
        
        public ProfileNotificationSwitchViewHolder(View itemView) : base(itemView)
        {
            Lable = itemView.FindViewById<TextView>(Resource.Id.lable);
            NotificationSwitch = itemView.FindViewById<Switch>(Resource.Id.customSwitch);
            NotificationFailureDiscription = itemView.FindViewById<LinearLayout>(Resource.Id.notificationFailureDiscription);
            NotificationFailureTextView = itemView.FindViewById<TextView>(Resource.Id.notificationFailureTextView);
        }
    }
}
