// Stands in for the system's activity manager, as the device runner sees it: the task's activity stack and
// their lifecycle, the open dialog, other apps' answers (browser, share sheet, pickers). Not an Android API.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Views;
using AndroidX.Fragment.App;

namespace Android.Host
{
    /// <summary>An activity waiting for another app's answer (camera, gallery, documents).</summary>
    public class PickRequest
    {
        public Activity Activity { get; internal set; }
        public int RequestCode { get; internal set; }
        public Intent Intent { get; internal set; }
        public override string ToString() => (Intent.GetParcelableExtra(Intent.ExtraIntent) as Intent ?? Intent).Action;
    }

    public static class ActivityHost
    {
        static readonly List<Activity> _Stack = new List<Activity>();
        static readonly List<object> _Dialogs = new List<object>();

        public static Activity Current => _Stack.LastOrDefault();
        /// <summary>The open dialog on top: an AlertDialog/Dialog or a DialogFragment (its View).</summary>
        public static object CurrentDialog => _Dialogs.LastOrDefault();
        public static PickRequest PendingPick { get; private set; }

        /// <summary>Starts an activity as the launcher or another app does (a new task when none is running).</summary>
        public static void Start(Intent intent) => UiThread.Post(() => Launch(intent, null));

        /// <summary>The activity class an intent opens: its component, or the app's activity whose filter matches.</summary>
        public static Type Resolve(Intent intent)
        {
            if (intent.Component != null) return intent.Component;
            foreach (var type in HostState.AppAssembly?.GetTypes().Where(t => typeof(Activity).IsAssignableFrom(t)) ?? new Type[0])
                foreach (var f in type.GetCustomAttributes<IntentFilterAttribute>())
                    if (Matches(f, intent)) return type;
            return null;
        }

        static bool Matches(IntentFilterAttribute f, Intent intent)
        {
            // Intent categories are never compared, while Android also requires a filter to list
            // each category of the intent, including DEFAULT for an implicit startActivity.
            if (!f.Actions.Contains(intent.Action)) return false;
            var data = intent.Data;
            if (f.DataSchemes != null && (data == null || !f.DataSchemes.Contains(data.Scheme))) return false;
            if (f.DataHosts != null && !f.DataHosts.Any(h => h.StartsWith("*.") ? data.Host.EndsWith(h.Substring(1)) : data.Host == h)) return false;
            if (f.DataPathPrefixes != null && !f.DataPathPrefixes.Any(p => data.Path.StartsWith(p))) return false;
            if (f.DataMimeTypes != null && (intent.Type == null || !f.DataMimeTypes.Any(m => m == intent.Type || intent.Type == "*/*" || m.EndsWith("/*") && intent.Type.StartsWith(m.TrimEnd('*'))))) return false;
            return true;
        }

        internal static void StartFrom(Context from, Intent intent, int? requestCode)
        {
            var type = Resolve(intent);
            if (type == null)
            {
                if (requestCode.HasValue && from is Activity a) { PendingPick = new PickRequest { Activity = a, RequestCode = requestCode.Value, Intent = intent }; return; }
                var target = intent.Action == Intent.ActionChooser ? (Intent)intent.GetParcelableExtra(Intent.ExtraIntent) : intent;
                if (target.Action == Intent.ActionView && target.Data?.Scheme is string s && s.StartsWith("http")) HostState.Show("browser", target.Data.ToString());
                else if (target.Action == Intent.ActionSend) HostState.Show("share", target.GetStringExtra(Intent.ExtraText));
                else if (target.Action == Intent.ActionView) HostState.Show("open", target.Data + (target.Type != null ? " (" + target.Type + ")" : ""));
                else throw new ActivityNotFoundException("No Activity found to handle " + intent);
                return;
            }
            UiThread.Post(() => Launch(intent, type));
        }

        static void Launch(Intent intent, Type type)
        {
            type ??= Resolve(intent) ?? throw new ActivityNotFoundException("No Activity found to handle " + intent);
            var attr = type.GetCustomAttribute<ActivityAttribute>();
            var top = Current;
            if ((intent.Flags & ActivityFlags.ClearTask) != 0 && (intent.Flags & ActivityFlags.NewTask) != 0)
                foreach (var a in _Stack.ToList()) Destroy(a);
            else if ((intent.Flags & ActivityFlags.ClearTop) != 0 && _Stack.FindLastIndex(a => a.GetType() == type) is int i && i >= 0)
                foreach (var a in _Stack.Skip(i).ToList()) Destroy(a);
            else if (top != null && top.GetType() == type && attr?.LaunchMode is LaunchMode.SingleTop or LaunchMode.SingleInstance)
            {
                // Android would call OnNewIntent and keep the old Intent until the activity sets
                // it; here no callback runs and Intent is replaced at once, with no pause or
                // resume.
                top.Intent = intent;
                return;
            }
            top = Current;
            if (top != null && top.Resumed) Pause(top);
            var activity = (Activity)Activator.CreateInstance(type);
            activity.Intent = intent;
            _Stack.Add(activity);
            activity.OnCreate(null);
            if (!activity.IsFinishing) Resume(activity);
            if (top != null && !top.IsFinishing)
            {
                Stop(top);
                if (top.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true) Destroy(top);
            }
        }

