/*
 * Keeps the bottom navigation of any activity built on this base in step with the server and
 * stored settings, and shows or hides an empty-state panel. Each resume awaits
 * UpdateMainMenuDatas. When the layout holds a navigation view, that method refreshes the menu
 * item's icon first and then the notification badge, both on the tab and on the launcher icon. The
 * empty-state methods share the _EmptyState field: ShowEmptyState looks up and fills the panel,
 * and HideEmptyState later hides the same container. Failures on these paths are logged through
 * AppCenterHelper and not passed to the caller.
 */
using System;
using System.Threading.Tasks;

using Android.App;
using Android.Widget;
using Android.OS;
using Android.Views;
using AndroidX.AppCompat.App;
using DrateTix.Droid2.Utils;
using Google.Android.Material.BottomNavigation;
using DrateTix.Core.Helpers;
using DrateTix.Core.ViewModels;
using ME.Leolin.Shortcutbadger;
using DrateTix.Core.Utils;
using DrateTix.Core.Translations;
using DrateTix.DataAccess;

namespace DrateTix.Droid2.Components
{
    public class BaseAppCompatActivity : AppCompatActivity
    {
        /// <summary>
        /// Set by ShowEmptyState and read by HideEmptyState. It stays null until ShowEmptyState has
        /// run, so hiding before any show does nothing.
        /// </summary>
        LinearLayout _EmptyState;

        public BaseAppCompatActivity()
        {
        }

        protected override void OnStart()
        {
            base.OnStart();
        }

        /// <summary>
        /// Declared async void because the lifecycle override cannot return a Task. base.OnResume
        /// runs first, and the menu refresh goes on after the platform callback has returned.
        /// </summary>
        protected override async void OnResume()
        {
            base.OnResume();

            await UpdateMainMenuDatas();
        }

        public async Task UpdateMainMenuDatas()
        {
            try
            {
                // Layouts without a view of this id skip both updates, so activities with no
                // bottom navigation are unaffected.
                var navigation = FindViewById<BottomNavigationView>(Resource.Id.navigation);

                if (navigation != null)
                {
                    // The icon check runs before the badge check. An exception in the first skips
                    // the second and goes to the catch below.
                    await CheckAndSetGeneralMenuIcon(navigation);
                    await CheckAndSetNotificationBadge(navigation);
                }
            }
            catch (Exception e)
            {
                AppCenterHelper.TrackError("BaseAppCompatActivity", "UpdateMainMenuDatas", e);
            }
        }

        public async Task CheckAndSetNotificationBadge(BottomNavigationView bottomNavigationView)
        {
            // Awaited before NotificationBadgeNumber is read, so the count used below comes after
            // that update.
            await Settings.UpdateBadgeNumber();

            var menu = bottomNavigationView.FindViewById<BottomNavigationItemView>(Resource.Id.menu_notification);

            // A count of 0 clears both badges through RemoveNotificationBadge. Any other value
            // sets the launcher count and draws a tab badge.
            if (Settings.NotificationBadgeNumber != 0)
            {
                ShortcutBadger.ApplyCount(this, Settings.NotificationBadgeNumber);

                View badge = LayoutInflater.From(this).Inflate(Resource.Layout.view_notification_badge, bottomNavigationView, false);

                TextView text = badge.FindViewById<TextView>(Resource.Id.notifications_badge_textview);

                // Counts over 99 are capped in the text only: 150 shows "99+" and 7 shows "7". The
                // launcher count above still gets the full number.
                string label = (Settings.NotificationBadgeNumber > 99) ? "99+" : Settings.NotificationBadgeNumber.ToString();
                CustomTextView.InitNotificationBadgeTextView(text, Assets, label);

                // The badge of an earlier call is replaced, not left stacked under the new one.
                View oldBadge = menu.FindViewById(Resource.Id.notifications_badge);
                if (oldBadge != null) menu.RemoveView(oldBadge);
                menu.AddView(badge);
            }
            else
            {
                RemoveNotificationBadge();
            }
        }

