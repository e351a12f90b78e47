/*
 * Binds one subscription row and forwards its clicks to a listener. Init copies the label and id
 * into public fields, which DeleteSubscriptionSwipe reads on a swipe. It also stores the id in the
 * Tag of the text layout and the list index in the Tag of the alert button. The listener
 * (SubscriptionsAdapter) reads those tags back to find the subscription. Init must run before a
 * click or swipe, or those fields and tags keep their defaults.
 */
using Android.Content.Res;
using Android.Widget;
using DrateTix.Droid2.Components;
using DrateTix.Core.Translations;
using KBSuite.ApiMobileDTO;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using static DrateTix.Droid2.Utils.ISubscriptionViewHolderClick;
using DrateTix.Droid2.Utils;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace DrateTix.Droid2.Fragments
{
    public class SubscriptionViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
    {
        #region Control Init
        private LinearLayout SubscriptionTextLinearLayout;
        public TextView SubscriptionLable;
        public TextView GlobalTopicLabel;
        public ImageButton AlertBtn;
        /// <summary>
        /// Label and Id are overwritten on every Init, so they always describe the subscription
        /// most recently bound to this recycled holder.
        /// </summary>
        public string Label;
        public int Id;

        /// An interface instance used for calling methods inside the fragment from this view holder. 
        private ISubscriptionViewHolderClick _MListener;

        public SubscriptionViewHolder(View itemView, ISubscriptionViewHolderClick listener) : base(itemView)
        {
            _MListener = listener;
            //Find all componenet in the layout
            SubscriptionTextLinearLayout = itemView.FindViewById<LinearLayout>(Resource.Id.subscriptionLayout);
            SubscriptionLable = itemView.FindViewById<TextView>(Resource.Id.subscriptionIsRead);
            GlobalTopicLabel = itemView.FindViewById<TextView>(Resource.Id.subscriptionListViewLastItem);
            AlertBtn = itemView.FindViewById<ImageButton>(Resource.Id.subscriptionAlertBtn);
            //Init the custom event
            SubscriptionTextLinearLayout.SetOnClickListener(this);
            AlertBtn.SetOnClickListener(this);
        }
        #endregion

        #region Use Control
        /// Method for use the event inside the view.
        public void OnClick(View view)
        {
            //Test for alert button click
            if (Resource.Id.subscriptionAlertBtn == view.Id)
            {
                _MListener.OnSubscriptionAlertButtonClick(AlertBtn);
            }
            else
            {
                // Only two views get this listener, so any click other than the alert button comes
                // from the text layout.
                _MListener.OnSubscriptioLabelClick(SubscriptionTextLinearLayout);
            }
        }
        #endregion

        #region Fill Control With Data
        /// Method used to fill the view with datas 
        public void Init(SubscriptionResume subscription, int position, AssetManager assets)
        {
            Label = subscription.Label;
            Id = subscription.Id;
            // OnSubscriptioLabelClick in the adapter parses this Tag back into the subscription
            // id.
            SubscriptionTextLinearLayout.Tag = subscription.Id;
            CustomTextView.InitCustomTextView(SubscriptionLable, assets, subscription.Label, true, 16.7f, Colors.BlackColorCode);
            //If the subscription belongs to a global topic
            if (subscription.GlobalTopicId != null)
            {
                // The global-topic badge is filled only when the subscription has a GlobalTopicId.
                GlobalTopicLabel.Text = subscription.GlobalTopicLabel.ToUpper();
                GlobalTopicLabel.Typeface = Fonts.SemiBoldTextStyle(assets);
                GlobalTopicLabel.TextSize = 8;
                Drawable background = GlobalTopicLabel.Background;
                background.SetColorFilter(new PorterDuffColorFilter(Colors.Primary, PorterDuff.Mode.SrcAtop));
                GlobalTopicLabel.Visibility = ViewStates.Visible;
            }
            else
            {
                // Invisible rather than Gone, so the row keeps the same layout whether or not the
                // badge shows.
                GlobalTopicLabel.Visibility = ViewStates.Invisible;
            }

            //If the subscription is inactive
            if (!subscription.IsActive)
            {
                // Inactive subscriptions show the alert icon in grey, and active ones show the
                // notification icon in black, so the icon reflects IsActive after each rebind.
                AlertBtn.SetImageResource(Resource.Mipmap.subscriptions_alert);
                AlertBtn.SetColorFilter(Colors.PinkishGrey);
            }
            else
            {
                AlertBtn.SetImageResource(Resource.Mipmap.profil_active_notification);
                AlertBtn.SetColorFilter(Colors.Black);
            }

            // The adapter passes the index into its subscription list (adapter position minus 2),
            // not the adapter position, and OnSubscriptionAlertButtonClick uses it directly as
            // that index.
            AlertBtn.Tag = position;
        }
        #endregion
    }
}
