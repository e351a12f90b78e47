// Stands in for AndroidX.ViewPager.Widget (ViewPager, PagerAdapter) and Google.Android.Material
// (BottomNavigationView with its menu resource, BottomSheetDialogFragment, TabLayout).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Host;
using Android.Views;
using Android.Widget;
using AndroidX.ViewPager.Widget;

namespace AndroidX.ViewPager.Widget
{
    public abstract class PagerAdapter : Java.Lang.Object
    {
        internal ViewPager Pager;
        public abstract int Count { get; }
        public virtual Java.Lang.ICharSequence GetPageTitleFormatted(int position) => null;
        public void NotifyDataSetChanged() => Pager?.Populate();
        internal abstract View Instantiate(ViewPager pager, int position);
        internal abstract void Destroy(int position);
    }

    // Pages are made for the current item and its neighbours; only the current one is shown.
    public class ViewPager : ViewGroup
    {
        public ViewPager(Context context) : base(context) { }
        PagerAdapter _Adapter;
        int _Current;
        readonly Dictionary<int, View> _Pages = new Dictionary<int, View>();

        public PagerAdapter Adapter
        {
            get => _Adapter;
            set
            {
                if (_Adapter != null) { foreach (var p in _Pages.Keys.ToList()) Drop(p); _Adapter.Pager = null; }
                _Adapter = value;
                _Current = 0;
                if (_Adapter != null) _Adapter.Pager = this;
                Populate();
            }
        }

        public int CurrentItem
        {
            get => _Current;
            set { _Current = Math.Max(0, Math.Min(value, (_Adapter?.Count ?? 1) - 1)); Populate(); }
        }

        internal void Populate()
        {
            var count = _Adapter?.Count ?? 0;
            if (_Current >= count) _Current = Math.Max(0, count - 1);
            foreach (var p in _Pages.Keys.Where(p => p >= count || Math.Abs(p - _Current) > 1).ToList()) Drop(p);
            for (int p = Math.Max(0, _Current - 1); p <= Math.Min(count - 1, _Current + 1); p++)
                if (!_Pages.ContainsKey(p)) _Pages[p] = _Adapter.Instantiate(this, p);
            // Every page but the current one is hidden with Gone. AndroidX's ViewPager keeps them
            // visible and lays them out side by side off screen.
            foreach (var kv in _Pages) if (kv.Value != null) kv.Value.Visibility = kv.Key == _Current ? ViewStates.Visible : ViewStates.Gone;
        }

        void Drop(int position)
        {
            _Pages.Remove(position);
            _Adapter.Destroy(position);
        }
    }
}

namespace Google.Android.Material.BottomNavigation
{
    public class BottomNavigationItemView : FrameLayout
    {
        public BottomNavigationItemView(Context context) : base(context) { }
        public MenuItem Item { get; internal set; }
    }

    public class BottomNavigationView : FrameLayout
    {
        public BottomNavigationView(Context context) : base(context) { }
        readonly Menu _Menu = new Menu();
        IOnNavigationItemSelectedListener _Listener;
        int _Selected;
        public IMenu Menu => _Menu;
        public IReadOnlyList<MenuItem> Items => _Menu.Items;

        /// <summary>The inflater gives the items of the menu resource; each gets its item view.</summary>
        public void InflateMenu(IEnumerable<MenuItem> items)
        {
            _Menu.Owner = this;
            foreach (var item in items)
            {
                _Menu.Items.Add(item);
                AddView(new BottomNavigationItemView(Context) { Id = item.ItemId, Item = item, Clickable = true });
                if (_Menu.Items.Count == 1) _Selected = item.ItemId;
            }
        }

        public int SelectedItemId
        {
            get => _Selected;
            set { var item = _Menu.FindItem(value); if (item != null) Select(item); }
        }

        internal void Select(IMenuItem item)
        {
            if (_Listener == null || _Listener.OnNavigationItemSelected(item)) _Selected = item.ItemId;
        }

        public override bool PerformClick() => false;

        public void SetOnNavigationItemSelectedListener(IOnNavigationItemSelectedListener listener) => _Listener = listener;

        public interface IOnNavigationItemSelectedListener { bool OnNavigationItemSelected(IMenuItem item); }
    }
}

namespace Google.Android.Material.BottomSheet
{
    public class BottomSheetDialogFragment : AndroidX.Fragment.App.DialogFragment { }
}

namespace Google.Android.Material.Tabs
{
    public class TabLayout : FrameLayout
    {
        public TabLayout(Context context) : base(context) { }
        ViewPager _Pager;
        public int IndicatorColor { get; private set; }
        /// <summary>The tabs' titles and the selected one, for the device.</summary>
        public List<string> Tabs => Enumerable.Range(0, _Pager?.Adapter?.Count ?? 0).Select(i => _Pager.Adapter.GetPageTitleFormatted(i)?.ToString()).ToList();
        public int SelectedTabPosition => _Pager?.CurrentItem ?? -1;

        public void SetSelectedTabIndicatorColor(int color) => IndicatorColor = color;
        /// <summary>
        /// Only the pager is stored, and Tabs and SelectedTabPosition read from it on each call.
        /// Material's TabLayout builds its tabs from the adapter and listens for page changes.
        /// </summary>
        public void SetupWithViewPager(ViewPager viewPager) => _Pager = viewPager;
        public void SelectTab(int position) { if (_Pager != null) _Pager.CurrentItem = position; }
    }
}

namespace Android.Host
{
    // The items of a menu resource (the bottom navigation's), for the stand-in's views.
    public class MenuItem : Java.Lang.Object, IMenuItem
    {
        public int ItemId { get; set; }
        public string TitleFormatted { get; set; }
        public string Icon { get; set; }
        public IMenuItem SetIcon(Drawable icon) { Icon = icon?.Source; return this; }
        public IMenuItem SetIcon(int iconRes) { Icon = ResTable.Name(iconRes); return this; }
    }

    public class Menu : Java.Lang.Object, IMenu
    {
        internal readonly List<MenuItem> Items = new List<MenuItem>();
        internal Google.Android.Material.BottomNavigation.BottomNavigationView Owner;
        public int Size() => Items.Count;
        public IMenuItem GetItem(int index) => Items[index];
        public IMenuItem FindItem(int id) => Items.FirstOrDefault(i => i.ItemId == id);
        public void RemoveItem(int id)
        {
            Items.RemoveAll(i => i.ItemId == id);
            var view = Owner?.Children.FirstOrDefault(v => v.Id == id);
            if (view != null) Owner.RemoveView(view);
        }
    }
}