        public void RemoveNotificationBadge()
        {
            try
            {
                // The launcher count is cleared first. The tab part is skipped when the layout has
                // no navigation view.
                ShortcutBadger.RemoveCount(this);

                var bottomNavigationView = FindViewById<BottomNavigationView>(Resource.Id.navigation);
                if (bottomNavigationView != null)
                {
                    var menu = bottomNavigationView.FindViewById<BottomNavigationItemView>(Resource.Id.menu_notification);

                    // From the last child down, so removing one does not skip the badge after it.
                    for (int i = menu.ChildCount - 1; i >= 0; i--)
                    {
                        View child = menu.GetChildAt(i);

                        // Every child with the badge id is removed, not only the first, so stacked
                        // badges are cleared too.
                        if (child.Id == Resource.Id.notifications_badge)
                        {
                            menu.RemoveViewAt(i);
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        public async Task CheckAndSetGeneralMenuIcon(BottomNavigationView bottomNavigationView)
        {
            // The server answer is compared with the stored flag, and the icon changes only when
            // they differ. The new value is stored, so the next call with the same answer changes
            // nothing.
            bool isMenu = await Api.GetClient<ApiClientMain>().GetIfMenuIconBars(Settings.UserId.Value, Settings.GlobalTopicId);

            if (isMenu != Settings.IsMenuIconBars)
            {
                Settings.IsMenuIconBars = isMenu;

                // The enum's integer value is used as the menu item's index.
                var item = bottomNavigationView.Menu.GetItem((int)eMenuId.Menu);
                if (Settings.IsMenuIconBars)
                {
                    item.SetIcon(GetDrawable(Resource.Drawable.menu_icon_bar_custom));
                }
                else
                {
                    item.SetIcon(GetDrawable(Resource.Drawable.menu_icon_custom));
                }
            }
        }


        public void ShowEmptyState(eTypeEmptyState type = eTypeEmptyState.NONE, bool withCloseBtn = false)
        {
            try
            {
                // Views are looked up in the activity's own layout on every call. If the layout
                // lacks these ids, the catch below logs the failure.
                _EmptyState = FindViewById<LinearLayout>(Resource.Id.emptystateContainer);
                var icon = FindViewById<ImageView>(Resource.Id.timeIconImageView);
                var labelTextView = FindViewById<TextView>(Resource.Id.timeLabelTextView);

                var imageResourceId = 0;

                // Item1 is the title and Item2 the subtitle. Only the subtitle reaches the label
                // view below.
                var texts = EmptyStateViewModel.GetInfosEmptyState(type);
                var title = texts.Item1;
                var subtitle = texts.Item2;

                // Types not listed here leave imageResourceId at 0.
                switch (type)
                {
                    case eTypeEmptyState.NoInternetWithNoData:
                        imageResourceId = Resource.Drawable.icon_wifi;
                        break;

                    case eTypeEmptyState.FavoriteEmpty:
                    case eTypeEmptyState.HomepageEmpty:
                    case eTypeEmptyState.NOTOPIC:
                    case eTypeEmptyState.OneErrorOccurWithQuestion:
                    case eTypeEmptyState.OneErrorOccurWithNoQuestion:
                    case eTypeEmptyState.NotValidEmail:
                    case eTypeEmptyState.NOT_LIST_PROPOSED:
                    case eTypeEmptyState.NotificationEmpty:
                    case eTypeEmptyState.InvalidCode:
                    case eTypeEmptyState.NoTopicValidated:
                        imageResourceId = Resource.Drawable.icon_error;
                        break;

                    case eTypeEmptyState.NONE:
                        imageResourceId = Resource.Drawable.icon_alert;
                        break;
                }

                CustomTextView.InitCustomTextView(labelTextView, Assets, subtitle, true, textSize: 15);
                icon.SetImageResource(imageResourceId);

                _EmptyState.Visibility = ViewStates.Visible;
            }
            catch (Exception e)
            {
                AppCenterHelper.TrackError("BaseAppCompatActivity", "ShowEmptyState", e);
            }
        }

        /// <summary>
        /// Uses Gone, so the hidden panel takes no layout space.
        /// </summary>
        public void HideEmptyState()
        {
            if (_EmptyState != null) _EmptyState.Visibility = ViewStates.Gone;
        }
    }
}
