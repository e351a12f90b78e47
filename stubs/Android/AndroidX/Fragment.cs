// Stands in for AndroidX.Fragment.App (Fragment, FragmentActivity, FragmentManager, FragmentTransaction,
// DialogFragment, FragmentStatePagerAdapter) and AndroidX.AppCompat.App.AppCompatActivity. Transactions run on the
// UI thread after Commit, attach fragments into their container view and run the lifecycle the app overrides.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Host;
using Android.OS;
using Android.Views;

namespace AndroidX.Fragment.App
{
    public class Fragment : Java.Lang.Object
    {
        public FragmentActivity Activity => Manager?.Activity;
        public Context Context => Activity;
        /// <summary>
        /// Outside an activity this falls back to the application's resources. AndroidX's
        /// Fragment.Resources instead throws IllegalStateException for a fragment not attached to a
        /// host.
        /// </summary>
        public Resources Resources => Activity?.Resources ?? Android.App.Application.Context.Resources;
        public Bundle Arguments { get; set; }
        public string Tag { get; internal set; }
        public View View { get; internal set; }
        public bool IsAdded { get; internal set; }
        public bool IsHidden { get; internal set; }
        public bool IsVisible => IsAdded && !IsHidden && View != null && View.IsShown;
        public int ContainerId { get; internal set; }
        internal FragmentManager Manager;
        internal bool Started, Resumed;
        FragmentManager _Children;
        public FragmentManager ChildFragmentManager => _Children ??= new FragmentManager(Manager.Activity, this);
        internal FragmentManager ChildrenOrNull => _Children;

        public virtual void OnAttach(Context context) { }
        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }
        public virtual void OnActivityCreated(Bundle savedInstanceState) { }
        public virtual void OnStart() { }
        public virtual void OnResume() { }
        public virtual void OnPause() { }
        public virtual void OnStop() { }
        public virtual void OnDestroyView() { }
        public virtual void OnDestroy() { }
        public virtual void OnDetach() { }
        public virtual void OnHiddenChanged(bool hidden) { }

