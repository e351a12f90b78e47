// Stands in for Android.App: Activity (lifecycle driven by Android.Host.ActivityHost), Application, Service,
// Dialog and AlertDialog (shown to the device as the open dialog), Result, and the manifest attributes.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.Host;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
    public enum Result { Canceled = 0, FirstUser = 1, Ok = -1 }

    public class Application : ContextWrapper
    {
        public static Context Context { get; } = new Application();
        public override Context ApplicationContext => this;
    }

    public class Service : ContextWrapper { }

    public class Activity : ContextWrapper
    {
        public Intent Intent { get; set; }
        public Window Window { get; } = new Window();
        public bool IsFinishing { get; internal set; }
        public bool IsDestroyed { get; internal set; }
        public View ContentView { get; private set; }
        public View CurrentFocus => ViewTree.Focused(ContentView);
        public override Context ApplicationContext => Application.Context;
        internal bool Started, Resumed;

        protected internal virtual void OnCreate(Bundle savedInstanceState) { }
        protected internal virtual void OnStart() { }
        protected internal virtual void OnResume() { }
        protected internal virtual void OnPause() { }
        protected internal virtual void OnStop() { }
        protected internal virtual void OnDestroy() { }
        protected internal virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults) { }
        public virtual void OnBackPressed() => Finish();
        /// <summary>
        /// Goes straight to OnTouchEvent, unlike Android, which first offers the event to the
        /// window's views and calls OnTouchEvent only when none of them consumed it.
        /// </summary>
        public virtual bool DispatchTouchEvent(MotionEvent ev) => OnTouchEvent(ev);
        public virtual bool OnTouchEvent(MotionEvent e) => false;

        public void SetContentView(int layoutResID) => ContentView = LayoutInflater.From(this).Inflate(layoutResID, null, false);
        public void SetContentView(View view) => ContentView = view;
        public T FindViewById<T>(int id) where T : View => ContentView?.FindViewById<T>(id);
        public View FindViewById(int id) => ContentView?.FindViewById(id);

        public void Finish() => ActivityHost.Finish(this);
        public void FinishAffinity() => ActivityHost.FinishAffinity(this);
        public void RunOnUiThread(Action action) { if (UiThread.IsCurrent) action(); else UiThread.Post(action); }
        public void StartActivityForResult(Intent intent, int requestCode) => ActivityHost.StartFrom(this, intent, requestCode);
        public void RequestPermissions(string[] permissions, int requestCode) => ActivityHost.RequestPermissions(this, permissions, requestCode);
    }

    public class Dialog : Java.Lang.Object
    {
        public Context Context { get; }
        public string Title { get; internal set; }
        public string Message { get; internal set; }
        public View View { get; internal set; }
        public View CustomTitle { get; internal set; }
        public bool Cancelable { get; set; } = true;
        public bool IsShowing { get; private set; }
        public Dialog(Context context) { Context = context; }

        public void Show() { IsShowing = true; ActivityHost.OpenDialog(this); }
        public void Dismiss() { IsShowing = false; ActivityHost.CloseDialog(this); }
        /// <summary>
        /// Only dismisses the dialog; there is no cancel listener to notify as Android does before
        /// dismissing.
        /// </summary>
        public void Cancel() => Dismiss();
        public void SetCancelable(bool flag) => Cancelable = flag;
    }

    public class DialogClickEventArgs : EventArgs
    {
        public int Which { get; }
        public DialogClickEventArgs(int which) { Which = which; }
    }

    public class AlertDialog : Dialog
    {
        // Buttons in the order a phone shows them (negative, neutral, positive), then list items (Which = index).
        public List<(string Text, int Which, EventHandler<DialogClickEventArgs> Handler)> Buttons { get; } = new List<(string, int, EventHandler<DialogClickEventArgs>)>();
        public string[] Items { get; internal set; }
        public AlertDialog(Context context) : base(context) { }

        /// <summary>Taps a button or list item by its text; false when the dialog has none.</summary>
        public bool Tap(string text)
        {
            var i = Buttons.FindIndex(b => b.Text == text);
            var j = Items == null ? -1 : Array.IndexOf(Items, text);
            if (i < 0 && j < 0) return false;
            Dismiss();
            if (i >= 0) Buttons[i].Handler?.Invoke(this, new DialogClickEventArgs(Buttons[i].Which));
            else _ItemsHandler?.Invoke(this, new DialogClickEventArgs(j));
            return true;
        }
        internal EventHandler<DialogClickEventArgs> _ItemsHandler;

        public class Builder : Java.Lang.Object
        {
            readonly AlertDialog _Dialog;
            (string, int, EventHandler<DialogClickEventArgs>)? _Positive, _Negative, _Neutral;
            public Builder(Context context) { _Dialog = new AlertDialog(context); }

            public Builder SetTitle(string title) { _Dialog.Title = title; return this; }
            public Builder SetMessage(string message) { _Dialog.Message = message; return this; }
            public Builder SetView(View view) { _Dialog.View = view; return this; }
            public Builder SetCustomTitle(View customTitleView) { _Dialog.CustomTitle = customTitleView; return this; }
            public Builder SetCancelable(bool cancelable) { _Dialog.Cancelable = cancelable; return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { _Positive = (text, -1, handler); return this; }
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { _Negative = (text, -2, handler); return this; }
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) { _Neutral = (text, -3, handler); return this; }
            public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler) { _Dialog.Items = items; _Dialog._ItemsHandler = handler; return this; }

            /// <summary>
            /// Every call returns the same dialog and appends the set buttons to its list again,
            /// unlike Android, where each Create builds a new dialog.
            /// </summary>
            public AlertDialog Create()
            {
                foreach (var b in new[] { _Negative, _Neutral, _Positive })
                    if (b.HasValue) _Dialog.Buttons.Add(b.Value);
                return _Dialog;
            }

            public AlertDialog Show()
            {
                var dialog = Create();
                dialog.Show();
                return dialog;
            }
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public string Theme { get; set; }
        public SoftInput WindowSoftInputMode { get; set; }
        public bool Exported { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public string[] Actions { get; }
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
        public string[] Categories { get; set; }
        public string[] DataSchemes { get; set; }
        public string[] DataHosts { get; set; }
        public string[] DataPathPrefixes { get; set; }
        public string[] DataMimeTypes { get; set; }
        public bool AutoVerify { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class MetaDataAttribute : Attribute
    {
        public string Name { get; }
        public MetaDataAttribute(string name) { Name = name; }
        public string Resource { get; set; }
        public string Value { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public string Permission { get; set; }
        public bool Exported { get; set; }
    }
}

namespace Android.Content
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public string Label { get; set; }
        public bool Exported { get; set; }
    }
}
