// Stands in for AndroidX.RecyclerView.Widget (RecyclerView, its Adapter and ViewHolder, layout managers,
// ItemTouchHelper): rows are made and bound through the app's own adapter, a screenful at a time; scrolling to
// the end binds the last rows. Also AndroidX.SwipeRefreshLayout, AndroidX.CardView, AndroidX.AppCompat.Widget.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Host;
using Android.Views;
using Android.Widget;

namespace AndroidX.RecyclerView.Widget
{
    public class RecyclerView : ViewGroup
    {
        public RecyclerView(Context context) : base(context) { }

        /// <summary>How many rows a screen shows before scrolling.</summary>
        public static int ScreenRows { get; set; } = 8;
        Adapter _Adapter;
        int _Window = ScreenRows;
        bool _LayoutPending;
        readonly List<ViewHolder> _Holders = new List<ViewHolder>();
        internal ItemTouchHelper TouchHelper;

        public Adapter GetAdapter() => _Adapter;
        LayoutManager _LayoutManager;
        public IReadOnlyList<ViewHolder> Holders => _Holders;
        /// <summary>The bound rows' views, by adapter position.</summary>
        public IReadOnlyList<View> Rows => _Holders.Select(h => h.ItemView).ToList();
        public override IReadOnlyList<View> Children => Rows;

        public void SetAdapter(Adapter adapter)
        {
            if (_Adapter != null) _Adapter.Observers.Remove(this);
            _Adapter = adapter;
            _Adapter?.Observers.Add(this);
            foreach (var h in _Holders) h.ItemView.Parent = null;
            _Holders.Clear();
            _Window = ScreenRows;
            RequestLayout();
        }

        public void SetLayoutManager(LayoutManager layout) { _LayoutManager = layout; RequestLayout(); }
        public void SmoothScrollToPosition(int position) { _Window = Math.Max(ScreenRows, position + 1); RequestLayout(); }

        /// <summary>Scrolls to the last row: the rows up to the end are bound now.</summary>
        public void ScrollToEnd()
        {
            _Window = Math.Max(_Window, _Adapter?.ItemCount ?? 0);
            LayoutNow();
        }

        internal void RequestLayout()
        {
            if (UiThread.Thread == null) { LayoutNow(); return; }
            if (_LayoutPending) return;
            _LayoutPending = true;
            UiThread.Post(LayoutNow);
        }

        internal void LayoutNow()
        {
            _LayoutPending = false;
            if (_Adapter == null || _LayoutManager == null) return;
            var pool = _Holders.ToList();
            _Holders.Clear();
            // Every row from position 0 up to the window is bound and kept. AndroidX binds only
            // the rows on screen and recycles those scrolled past.
            var count = Math.Min(_Adapter.ItemCount, _Window);
            for (int position = 0; position < count; position++)
            {
                var type = _Adapter.GetItemViewType(position);
                var holder = pool.FirstOrDefault(h => h.ItemViewType == type && h.LayoutPosition == position) ?? pool.FirstOrDefault(h => h.ItemViewType == type);
                if (holder != null) pool.Remove(holder);
                else
                {
                    holder = _Adapter.OnCreateViewHolder(this, type);
                    holder.ItemViewType = type;
                }
                holder.LayoutPosition = position;
                holder.Owner = this;
                holder.ItemView.Parent = this;
                _Holders.Add(holder);
                _Adapter.OnBindViewHolder(holder, position);
            }
            foreach (var h in pool) { h.ItemView.Parent = null; h.Owner = null; }
        }

        public abstract class Adapter : Java.Lang.Object
        {
            internal readonly List<RecyclerView> Observers = new List<RecyclerView>();
            public abstract int ItemCount { get; }
            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);
            public abstract void OnBindViewHolder(ViewHolder holder, int position);
            public virtual int GetItemViewType(int position) => 0;

            public void NotifyDataSetChanged() { foreach (var rv in Observers.ToList()) rv.RequestLayout(); }
            /// <summary>
            /// Every row is rebound. AndroidX rebinds only the changed position.
            /// </summary>
            public void NotifyItemChanged(int position) => NotifyDataSetChanged();
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            public View ItemView { get; }
            public int ItemViewType { get; internal set; }
            public int LayoutPosition { get; internal set; } = -1;
            public int AdapterPosition => Owner == null ? -1 : LayoutPosition;
            internal RecyclerView Owner;
            protected ViewHolder(View itemView) { ItemView = itemView; }
        }