        public void StartActivity(Intent intent) => Activity.StartActivity(intent);
        public void RequestPermissions(string[] permissions, int requestCode) => Activity.RequestPermissions(permissions, requestCode);
    }

    public class DialogFragment : Fragment
    {
        public void Show(FragmentManager manager, string tag) => manager.BeginTransaction().Add(0, this, tag).Commit();
        public void Dismiss() => Manager?.BeginTransaction().Remove(this).Commit();
    }

    public class FragmentActivity : Activity
    {
        FragmentManager _Fragments;
        public FragmentManager SupportFragmentManager => _Fragments ??= new FragmentManager(this, null);
        internal FragmentManager FragmentsOrNull => _Fragments;
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        internal enum Cmd { Add, Remove, Hide, Show }
        internal readonly List<(Cmd Cmd, Fragment Fragment, int Container, string Tag)> Ops = new List<(Cmd, Fragment, int, string)>();
        internal string BackStackName;
        internal bool AddedToBackStack;
        readonly FragmentManager _Manager;
        internal FragmentTransaction(FragmentManager manager) { _Manager = manager; }

        public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag) { Ops.Add((Cmd.Add, fragment, containerViewId, tag)); return this; }
        public FragmentTransaction Add(int containerViewId, Fragment fragment) => Add(containerViewId, fragment, null);
        public FragmentTransaction Remove(Fragment fragment) { Ops.Add((Cmd.Remove, fragment, 0, null)); return this; }
        public FragmentTransaction Hide(Fragment fragment) { Ops.Add((Cmd.Hide, fragment, 0, null)); return this; }
        public FragmentTransaction Show(Fragment fragment) { Ops.Add((Cmd.Show, fragment, 0, null)); return this; }
        public FragmentTransaction AddToBackStack(string name) { AddedToBackStack = true; BackStackName = name; return this; }
        /// <summary>
        /// Always returns 0. AndroidX returns the back stack entry's identifier after
        /// AddToBackStack and a negative number otherwise.
        /// </summary>
        public int Commit() { _Manager.Enqueue(this); return 0; }
    }

    public class FragmentManager : Java.Lang.Object
    {
        internal readonly FragmentActivity Activity;
        internal readonly Fragment Parent;
        readonly List<Fragment> _Added = new List<Fragment>();
        readonly List<FragmentTransaction> _BackStack = new List<FragmentTransaction>();
        readonly List<FragmentTransaction> _Pending = new List<FragmentTransaction>();

        internal FragmentManager(FragmentActivity activity, Fragment parent) { Activity = activity; Parent = parent; }

        public IList<Fragment> Fragments => _Added.ToList();
        public int BackStackEntryCount => _BackStack.Count;
        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);

        internal void Enqueue(FragmentTransaction t)
        {
            _Pending.Add(t);
            if (UiThread.Thread != null) UiThread.Post(() => ExecutePendingTransactions()); else ExecutePendingTransactions();
        }

        public bool ExecutePendingTransactions()
        {
            var any = _Pending.Count > 0;
            while (_Pending.Count > 0)
            {
                var t = _Pending[0];
                _Pending.RemoveAt(0);
                Execute(t);
            }
            return any;
        }

        internal void Execute(FragmentTransaction t)
        {
            // A transaction that reaches a destroyed activity is dropped silently when it runs.
            // AndroidX instead throws IllegalStateException when a transaction is committed to a
            // destroyed FragmentManager.
            if (Activity.IsDestroyed) return;
            var done = new FragmentTransaction(this) { AddedToBackStack = t.AddedToBackStack, BackStackName = t.BackStackName };
            foreach (var op in t.Ops)
            {
                if (op.Cmd == FragmentTransaction.Cmd.Add) AddNow(op.Fragment, op.Container, op.Tag);
                else if (op.Cmd == FragmentTransaction.Cmd.Remove) RemoveNow(op.Fragment);
                else SetHidden(op.Fragment, op.Cmd == FragmentTransaction.Cmd.Hide);
                done.Ops.Add((op.Cmd, op.Fragment, op.Fragment.ContainerId, op.Fragment.Tag));
            }
            if (t.AddedToBackStack) _BackStack.Add(done);
        }

        public void PopBackStack()
        {
            if (UiThread.Thread != null) UiThread.Post(() => PopBackStackImmediate()); else PopBackStackImmediate();
        }

        public bool PopBackStackImmediate()
        {
            ExecutePendingTransactions();
            if (_BackStack.Count == 0) return false;
            var t = _BackStack[_BackStack.Count - 1];
            _BackStack.RemoveAt(_BackStack.Count - 1);
            foreach (var op in Enumerable.Reverse(t.Ops))
            {
                if (op.Cmd == FragmentTransaction.Cmd.Add) RemoveNow(op.Fragment);
                else if (op.Cmd == FragmentTransaction.Cmd.Remove) AddNow(op.Fragment, op.Container, op.Tag);
                else SetHidden(op.Fragment, op.Cmd == FragmentTransaction.Cmd.Show);
            }
            return true;
        }

        View ContainerView(int id) => id == 0 ? null : Parent != null ? Parent.View?.FindViewById(id) : Activity.FindViewById(id);

        internal void AddNow(Fragment f, int containerId, string tag) => AddNow(f, containerId, tag, ContainerView(containerId) as ViewGroup);

        internal void AddNow(Fragment f, int containerId, string tag, ViewGroup container)
        {
            f.Manager = this;
            f.ContainerId = containerId;
            f.Tag = tag;
            f.IsAdded = true;
            f.IsHidden = false;
            _Added.Add(f);
            f.OnAttach(Activity);
            f.OnCreate(null);
            f.View = f.OnCreateView(LayoutInflater.From(Activity), container, null);
            if (f.View != null)
            {
                if (f is DialogFragment) ActivityHost.OpenDialog(f);
                else container?.AddView(f.View);
                f.OnViewCreated(f.View, null);
            }
            f.OnActivityCreated(null);
            if (Activity.Started) { f.Started = true; f.OnStart(); }
            if (Activity.Resumed) { f.Resumed = true; f.OnResume(); }
        }

        internal void RemoveNow(Fragment f)
        {
            if (!_Added.Remove(f)) return;
            f.ChildrenOrNull?.DestroyAll();
            if (f.Resumed) { f.Resumed = false; f.OnPause(); }
            if (f.Started) { f.Started = false; f.OnStop(); }
            if (f.View != null)
            {
                if (f is DialogFragment) ActivityHost.CloseDialog(f);
                (f.View.Parent as ViewGroup)?.RemoveView(f.View);
                f.OnDestroyView();
            }
            f.View = null;
            f.OnDestroy();
            f.IsAdded = false;
            f.OnDetach();
        }

        void SetHidden(Fragment f, bool hidden)
        {
            if (f.IsHidden == hidden) return;
            f.IsHidden = hidden;
            if (f.View != null) f.View.Visibility = hidden ? ViewStates.Gone : ViewStates.Visible;
            f.OnHiddenChanged(hidden);
        }

        // The activity's lifecycle reaches its fragments (and theirs).
        internal void Dispatch(string step)
        {
            foreach (var f in _Added.ToList())
            {
                if (step == "start" && !f.Started) { f.Started = true; f.OnStart(); }
                else if (step == "resume" && !f.Resumed) { f.Resumed = true; f.OnResume(); }
                else if (step == "pause" && f.Resumed) { f.Resumed = false; f.OnPause(); }
                else if (step == "stop" && f.Started) { f.Started = false; f.OnStop(); }
                f.ChildrenOrNull?.Dispatch(step);
            }
        }

        internal void DestroyAll()
        {
            foreach (var f in Enumerable.Reverse(_Added).ToList()) RemoveNow(f);
            _BackStack.Clear();
            _Pending.Clear();
        }
    }

    public abstract class FragmentStatePagerAdapter : AndroidX.ViewPager.Widget.PagerAdapter
    {
        readonly FragmentManager _Manager;
        readonly Dictionary<int, Fragment> _Pages = new Dictionary<int, Fragment>();
        protected FragmentStatePagerAdapter(FragmentManager fm) { _Manager = fm; }

        public abstract Fragment GetItem(int position);

        internal override View Instantiate(AndroidX.ViewPager.Widget.ViewPager pager, int position)
        {
            if (!_Pages.TryGetValue(position, out var f))
            {
                f = _Pages[position] = GetItem(position);
                // The page is added at once. AndroidX's adapter batches its adds into one
                // transaction and commits it in FinishUpdate.
                _Manager.AddNow(f, pager.Id, null, pager);
            }
            return f.View;
        }

        internal override void Destroy(int position)
        {
            // The page's state is thrown away, so a page made again by Instantiate starts from
            // GetItem with null saved state. AndroidX's FragmentStatePagerAdapter saves each
            // destroyed page's state and restores it when the page is made again.
            if (_Pages.Remove(position, out var f)) _Manager.RemoveNow(f);
        }
    }
}

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : AndroidX.Fragment.App.FragmentActivity
    {
        public override void OnBackPressed()
        {
            if (!SupportFragmentManager.PopBackStackImmediate()) base.OnBackPressed();
        }
    }
}
