/*
 * Binds the subscription row of the search results, which has a state icon and a label. A tap on
 * either view goes to the listener's OnSubscriptionClick, which creates or toggles the
 * subscription and then rebinds this row through Init. Init shows the check icon with the
 * subscription label for an active subscription, and otherwise the circle icon with the search
 * string.
 */
using Android.Content.Res;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using DrateTix.Core.Translations;
using DrateTix.Droid2.Components;
using DrateTix.Droid2.Utils;
using KBSuite.ApiMobileDTO;
using System;

namespace DrateTix.Droid2.Fragments
{
    public class SearchSubscriptionViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
    {
        private ISearchResultSubscriptionViewHolderClicks _MListener;

        public ImageView SubscriptionActivationImage { get; set; }
        public TextView SubscriptionText { get; set; }

        public SearchSubscriptionViewHolder(View itemView, ISearchResultSubscriptionViewHolderClicks listener) : base(itemView)
        {
            _MListener = listener;

            SubscriptionActivationImage = itemView.FindViewById<ImageView>(Resource.Id.ViewHolder_SearchResult_Subscription_Image);
            SubscriptionText = itemView.FindViewById<TextView>(Resource.Id.ViewHolder_SearchResult_Subscription_Text);

            SubscriptionActivationImage.SetOnClickListener(this);
            SubscriptionText.SetOnClickListener(this);
        }

        public void OnClick(View view)
        {
            // Both views pass SubscriptionText, so the listener receives the same view whichever
            // one was tapped.
            _MListener.OnSubscriptionClick(SubscriptionText);
        }

        public void Init(SubscriptionResume subscription, string searchString, AssetManager assets)
        {
            // A null and an inactive subscription both take the subscribe-to branch, which shows
            // the search string instead of the label.
            if (subscription != null && subscription.IsActive)
            {
                SubscriptionActivationImage.SetImageResource(Resource.Drawable.ic_button_check);
                CustomTextView.InitCustomTextView(SubscriptionText, assets, Texts.Subscribed.ToUpper() + " \"" + subscription.Label + "\"", true, 13.3f);
            }
            else
            {
                SubscriptionActivationImage.SetImageResource(Resource.Drawable.ic_button_circle);
                CustomTextView.InitCustomTextView(SubscriptionText, assets, Texts.SubscribeTo.ToUpper() + " \"" + searchString + "\"", true, 13.3f);
            }
            // The icon and text are tinted with the primary color in both states.
            SubscriptionActivationImage.SetColorFilter(Colors.Primary, PorterDuff.Mode.SrcAtop);
            SubscriptionText.SetTextColor(Colors.Primary);
        }
    }
}
