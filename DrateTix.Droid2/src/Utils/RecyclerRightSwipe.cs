/*
 * Lets rows of a RecyclerView be swiped left, from a start index onward, while painting a red
 * rounded button with a label behind the moving row. During each swipe frame OnChildDraw records
 * the holder and dX and registers this object as the list's touch listener. On release or cancel,
 * OnTouch checks whether dX passed the measured label width plus padding; if so it vibrates
 * briefly and calls the overridable CustomActionOnSwipe. The same release sets _SwipeBack, which
 * makes ConvertToAbsoluteDirection report no direction once so the row springs back instead of
 * being swiped away. _IsEnable is static, so enabling or disabling affects every instance.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using DrateTix.Droid2.Components;

namespace DrateTix.Droid2.Utils
{
    public class RecyclerRightSwipe : ItemTouchHelper.Callback, View.IOnTouchListener
    {
        public BaseFragment _Fragment;
        private bool _SwipeBack = false;
        private ButtonsState buttonShowedState = ButtonsState.GONE;
        private RecyclerView.ViewHolder _viewHolder;
        private float _dX = 0;
        private int buttonWidth = 300;
        private int RightButtonPadding = 20;
        private float _TextWidth;
        private string _SwipeLabel;
        private int _StartSwipeIndex;
        public static bool _IsEnable;

        public RecyclerRightSwipe(BaseFragment fragment, string swipeLabel, int startSwipeIndex)
        {
            _Fragment = fragment;
            _SwipeLabel = swipeLabel;
            _StartSwipeIndex = startSwipeIndex;
            _IsEnable = true;
        }

        public override int GetMovementFlags(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder)
        {
            var position = viewHolder.AdapterPosition;
            // Only left swipes are allowed, with no drag flags; for example, with a start index of
            // 1, row 0 cannot be swiped.
            if (position >= _StartSwipeIndex && _IsEnable)
            {
                return MakeMovementFlags(0, ItemTouchHelper.Left);
            }

            return 0;
        }

        public override bool OnMove(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, RecyclerView.ViewHolder target)
        {
            return true;
        }

        public override void OnSwiped(RecyclerView.ViewHolder viewHolder, int direction)
        {
        }

        public override int ConvertToAbsoluteDirection(int flags, int layoutDirection)
        {
            // Returning 0 once after a release means the swipe never completes, so the row
            // animates back; the flag is reset so later calls behave normally.
            if (_SwipeBack)
            {
                _SwipeBack = false;
                return 0;
            }
            return base.ConvertToAbsoluteDirection(flags, layoutDirection);
        }

        public override void OnChildDraw(Canvas c, RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, float dX, float dY, int actionState, bool isCurrentlyActive)
        {
            if (actionState == ItemTouchHelper.ActionStateSwipe)
            {
                // Runs on every swipe frame, so _viewHolder and _dX always hold the latest
                // position for OnTouch.
                SetTouchListener(c, recyclerView, viewHolder, dX, dY, actionState, isCurrentlyActive);
                DrawButtons(c, viewHolder);
            }
            base.OnChildDraw(c, recyclerView, viewHolder, dX, dY, actionState, isCurrentlyActive);
        }

        private void SetTouchListener(Canvas c, RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, float dX,
            float dY, int actionState, bool isCurrentlyActive)
        {
            _viewHolder = viewHolder;
            _dX = dX;

            recyclerView.SetOnTouchListener(this);
        }

        public bool OnTouch(View v, MotionEvent e)
        {
            // dX is negative when swiping left. With a label 80 px wide and 20 px padding, the
            // action fires only when dX is below -100.
            _SwipeBack = e.Action == MotionEventActions.Cancel || e.Action == MotionEventActions.Up;
            if (_SwipeBack)
            {
                if (_dX < -_TextWidth - RightButtonPadding)
                {
                    Xamarin.Essentials.Vibration.Vibrate(TimeSpan.FromSeconds(0.03f));
                    buttonShowedState = ButtonsState.RIGHT_VISIBLE;
                    CustomActionOnSwipe(_viewHolder);           
                }
            }

            // Returning false leaves the event unconsumed, so the RecyclerView and ItemTouchHelper
            // still handle it.
            return false;
        }

        private void DrawButtons(Canvas c, RecyclerView.ViewHolder viewHolder)
        {
            // The button spans the row's width minus 20 px on the left. For a 1080 px row, it runs
            // from Right - 1060 to Right.
            buttonWidth = viewHolder.ItemView.Width;
            float padding = buttonWidth - RightButtonPadding;
            float corners = 5;

            View itemView = viewHolder.ItemView;
            Paint p = new Paint();

            RectF rightButton = new RectF(itemView.Right - padding, itemView.Top,  itemView.Right, itemView.Bottom);
            p.Color = Colors.PaleRed;

            c.DrawRoundRect(rightButton, corners, corners, p);
            DrawText(_SwipeLabel, c, rightButton, p);

            RectF rightButtonWithoutPadding = null;
            if (buttonShowedState == ButtonsState.RIGHT_VISIBLE)
            {
                rightButtonWithoutPadding = rightButton;
            }
        }

        private void DrawText(string text, Canvas c, RectF button, Paint p)
        {
            // The text is right-aligned inside the button with a 20 px inset. Adding half the text
            // size to the center Y roughly centers it vertically. Measuring here on every frame
            // keeps _TextWidth current for the threshold check in OnTouch.
            float textSize = 26;
            p.Color = Color.White;
            p.AntiAlias = true;
            p.TextSize = textSize;
            // Loads the typeface from assets on every draw, which requires the fragment's
            // _MainActivity to be set.
            p.SetTypeface(Fonts.MediumTextStyle(_Fragment._MainActivity.Assets));

            _TextWidth = p.MeasureText(text);
            c.DrawText(text, button.Right - _TextWidth - RightButtonPadding, button.CenterY() + textSize / 2, p);
        }

        /// <summary>
        /// Subclasses override this to act on the swiped row; the base version does nothing.
        /// </summary>
        public virtual void CustomActionOnSwipe(RecyclerView.ViewHolder viewHolder)
        {
        }

        public void DisableSwipe()
        {
            _IsEnable = false;
        }
        public void EnableSwipe()
        {
            _IsEnable = true;
        }

        private enum ButtonsState
        {
            GONE,
            RIGHT_VISIBLE
        }
    }
}