        static void Resume(Activity a)
        {
            (a as FragmentActivity)?.SupportFragmentManager.ExecutePendingTransactions();
            if (!a.Started) { a.Started = true; a.OnStart(); (a as FragmentActivity)?.FragmentsOrNull?.Dispatch("start"); }
            a.Resumed = true;
            a.OnResume();
            (a as FragmentActivity)?.FragmentsOrNull?.Dispatch("resume");
        }

        static void Pause(Activity a)
        {
            a.Resumed = false;
            (a as FragmentActivity)?.FragmentsOrNull?.Dispatch("pause");
            a.OnPause();
        }

        static void Stop(Activity a)
        {
            if (!a.Started) return;
            a.Started = false;
            (a as FragmentActivity)?.FragmentsOrNull?.Dispatch("stop");
            a.OnStop();
        }

        static void Destroy(Activity a)
        {
            if (a.IsDestroyed) return;
            if (a.Resumed) Pause(a);
            Stop(a);
            a.IsFinishing = true;
            _Stack.Remove(a);
            _Dialogs.RemoveAll(d => (d as Dialog)?.Context == a || (d as Fragment)?.Activity == a);
            (a as FragmentActivity)?.FragmentsOrNull?.DestroyAll();
            a.OnDestroy();
            a.IsDestroyed = true;
            if (PendingPick?.Activity == a) PendingPick = null;
        }

        internal static void Finish(Activity a)
        {
            if (a.IsFinishing) return;
            a.IsFinishing = true;
            UiThread.Post(() =>
            {
                var wasTop = a == Current;
                if (a.Resumed) Pause(a);
                _Stack.Remove(a);
                if (wasTop && Current is Activity next && !next.Resumed) Resume(next);
                Destroy(a);
            });
        }

        internal static void FinishAffinity(Activity a)
        {
            foreach (var other in _Stack.Where(x => x != a).ToList()) other.IsFinishing = true;
            UiThread.Post(() => { foreach (var other in _Stack.ToList()) if (other != a) Destroy(other); });
            Finish(a);
        }

        internal static void RequestPermissions(Activity a, string[] permissions, int requestCode)
        {
            // No permission dialog appears: each result is the permission's current
            // CheckSelfPermission state, delivered on the UI thread after this returns.
            var results = permissions.Select(p => a.CheckSelfPermission(p)).ToArray();
            UiThread.Post(() => a.OnRequestPermissionsResult(requestCode, permissions, results));
        }

        internal static void OpenDialog(object dialog) { if (!_Dialogs.Contains(dialog)) _Dialogs.Add(dialog); }
        internal static void CloseDialog(object dialog) => _Dialogs.Remove(dialog);

        /// <summary>The back key: the open dialog first, then the activity's own back handling.</summary>
        public static void Back()
        {
            if (CurrentDialog is Dialog d) { if (d.Cancelable) d.Cancel(); }
            else if (CurrentDialog is DialogFragment f) f.Dismiss();
            else Current?.OnBackPressed();
        }

        /// <summary>Taps a button (or list item) of the open dialog by its text; false when it has none.</summary>
        public static bool TapDialogButton(string text) => CurrentDialog is AlertDialog d && d.Tap(text);

        /// <summary>The picker returns files (camera: the file is written where the app asked).</summary>
        public static void AnswerPick(params string[] paths)
        {
            var pick = PendingPick ?? throw new InvalidOperationException("No pick is open");
            PendingPick = null;
            Intent data = null;
            if (pick.Intent.GetParcelableExtra(Android.Provider.MediaStore.ExtraOutput) is Android.Net.Uri output)
                System.IO.File.Copy(paths[0], output.LocalPath, true);
            else
            {
                var uris = paths.Select(p => Android.Net.Uri.Parse("file://" + System.IO.Path.GetFullPath(p))).ToList();
                data = uris.Count == 1 ? new Intent { Data = uris[0] } : new Intent { ClipData = new ClipData(uris) };
            }
            UiThread.Post(() => pick.Activity.OnActivityResult(pick.RequestCode, Result.Ok, data));
        }

        public static void CancelPick()
        {
            var pick = PendingPick;
            PendingPick = null;
            if (pick != null) UiThread.Post(() => pick.Activity.OnActivityResult(pick.RequestCode, Result.Canceled, null));
        }

        /// <summary>The app's process dies: every activity is gone without callbacks; static state stays.</summary>
        public static void KillProcess()
        {
            foreach (var a in _Stack) a.IsFinishing = a.IsDestroyed = true;
            _Stack.Clear();
            _Dialogs.Clear();
            PendingPick = null;
        }
    }
}

namespace Android.Content
{
    public class ActivityNotFoundException : Exception
    {
        /// <summary>
        /// This derives straight from System.Exception; in Xamarin.Android it derives from
        /// Java.Lang.RuntimeException, so code catching Java.Lang.Exception catches it on a device
        /// but not here.
        /// </summary>
        public ActivityNotFoundException(string message) : base(message) { }
    }
}
