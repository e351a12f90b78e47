/*
 * Feeds the subscriptions RecyclerView and handles clicks from its rows. Position 0 is always the
 * config header. If NoResult is set, position 1 is the empty state. Otherwise position 1 is a
 * section title and each later position is one subscription. For example, 3 subscriptions give 5
 * items, and positions 2 to 4 map to List[0] to List[2]. A label click opens the subscription's
 * notifications, or first asks to switch global topic. An alert-button click toggles activation on
 * the server and then flips the local flag.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using DrateTix.Core.Helpers;
using DrateTix.Core.Translations;
using DrateTix.Core.Utils;
using DrateTix.Core.ViewModels;
using DrateTix.DataAccess;
using DrateTix.Droid2.Components;
using DrateTix.Droid2.Components.ViewHolders;
using DrateTix.Droid2.Utils;
using KBSuite.ApiMobileDTO;
using System;
using System.Linq;
using static DrateTix.Droid2.Utils.ISubscriptionViewHolderClick;

namespace DrateTix.Droid2.Fragments
{
    public class SubscriptionsAdapter : RecyclerView.Adapter, ISubscriptionViewHolderClick, IRecyclerHeaderButtonViewHolderClick
    {
        /// <summary>
        /// Cast to int and used as RecyclerView view types; GetItemViewType and OnCreateViewHolder
        /// must agree on these values.
        /// </summary>
        enum eTypeView
        {
            Header,
            Section,
            Subscription,
            EmptyState
        }

        /// <summary>
        /// The fragment passes its own SubscriptionsRecyclerObject here, so when the fragment
        /// clears that list in place, the adapter sees it at the next notify.
        /// </summary>
        public SubscriptionsRecyclerObject Datas;

        private MainActivity _MainActivity;
        private SubscriptionsFragment _Fragment;

        public SubscriptionsAdapter(SubscriptionsRecyclerObject data, MainActivity activity, SubscriptionsFragment fragment)
        {
            Datas = data;
            _MainActivity = activity;
            _Fragment = fragment;
        }

        public override int ItemCount
        {
            get 
            { 
                if (Datas.NoResult)
                {
                    // Two rows: the header and the empty state.
                    return 2;
                }
                else
                {
                    return Datas.List.Count + 2;
                }

            }
        }

        /// Method which make the population of the view.
        public override int GetItemViewType(int position)
        {
            //Header
            if (position == 0)
            {
                return (int)eTypeView.Header;
            }
            //Empty state
            else if (Datas.NoResult)
            {
                // With NoResult set, every position after the header is the empty state, and
                // ItemCount limits that to position 1.
                return (int)eTypeView.EmptyState;
            }
            else if (position == 1)
            {
                return (int)eTypeView.Section;
            }
            else
            {
                //Subscription
                return (int)eTypeView.Subscription;
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            //Header
            if (position == 0)
            {
                ConfigHeaderViewHolder viewHolder = holder as ConfigHeaderViewHolder;
                viewHolder.Init(Texts.ManageMySubscriptions, _MainActivity.Assets);
            }
            else if (Datas.NoResult)
            {
                var viewHolder = holder as EmptyStateViewHolder;
                viewHolder.Init(Datas.EmptyStateType, _MainActivity.Assets);
            }
            else
            {
                //Section
                if (position == 1)
                {
                    var viewHolder = holder as SectionViewHolder;
                    viewHolder.Init(Texts.MySubscriptions.ToUpper(), _MainActivity.Assets);
                }
                else
                {
                    //Subscription
                    var subscription = Datas.List[position - 2];
                    var viewHolder = holder as SubscriptionViewHolder;
                    // The index is passed as position - 2, so the holder's alert-button Tag
                    // matches the index into Datas.List.
                    viewHolder.Init(subscription, position - 2, _MainActivity.Assets);
                }

            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = null;

            switch (viewType)
            {
                case (int)eTypeView.Header:
                    itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.configHeader_viewholders, parent, false);
                    return new ConfigHeaderViewHolder(itemView, this);
                case (int)eTypeView.Section:
                    itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.section_viewholders, parent, false);
                    return new SectionViewHolder(itemView);
                case (int)eTypeView.Subscription:
                    itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.subscription_fragment_row, parent, false);
                    return new SubscriptionViewHolder(itemView, this);
                case (int)eTypeView.EmptyState:
                    itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.emptystate_viewholders, parent, false);
                    return new EmptyStateViewHolder(itemView);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Replaces the whole data object and redraws every row; it does not compute item-level
        /// changes.
        /// </summary>
        public void UpdateData(SubscriptionsRecyclerObject newDatas)
        {
            Datas = new SubscriptionsRecyclerObject();
            Datas = newDatas;
            NotifyDataSetChanged();
        }

        public void OnRecyclerHeaderRightButtonClick(View view)
        {
            // The header's right button acts as a back press.
            _MainActivity.OnBackPressed();
        }

        public void OnRecyclerHeaderBackButtonClick(View view)
        {
        }

        /// Methode called when the user click on the subscription label to open the detail
        public void OnSubscriptioLabelClick(View view)
        {
            // The Tag holds the id set by SubscriptionViewHolder.Init. If parsing fails,
            // subscriptionId stays 0 and the click is ignored.
            int.TryParse(view?.Tag.ToString(), out int subscriptionId);
            if (subscriptionId != 0)
            {
                var subscription =  Datas.List.Where(x => x.Id == subscriptionId).FirstOrDefault();
                //Test if the subscription is made for a different global topic and if it not the current
                if ((subscription != null && subscription.GlobalTopicId != null) 
                    && ((subscription.GlobalTopicId.Value != Settings.GlobalTopicId) && !(Settings.GlobalTopicId == null && subscription.GlobalTopicIsDefaultForUser)))
                {
                    // Reached when the subscription's global topic differs from the current one,
                    // unless no current topic is set and the subscription's topic is the user's
                    // default. For example, current topic 5 and subscription topic 7 shows the
                    // dialog; no current topic plus a default-topic subscription opens directly.
                    var globalTopicList = new System.Collections.Generic.List<GlobalTopicResume>();
                    globalTopicList.Add(new GlobalTopicResume()
                    {
                        Id = subscription.GlobalTopicId,
                        Label = subscription.GlobalTopicLabel
                    });
                    //Open a dialog asking to change the global topic platform and before, open the notifications view
                    var customDialog = Utility.GetChangePlatformDialog(globalTopicList, subscription.Label, false, _MainActivity, _Fragment.Context, subscription.Id);
                    customDialog.Show();
                }
                else
                {
                    // Also reached when no subscription with this id is in the list; the page is
                    // still opened with the parsed id.
                    OpenSubscriptionPage(subscriptionId);
                }
            }
        }

        /// Method which open the selected subscription page
        private void OpenSubscriptionPage(int subscriptionId)
        {
            var notificationsFragment = new NotificationsFragment(_MainActivity, subscriptionId);
            _MainActivity.NavigateToFragment(notificationsFragment, "NotificationsFragment_ForASubscription");
        }

        /// Methode called when the user click on the alert button
        public async void OnSubscriptionAlertButtonClick(View view)
        {
            try
            {
                _Fragment.ShowFragmentOverlay();
                var imgBtn = (ImageButton)view;
                // Disabling the button blocks a second toggle on this row while the request runs.
                imgBtn.Clickable = false;

                // The Tag is the list index set by SubscriptionViewHolder.Init, not the adapter
                // position.
                int position = System.Convert.ToInt32(imgBtn.Tag);
                SubscriptionResume subscription = Datas.List[position];

                //If the subscription is active we disable it
                if (subscription.IsActive)
                {
                    await Api.GetClient<ApiClientSubscription>().DesactivateSubscription(subscription.Id);
                }
                else
                {
                    await Api.GetClient<ApiClientSubscription>().ActivateSubscription(subscription.Id);
                }
                // The flag is flipped locally only after the API call succeeds, so the row is not
                // reloaded from the server.
                Datas.List[position].IsActive = !subscription.IsActive;

                // Adds the header and section rows back, so list index 0 redraws adapter row 2.
                NotifyItemChanged(position + 2);
                imgBtn.Clickable = true;
            }
            catch (System.Exception ex)
            {
                AppCenterHelper.TrackError("SubscriptionsFragment", "OnSubscriptionAlertButtonClick", ex);
                _Fragment.ShowEmptyState(eTypeEmptyState.Error);
                // On failure the list is reloaded from the server, which rebinds every row from
                // fresh data.
                _Fragment._SwipeRefreshLayout_RefreshAsync(null, null);
            }
            finally
            {
                // Runs on success and on failure, so the overlay never stays up after this
                // handler.
                _Fragment.HideFragmentOverlay();
            }
        }
    }
}
