/*
 * Shows a bottom sheet for one menu item (a category or a tag) with three buttons: toggle the
 * user's subscription, add or remove the item on the homepage, and close. NewInstance stores the
 * item and context in static fields before creating the fragment, and OnCreateView reads them.
 * This means only the latest call's values are seen by any instance. Each action closes the sheet
 * first, awaits the API call, then updates the shared MenuItem in place. The next sheet opened for
 * that item therefore shows the new label. Failures are reported to AppCenter and shown as a
 * general error toast.
 */
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Google.Android.Material.BottomSheet;
using DrateTix.Core.Helpers;
using DrateTix.Core.Translations;
using DrateTix.Core.Utils;
using DrateTix.DataAccess;
using DrateTix.Droid2.Components;
using KBSuite.ApiMobileDTO;
using System;

namespace DrateTix.Droid2.Utils
{
    public class MenuItemActionBottomDialog : BottomSheetDialogFragment
    {
        public static MenuItem Data;

        public static Context MenuContext;

        /// <summary>
        /// Must be called before the fragment's view is created, because OnCreateView reads Data
        /// and MenuContext without null checks.
        /// </summary>
        public static MenuItemActionBottomDialog NewInstance(MenuItem data, Context context)
        {
            Data = data;
            MenuContext = context;
            return new MenuItemActionBottomDialog();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.menu_action_bottom_dialog, container, false);

            var btnSubscribe = view.FindViewById<TextView>(Resource.Id.btnSubscribe);
            // The label reads Unsubscribe only when the item has a subscription id and that
            // subscription is active. A missing id, or an inactive subscription, shows Subscribe,
            // matching the branches of the click handler.
            CustomTextView.InitCustomTextView(btnSubscribe, MenuContext.Assets, Data.UserSubscriptionIsActive && Data.UserSubscriptionId.HasValue ? Texts.Unsubscribe : Texts.Subscribe, true, 16f);
            btnSubscribe.Click += async (sender, e) =>
            {
                Dismiss();
                try
                {
                    // no subscription
                    // we create the subscription (marked as active)
                    if (Data.UserSubscriptionId == null)
                    {
                        int idSubScription = 0;
                        // Categories and tags use separate create endpoints. Anything other than
                        // Category is treated as a tag.
                        if (Data.Type == eMenuItemType.Category)
                        {
                            idSubScription = await Api.GetClient<ApiClientSubscription>().CreateTagCategorySubscription((int)Settings.UserId, Data.Id, Settings.LanguageId, Settings.GlobalTopicId);
                        }
                        else
                        {
                            idSubScription = await Api.GetClient<ApiClientSubscription>().CreateTagSubscription((int)Settings.UserId, Data.Id, Settings.LanguageId, Settings.GlobalTopicId);

                        }

                        Data.UserSubscriptionId = idSubScription;
                        Data.UserSubscriptionIsActive = true;

                        Toast.MakeText(MenuContext, Data.Type == eMenuItemType.Category ? Texts.SuccessfullySubscribeCategory : Texts.SuccessfullySubscribeTag, ToastLength.Short).Show();
                    }
                    else
                    {
                        // subcription is active 
                        // we desactivate it
                        if (Data.UserSubscriptionIsActive)
                        {
                            await Api.GetClient<ApiClientSubscription>().DesactivateSubscription((int)Data.UserSubscriptionId);

                            Data.UserSubscriptionIsActive = false;

                            Toast.MakeText(MenuContext, Data.Type == eMenuItemType.Category ? Texts.SuccessfullyUnsubscribeCategory : Texts.SuccessfullyUnsubscribeTag, ToastLength.Short).Show();
                        }
                        else
                        {
                            // subcription is desactive 
                            // we activate it
                            await Api.GetClient<ApiClientSubscription>().ActivateSubscription((int)Data.UserSubscriptionId);

                            Data.UserSubscriptionIsActive = true;

                            Toast.MakeText(MenuContext, Data.Type == eMenuItemType.Category ? Texts.SuccessfullySubscribeCategory : Texts.SuccessfullySubscribeTag, ToastLength.Short).Show();
                        }
                    }
                }
                catch (Exception ex)
                {
                    AppCenterHelper.TrackError("MenuItemActionBottomDialog", "OnCreateView", ex);
                    Toast.MakeText(MenuContext, Texts.GeneralError, ToastLength.Short).Show();
                }
            };

            var btnAddThematic = view.FindViewById<TextView>(Resource.Id.btnAddThematic);

            // Forced visible here whatever the layout's default is.
            btnAddThematic.Visibility = ViewStates.Visible;
                    
            // The label depends only on whether a homepage thematic id is stored: no id means the
            // item is not on the homepage.
            CustomTextView.InitCustomTextView(btnAddThematic, MenuContext.Assets, !Data.UserHomeThematicId.HasValue ? Texts.AddToHomepage : Texts.RemoveFromHomepage, true, 16f);
            btnAddThematic.Click += async (sender, e) =>
            {
                Dismiss();
                try
                {
                    if (Data.UserHomeThematicId == null)
                    {
                        int idHomeThematic = 0;
                        if (Data.Type == eMenuItemType.Category)
                        {
                            idHomeThematic = await Api.GetClient<ApiClientHomeThematic>().CreateTagCategoryThematic((int)Settings.UserId, Data.Id);
                        }
                        else
                        {
                            idHomeThematic = await Api.GetClient<ApiClientHomeThematic>().CreateTagThematic((int)Settings.UserId, Data.Id);

                        }

                        // Keeps the returned id so the next tap takes the delete branch.
                        Data.UserHomeThematicId = idHomeThematic;

                        Toast.MakeText(MenuContext, Data.Type == eMenuItemType.Category ? Texts.SuccessfullyAddCategoryToHome : Texts.SuccessfullyAddTagToHome, ToastLength.Short).Show();

                    }
                    else
                    {
                        await Api.GetClient<ApiClientHomeThematic>().DeleteThematic((int)Data.UserHomeThematicId);

                        // Clearing the id to null makes the next sheet offer AddToHomepage again.
                        Data.UserHomeThematicId = null;

                        Toast.MakeText(MenuContext, Data.Type == eMenuItemType.Category ? Texts.SuccessfullyRemoveCategoryToHome : Texts.SuccessfullyRemoveTagToHome, ToastLength.Short).Show();
                    }
                }
                catch (Exception ex)
                {
                    AppCenterHelper.TrackError("MenuItemActionBottomDialog", "OnCreateView", ex);
                    Toast.MakeText(MenuContext, Texts.GeneralError, ToastLength.Short).Show();
                }
            };

            var btnClose = view.FindViewById<TextView>(Resource.Id.btnClose);
            CustomTextView.InitCustomTextView(btnClose, MenuContext.Assets, Texts.Close, true, 18f);
            btnClose.Click += (sender, e) =>
            {
                Dismiss();
            };


            return view;
        }
    }
}