        public abstract class LayoutManager : Java.Lang.Object { }
    }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Horizontal = 0;
        public const int Vertical = 1;
        public int Orientation { get; }
        public LinearLayoutManager(Context context) : this(context, Vertical, false) { }
        /// <summary>
        /// reverseLayout is ignored. AndroidX lays the rows out from the end when it is true.
        /// </summary>
        public LinearLayoutManager(Context context, int orientation, bool reverseLayout) { Orientation = orientation; }
    }

    public class GridLayoutManager : LinearLayoutManager
    {
        public int SpanCount { get; }
        public GridLayoutManager(Context context, int spanCount) : base(context) { SpanCount = spanCount; }
    }

    public class ItemTouchHelper : Java.Lang.Object
    {
        public const int Up = 1, Down = 2, Left = 4, Right = 8;
        public const int ActionStateSwipe = 1, ActionStateDrag = 2;
        readonly Callback _Callback;
        public ItemTouchHelper(Callback callback) { _Callback = callback; }
        /// <summary>
        /// A null RecyclerView is ignored, so the helper stays on its previous view. AndroidX
        /// detaches it from that view.
        /// </summary>
        public void AttachToRecyclerView(RecyclerView recyclerView) { if (recyclerView != null) recyclerView.TouchHelper = this; }

        /// <summary>A finger swiping row n all the way left or right and lifting, as ItemTouchHelper sees it.</summary>
        internal void Swipe(RecyclerView rv, RecyclerView.ViewHolder holder, bool left)
        {
            var dir = left ? Left : Right;
            rv.DispatchTouch(MotionEventActions.Down);
            if (((_Callback.GetAbsoluteMovementFlags(rv, holder) >> 8) & dir) == 0) { rv.DispatchTouch(MotionEventActions.Up); return; }
            float dX = left ? -holder.ItemView.Width : holder.ItemView.Width;
            var canvas = new Canvas();
            _Callback.OnChildDraw(canvas, rv, holder, dX, 0, ActionStateSwipe, true);
            rv.DispatchTouch(MotionEventActions.Move);
            rv.DispatchTouch(MotionEventActions.Up);
            if (((_Callback.GetAbsoluteMovementFlags(rv, holder) >> 8) & dir) != 0) _Callback.OnSwiped(holder, dir);
            else _Callback.OnChildDraw(canvas, rv, holder, 0, 0, ActionStateSwipe, false);
        }

        public abstract class Callback : Java.Lang.Object
        {
            public abstract int GetMovementFlags(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder);
            public abstract bool OnMove(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, RecyclerView.ViewHolder target);
            public abstract void OnSwiped(RecyclerView.ViewHolder viewHolder, int direction);
            /// <summary>
            /// Flags pass through unchanged. AndroidX resolves the relative start and end flags (16
            /// and 32) to left or right by layout direction.
            /// </summary>
            public virtual int ConvertToAbsoluteDirection(int flags, int layoutDirection) => flags;
            public virtual void OnChildDraw(Canvas c, RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, float dX, float dY, int actionState, bool isCurrentlyActive) { }
            public static int MakeMovementFlags(int dragFlags, int swipeFlags) =>
                (swipeFlags | dragFlags) | (swipeFlags << (ActionStateSwipe * 8)) | (dragFlags << (ActionStateDrag * 8));
            internal int GetAbsoluteMovementFlags(RecyclerView rv, RecyclerView.ViewHolder vh) => ConvertToAbsoluteDirection(GetMovementFlags(rv, vh), 0);
        }
    }
}

namespace AndroidX.SwipeRefreshLayout.Widget
{
    public class SwipeRefreshLayout : ViewGroup
    {
        public SwipeRefreshLayout(Context context) : base(context) { }
        public bool Refreshing { get; set; }
        public event EventHandler Refresh;
        /// <summary>The pull gesture: the spinner shows and the listener runs.</summary>
        public void PullToRefresh() { if (!Enabled) return; Refreshing = true; Refresh?.Invoke(this, EventArgs.Empty); }
    }
}

namespace AndroidX.CardView.Widget
{
    public class CardView : FrameLayout { public CardView(Context context) : base(context) { } }
}

namespace AndroidX.AppCompat.Widget
{
    public class AppCompatTextView : TextView { public AppCompatTextView(Context context) : base(context) { } }
}

namespace AndroidX.Core.Widget { internal static class NamespaceOnly { } }
namespace AndroidX.CoordinatorLayout.Widget { internal static class NamespaceOnly { } }
namespace Android.Views.Animations { internal static class NamespaceOnly { } }
namespace Google.Android.Material.FloatingActionButton { internal static class NamespaceOnly { } }
