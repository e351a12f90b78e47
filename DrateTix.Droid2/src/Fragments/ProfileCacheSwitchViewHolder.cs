/*
 * Holder for a profile row with a label and an on/off switch. It only finds the two views; text,
 * state and listeners are set by the code that binds it.
 */
using Android.Views;
using Android.Widget;

using AndroidX.RecyclerView.Widget;

namespace DrateTix.Droid2.Fragments
{
    public class ProfileCacheSwitchViewHolder : RecyclerView.ViewHolder
    {
        public TextView Lable;
        public Switch CacheSwitch;
        
        public ProfileCacheSwitchViewHolder(View itemView) : base(itemView)
        {
            Lable = itemView.FindViewById<TextView>(Resource.Id.lable);
            CacheSwitch = itemView.FindViewById<Switch>(Resource.Id.customSwitch);
        }
    }
}
