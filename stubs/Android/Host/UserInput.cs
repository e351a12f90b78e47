// Stands in for the user's finger and keyboard on the touch screen: what a tap, typing, a swipe or a pull does
// to a view, as the phone delivers it. Not an Android API; the device runner calls it on the UI thread.
using System;
using System.Linq;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using Google.Android.Material.BottomNavigation;

namespace Android.Host
{
    public static class UserInput
    {
        /// <summary>A tap: the activity sees the touch, the view its touch listeners, focus, then the click.</summary>
        public static void Tap(View view)
        {
            var activity = ActivityHost.Current;
            activity?.DispatchTouchEvent(new MotionEvent(MotionEventActions.Down));
            var handled = view.DispatchTouch(MotionEventActions.Down);
            activity?.DispatchTouchEvent(new MotionEvent(MotionEventActions.Up));
            handled |= view.DispatchTouch(MotionEventActions.Up);
            // A link in a text that has LinkMovementMethod opens as its URLSpan does: a VIEW intent of its url.
            if (!handled && view is TextView text && text.MovementMethod is Android.Text.Method.LinkMovementMethod
                && (text.TextFormatted as Android.Text.SpannableString)?.Html is string html
                && System.Text.RegularExpressions.Regex.Match(html, "href=\"([^\"]+)\"") is { Success: true } link)
            {
                view.Context.StartActivity(new Android.Content.Intent(Android.Content.Intent.ActionView, Android.Net.Uri.Parse(link.Groups[1].Value)));
                return;
            }
            // A view that takes no tap passes it to the nearest parent that does.
            while (view != null && !view.HasClickHandlers && !(view is EditText || view is CompoundButton || view is BottomNavigationItemView)) view = view.Parent as View;
            if (handled || view == null || !view.Enabled) return;
            if (view is EditText) view.RequestFocus();
            if (view is BottomNavigationItemView item && item.Parent is BottomNavigationView nav) nav.Select(item.Item);
            else view.PerformClick();
        }

        /// <summary>Typing into a field: it takes focus, then its text changes.</summary>
        public static void Type(View view, string text)
        {
            var field = (TextView)view;
            if (!field.Enabled) return;
            field.RequestFocus();
            field.Text = text;
        }

        /// <summary>The keyboard's action key (its ImeOptions action) on a field.</summary>
        public static void PressAction(View view)
        {
            var field = (TextView)view;
            field.OnEditorAction(field.ImeOptions);
        }

        public static void Check(View view, bool on)
        {
            var button = (CompoundButton)view;
            if (button.Enabled && button.Checked != on) Tap(button);
        }

        /// <summary>Picks item n of a spinner, or suggestion n under a suggestion field.</summary>
        public static void Pick(View view, int n)
        {
            if (view is Spinner spinner) { spinner.SetSelection(n); spinner.Report(); }
            else ((AutoCompleteTextView)view).PerformCompletion(n);
        }

        public static void Swipe(RecyclerView list, int row, bool left)
        {
            var helper = list.TouchHelper ?? throw new InvalidOperationException("The list does not swipe");
            helper.Swipe(list, list.Holders[row], left);
        }

        /// <summary>A swipe across a pager: left brings the next page, right the previous one.</summary>
        public static void Swipe(AndroidX.ViewPager.Widget.ViewPager pager, bool left) => pager.CurrentItem += left ? 1 : -1;

        public static void Refresh(SwipeRefreshLayout layout) => layout.PullToRefresh();

        public static void ScrollToEnd(RecyclerView list) => list.ScrollToEnd();
    }
}
