// Stands in for Android.Views and Android.Views.InputMethods: a View is a plain object holding its state
// (id, visibility, enabled, tag, background, listeners); a ViewGroup holds its children. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Host;
using Android.OS;
using Android.Runtime;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }
    public enum TextAlignment { Inherit = 0, Gravity = 1, TextStart = 2, TextEnd = 3, Center = 4 }
    [Flags] public enum GravityFlags { NoGravity = 0, Left = 3, Right = 5, Top = 48, Bottom = 80, CenterVertical = 16, CenterHorizontal = 1, Center = 17, FillHorizontal = 7 }
    [Flags] public enum SoftInput { AdjustUnspecified = 0, AdjustResize = 16, AdjustPan = 32 }
    [Flags] public enum WindowManagerFlags { NotTouchable = 16 }
    public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3 }

    public class MotionEvent : Java.Lang.Object
    {
        public MotionEventActions Action { get; }
        public MotionEvent(MotionEventActions action) { Action = action; }
    }

    public class KeyEvent : Java.Lang.Object { }

    public class Window : Java.Lang.Object
    {
        public WindowManagerFlags Flags { get; private set; }
        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask) => Flags = (Flags & ~mask) | (flags & mask);
        public void ClearFlags(WindowManagerFlags flags) => Flags &= ~flags;
    }

    public interface IViewParent { }

    public class View : Java.Lang.Object
    {
        public const int NoId = -1;
        public Context Context { get; }
        public View(Context context) { Context = context; }

        public int Id { get; set; } = NoId;
        /// <summary>The id's name in the app's Resource.Id, for the device.</summary>
        public string IdName => Id == NoId ? null : ResTable.Name(Id);
        public virtual ViewStates Visibility { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Clickable { get; set; }
        public object Tag { get; set; }
        public IViewParent Parent { get; internal set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public Drawable Background { get; set; }
        public ColorStateList BackgroundTintList { get; set; }
        public TextAlignment TextAlignment { get; set; }
        public bool SaveFromParentEnabled { get; set; } = true;
        public bool IsFocused { get; internal set; }
        /// <summary>
        /// Each call on a plain view returns a new token, so the stub never returns null; Android
        /// returns null while the view is not attached to a window.
        /// </summary>
        public IBinder WindowToken => this as IBinder ?? new Token();
        /// <summary>
        /// Views start at 1080 by 150 and keep that size, since Measure does nothing; on Android
        /// both are 0 until layout, and layout sets them.
        /// </summary>
        public int Width { get; set; } = 1080;
        public int Height { get; set; } = 150;
        public int MeasuredWidth => Width;
        public int Left => 0;
        public int Top => 0;
        public int Right => Left + Width;
        public int Bottom => Top + Height;
        public int[] Padding { get; private set; } = new int[4];
        class Token : IBinder { }

        /// <summary>Shown: visible itself and in all its parents.</summary>
        public bool IsShown => Visibility == ViewStates.Visible && (Parent == null || ((View)Parent).IsShown);
        public virtual IReadOnlyList<View> Children => Array.Empty<View>();

        public event EventHandler Click;
        public event EventHandler<TouchEventArgs> Touch;
        public event EventHandler<FocusChangeEventArgs> FocusChange;
        IOnClickListener _ClickListener;
        IOnTouchListener _TouchListener;
        public void SetOnClickListener(IOnClickListener l) { _ClickListener = l; Clickable = true; }
        public void SetOnTouchListener(IOnTouchListener l) => _TouchListener = l;

        public bool HasClickHandlers => Click != null || _ClickListener != null;
        /// <summary>
        /// A disabled view returns false here and calls no listener; Android's performClick calls
        /// the click listener whatever the enabled state.
        /// </summary>
        public virtual bool PerformClick()
        {
            if (!Enabled || !HasClickHandlers) return false;
            _ClickListener?.OnClick(this);
            Click?.Invoke(this, EventArgs.Empty);
            return true;
        }

        /// <summary>A touch event as the view receives it; true when a listener took it.</summary>
        public bool DispatchTouch(MotionEventActions action)
        {
            var e = new MotionEvent(action);
            if (_TouchListener != null && Enabled && _TouchListener.OnTouch(this, e)) return true;
            if (Touch == null || !Enabled) return false;
            var args = new TouchEventArgs(true, e);
            Touch(this, args);
            return args.Handled;
        }

        /// <summary>
        /// Focus is always granted here, and true returned, even for a disabled, hidden or
        /// non-focusable view; Android returns false in those cases.
        /// </summary>
        public bool RequestFocus()
        {
            if (IsFocused) return true;
            var root = this;
            while (root.Parent is View p) root = p;
            foreach (var v in ViewTree.All(root).Where(v => v.IsFocused && v != this)) v.SetFocus(false);
            SetFocus(true);
            return true;
        }

        internal void SetFocus(bool focused)
        {
            if (IsFocused == focused) return;
            IsFocused = focused;
            FocusChange?.Invoke(this, new FocusChangeEventArgs(true, focused));
        }

        public void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);
        public void SetBackgroundResource(int resid) => Background = new GradientDrawable { Source = ResTable.Name(resid) };
        public void SetPadding(int left, int top, int right, int bottom) => Padding = new[] { left, top, right, bottom };
        public void Measure(int widthMeasureSpec, int heightMeasureSpec) { }

        public T FindViewById<T>(int id) where T : View => FindViewById(id) as T;
        public View FindViewById(int id) => id == NoId ? null : ViewTree.All(this).FirstOrDefault(v => v.Id == id);

        public static View Inflate(Context context, int resource, ViewGroup root) => LayoutInflater.From(context).Inflate(resource, root);

        public override string ToString() => GetType().Name + (IdName != null ? " " + IdName : "");

        public interface IOnClickListener { void OnClick(View v); }
        public interface IOnTouchListener { bool OnTouch(View v, MotionEvent e); }

        public class TouchEventArgs : EventArgs
        {
            public bool Handled { get; set; }
            public MotionEvent Event { get; }
            public TouchEventArgs(bool handled, MotionEvent e) { Handled = handled; Event = e; }
        }

        public class FocusChangeEventArgs : EventArgs
        {
            public bool Handled { get; set; }
            public bool HasFocus { get; }
            public FocusChangeEventArgs(bool handled, bool hasFocus) { Handled = handled; HasFocus = hasFocus; }
        }
    }

    public class ViewGroup : View, IViewParent
    {
        readonly List<View> _Children = new List<View>();
        public ViewGroup(Context context) : base(context) { }

        public override IReadOnlyList<View> Children => _Children;
        public int ChildCount => _Children.Count;
        public View GetChildAt(int index) => index >= 0 && index < _Children.Count ? _Children[index] : null;
        public void AddView(View child) => AddView(child, -1);
        public void AddView(View child, int index)
        {
            if (child.Parent != null) throw new InvalidOperationException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            child.Parent = this;
            if (index < 0 || index > _Children.Count) _Children.Add(child); else _Children.Insert(index, child);
        }
        public void AddView(View child, LayoutParams @params) { child.LayoutParameters = @params; AddView(child); }
        public void RemoveView(View view) { if (_Children.Remove(view)) view.Parent = null; }
        public void RemoveViewAt(int index) => RemoveView(_Children[index]);
        public void RemoveAllViews() { foreach (var view in _Children.ToList()) RemoveView(view); }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;
            public int Width { get; set; }
            public int Height { get; set; }
            public LayoutParams(int width, int height) { Width = width; Height = height; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public int LeftMargin, TopMargin, RightMargin, BottomMargin;
            public MarginLayoutParams(int width, int height) : base(width, height) { }
            public void SetMargins(int left, int top, int right, int bottom) { LeftMargin = left; TopMargin = top; RightMargin = right; BottomMargin = bottom; }
        }
    }

    public class LayoutInflater : Java.Lang.Object
    {
        public Context Context { get; }
        LayoutInflater(Context context) { Context = context; }
        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);
        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var view = Inflater.Inflate(Context, resource);
            if (root != null && attachToRoot) { root.AddView(view); return root; }
            return view;
        }
    }

    public interface IMenuItem
    {
        int ItemId { get; }
        string TitleFormatted { get; }
        IMenuItem SetIcon(Drawable icon);
        IMenuItem SetIcon(int iconRes);
    }

    public interface IMenu
    {
        int Size();
        IMenuItem GetItem(int index);
        IMenuItem FindItem(int id);
        void RemoveItem(int id);
    }
}

namespace Android.Views.InputMethods
{
    public enum ImeAction { Unspecified = 0, None = 1, Go = 2, Search = 3, Send = 4, Next = 5, Done = 6 }
    [Flags] public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1, NotAlways = 2 }
    [Flags] public enum ShowFlags { Implicit = 1, Forced = 2 }

    // The soft keyboard: whether it is shown, for the device.
    public class InputMethodManager : Java.Lang.Object
    {
        public static InputMethodManager Instance { get; } = new InputMethodManager();
        public bool KeyboardShown { get; private set; }
        /// <summary>
        /// The token and flags are ignored, so any call hides the keyboard; Android only hides it
        /// for the window that holds the input focus.
        /// </summary>
        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags) { var was = KeyboardShown; KeyboardShown = false; return was; }
        public bool ShowSoftInput(View view, ShowFlags flags) { KeyboardShown = true; return true; }
        public void ToggleSoftInput(ShowFlags showFlags, HideSoftInputFlags hideFlags) => KeyboardShown = !KeyboardShown;
    }
}
