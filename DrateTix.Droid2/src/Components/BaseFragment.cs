/*
 * Shared base for fragments: it shows or hides an empty-state panel and a dimming overlay, and
 * refreshes the main activity's menu data. OnAttach stores the context, and SetViewParent stores
 * the root view and the activity. The show methods look their views up under that root, so
 * SetViewParent must run first. The hide methods act only on a view that an earlier show call
 * found. The menu refresh runs when the view parent is set and again each time the fragment
 * becomes visible; a failure is reported through AppCenterHelper and is not rethrown.
 */
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using DrateTix.Core.Utils;
using DrateTix.Core.ViewModels;
using DrateTix.Droid2.Components.ViewHolders;
using AndroidX.Fragment.App;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;

namespace DrateTix.Droid2.Components
{
    public class BaseFragment : Fragment
    {
        View _ViewParent;
        Context _Context;

        /// <summary>
        /// Set only by SetViewParent and null before that call.
        /// </summary>
        public MainActivity _MainActivity;

        LinearLayout _EmptyState;
        RelativeLayout _Overlay;


        //Methods-------------------------------------------------------
        #region Lifecycle

        public override void OnAttach(Context context)
        {
            base.OnAttach(context);
            // Needed by ShowEmptyState, which reads fonts from this context's assets.
            _Context = context;
        }

        #endregion

        /// <summary>
        /// The refresh is awaited before SetThirdItemInMenu, so the menu item update always runs
        /// after it, whether the refresh succeeded or failed.
        /// </summary>
        public async void SetViewParent(View viewParent, MainActivity mainActivity)
        {
            _ViewParent = viewParent;
            _MainActivity = mainActivity;

            await UpdateNotificationBadgeNumberAsync();
            _MainActivity.SetThirdItemInMenu();
        }

        /// <summary>
        /// The refresh runs only when the fragment is shown again. If SetViewParent has not run
        /// yet, the null activity throws inside UpdateNotificationBadgeNumberAsync, and the error
        /// is only tracked.
        /// </summary>
        public async override void OnHiddenChanged(bool hidden)
        {
            base.OnHiddenChanged(hidden);

            if (!hidden)
            {
                await UpdateNotificationBadgeNumberAsync();
            }
        }


        /// <summary>
        /// Requires SetViewParent and OnAttach to have run first. The message from
        /// EmptyStateViewModel is shown without upper-casing, because noUpperCase is true.
        /// </summary>
        public void ShowEmptyState(eTypeEmptyState type = eTypeEmptyState.NO_POSTS)
        {
            _EmptyState = _ViewParent.FindViewById<LinearLayout>(Resource.Id.emptystate_fragment_container);

            var (notification, message) = EmptyStateViewModel.GetInfosEmptyState(type);

            var messageTextView = _ViewParent.FindViewById<TextView>(Resource.Id.emptystate_message_textview);
            messageTextView.InitCustomTextView(_Context.Assets, message, true);

            var imageView = _ViewParent.FindViewById<ImageView>(Resource.Id.emptystate_imageView);
            var image = GetEmptyStateImageCode(type);
            imageView.SetImageResource(image);

            _EmptyState.Visibility = ViewStates.Visible;
        }

        public void HideEmptyState()
        {
            if (_EmptyState != null)
                _EmptyState.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// For example, BOOKMARKS gives the bookmarks illustration and NO_POSTS gives the large
        /// square placeholder. A type that is not listed here, such as CATEGORIES or DEFAULT,
        /// returns 0.
        /// </summary>
        public int GetEmptyStateImageCode(eTypeEmptyState type)
        {
            var drawableIndex = 0;
            switch (type)
            {
                case eTypeEmptyState.BOOKMARKS:
                    drawableIndex = Resource.Drawable.bookmarks_emptystate_illustration;
                    break;
                case eTypeEmptyState.POSTS:
                case eTypeEmptyState.NO_SUBSCRIPTIONS:
                case eTypeEmptyState.SUB_MSG:
                case eTypeEmptyState.NEWS:
                case eTypeEmptyState.FAV:
                case eTypeEmptyState.WAITING_PASSWORD:
                case eTypeEmptyState.WELCOME:
                case eTypeEmptyState.SEE_MORE:
                case eTypeEmptyState.OTHER_USER_POST:
                case eTypeEmptyState.SERVER_ERROR:
                    drawableIndex = Resource.Drawable.newposts_emptystate_illustration;
                    break;
                case eTypeEmptyState.NO_POSTS:
                    drawableIndex = Resource.Drawable.default_placeholder_square_big;
                    break;
            }
            return drawableIndex;
        }

        public void ShowFragmentOverlay()
        {
            try
            {
                // The overlay is looked up again on every call. Any exception is swallowed,
                // including one from a null root or from a layout that has no overlay view.
                _Overlay = _ViewParent.FindViewById<RelativeLayout>(Resource.Id.base_fragment_overlay);
                _Overlay.Visibility = ViewStates.Visible;
            }
            catch { }
        }

        public void HideFragmentOverlay()
        {
            try
            {
                if (_Overlay != null)
                    _Overlay.Visibility = ViewStates.Gone;
            }
            catch { }
        }

        /// <summary>
        /// Updates the notification badge number asynchronously.
        /// </summary>
        public async Task UpdateNotificationBadgeNumberAsync()
        {
            try
            {
                // Any exception from the refresh is tracked here and not rethrown.
                await _MainActivity.UpdateMainMenuDatas();
            }
            catch (System.Exception ex)
            {
                AppCenterHelper.TrackError("BaseFragment", "UpdateNotificationBadgeNumberAsync", ex, null);
            }
        }
    }
}
