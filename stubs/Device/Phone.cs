// The phone: loads DrateTix.Droid2 as its app process, reads its manifest attributes, starts the launcher activity
// as a tap on the icon does, and offers a user's actions (the same as the stdin commands); each one returns when
// the app is idle (UiThread.WaitIdle).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using Android.App;
using Android.Appwidget;
using Android.Content;
using Android.Host;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using Google.Android.Material.Tabs;
using Uri = Android.Net.Uri;

namespace Device
{
    public partial class Phone
    {
        const int WidgetId = 1;
        Type _Launcher, _WidgetProvider;
        RemoteViews _WidgetViews;
        readonly List<RemoteViews> _WidgetRows = new List<RemoteViews>();

        public string DataDir { get; }
        public bool Ended { get; private set; }

        Phone(string dataDir) { DataDir = dataDir; }

        /// <summary>Starts the phone with the app's data in dataDir, and the app as a tap on its icon does.</summary>
        public static Phone Start(string dataDir)
        {
            dataDir = Path.GetFullPath(dataDir);
            Directory.CreateDirectory(Path.Combine(dataDir, "Documents"));
            // The app's home folder: Environment.SpecialFolder.Personal and MyDocuments resolve inside it.
            Environment.SetEnvironmentVariable("HOME", dataDir);
            HostState.DataDir = dataDir;
            HostState.ResourceDir = AppContext.BaseDirectory;
            HostState.Online = true;
            HostState.NotificationsAllowed = true;
            HostState.TakeShown();
            UiThread.Start();
            UiThread.Invoke(ActivityHost.KillProcess);
            var phone = new Phone(dataDir);
            phone.Launch();
            return phone;
        }

        void Launch()
        {
            var app = new AppProcess().LoadFromAssemblyName(new AssemblyName("DrateTix.Droid2"));
            HostState.AppAssembly = app;
            ResTable.Reset();
            var types = app.GetTypes();
            _Launcher = types.Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            _WidgetProvider = types.FirstOrDefault(t => t.GetCustomAttribute<BroadcastReceiverAttribute>() != null && typeof(AppWidgetProvider).IsAssignableFrom(t));
            Do(() => ActivityHost.Start(LauncherIntent()));
        }

        Intent LauncherIntent()
        {
            var intent = new Intent(Intent.ActionMain) { Component = _Launcher };
            intent.AddCategory(Intent.CategoryLauncher);
            return intent.SetFlags(ActivityFlags.NewTask);
        }

        // The app's process: its own copies of the app's assemblies and packages (all but the host), so that a
        // restart begins with fresh static state.
        class AppProcess : AssemblyLoadContext
        {
            protected override Assembly Load(AssemblyName name)
            {
                var path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
                var shared = name.Name == typeof(HostState).Assembly.GetName().Name || name.Name.StartsWith("System.") || name.Name.StartsWith("Microsoft.");
                return !shared && File.Exists(path) ? LoadFromAssemblyPath(path) : null;
            }
        }

        // Runs a user's action on the UI thread, then waits until the app is idle.
        void Do(Action action)
        {
            UiThread.Invoke(action);
            if (!UiThread.WaitIdle()) throw new TimeoutException("the app is still busy");
        }

        public void Tap(string target) => Do(() =>
        {
            // A tab of a tab bar is no view of its own: text:<title> selects it.
            var label = target.StartsWith("text:") ? target.Substring(5) : null;
            var tabs = Roots().SelectMany(Shown).OfType<TabLayout>().FirstOrDefault(t => label != null && t.Tabs.Contains(label));
            if (tabs != null) tabs.SelectTab(tabs.Tabs.IndexOf(label));
            else UserInput.Tap(Find(target));
        });
        public void Type(string target, string text) => Do(() => UserInput.Type(Find(target), text));
        public void Done(string target) => Do(() => UserInput.PressAction(Find(target)));
        public void Check(string target, bool on) => Do(() => UserInput.Check(Find(target), on));
        public void Pick(string target, int n) => Do(() => UserInput.Pick(Find(target), n));
        public void Swipe(string row, bool left) => Do(() =>
        {
            // A pager swipes as a whole (swipe <pager id> left|right), a list by its rows.
            if (!row.Contains('[') && Find(row) is AndroidX.ViewPager.Widget.ViewPager pager) UserInput.Swipe(pager, left);
            else { var (list, n) = Row(row); UserInput.Swipe(list, n, left); }
        });
        public void Refresh(string target) => Do(() => UserInput.Refresh(Find<SwipeRefreshLayout>(target)));
        public void Scroll(string list) => Do(() => UserInput.ScrollToEnd(Find<RecyclerView>(list)));
        public void Back() => Do(ActivityHost.Back);
        public void PickFile(string path) => Do(() => ActivityHost.AnswerPick(Path.GetFullPath(path)));
        public void CancelPick() => Do(ActivityHost.CancelPick);
        public void Notifications(bool on) => HostState.NotificationsAllowed = on;
        public void Offline(bool on) => HostState.Online = !on;

        public void Dialog(string button) => Do(() =>
        {
            if (!ActivityHost.TapDialogButton(button)) throw new ArgumentException("no dialog button " + button);
        });

        /// <summary>A link tapped in another app: the activity whose VIEW filter takes it, else the browser.</summary>
        public void Open(string url)
        {
            var intent = new Intent(Intent.ActionView, Uri.Parse(url)).AddCategory(Intent.CategoryBrowsable);
            if (!Deliver(intent)) HostState.Show("browser", url);
        }

        /// <summary>Text shared from another app's share sheet.</summary>
        public void Share(string text)
        {
            var intent = new Intent(Intent.ActionSend).SetType("text/plain").PutExtra(Intent.ExtraText, text);
            if (!Deliver(intent)) HostState.Show("share", "no app takes text/plain");
        }

        /// <summary>Files shared from another app: SEND for one, SEND_MULTIPLE for several.</summary>
        public void ShareFiles(params string[] paths)
        {
            var uris = paths.Select(p => Uri.FromFile(new Java.IO.File(p))).ToList();
            var types = uris.Select(u => Application.Context.ContentResolver.GetType(u)).Distinct().ToList();
            var kinds = types.Select(t => t.Split('/')[0]).Distinct().ToList();
            var intent = new Intent(uris.Count == 1 ? Intent.ActionSend : Intent.ActionSendMultiple)
                .SetType(types.Count == 1 ? types[0] : kinds.Count == 1 ? kinds[0] + "/*" : "*/*");
            intent.ClipData = new ClipData(uris);
            if (uris.Count == 1) intent.PutExtra(Intent.ExtraStream, uris[0]);
            if (!Deliver(intent)) HostState.Show("share", "no app takes " + intent.Type);
        }

        /// <summary>A tap on a push notification shown by the system: the launcher activity with its extras.</summary>
        public void Notify(IDictionary<string, string> extras)
        {
            if (!HostState.NotificationsAllowed) throw new ArgumentException("the app's notifications are blocked: none is shown");
            var intent = LauncherIntent();
            foreach (var kv in extras) intent.PutExtra(kv.Key, kv.Value);
            Do(() => ActivityHost.Start(intent));
        }

        /// <summary>The app's process dies (its activities and static state) and is started again from the launcher.</summary>
        public void Restart()
        {
            UiThread.WaitIdle();
            UiThread.Invoke(ActivityHost.KillProcess);
            _WidgetRows.Clear();
            _WidgetViews = null;
            Launch();
        }

        public void Quit()
        {
            if (Ended) return;
            Ended = true;
            UiThread.WaitIdle();
            UiThread.Invoke(ActivityHost.KillProcess);
            UiThread.Stop();
        }

        // An intent from another app: to the app's activity whose intent filter takes it.
        bool Deliver(Intent intent)
        {
            if (ActivityHost.Resolve(intent) == null) return false;
            Do(() => ActivityHost.Start(intent.AddFlags(ActivityFlags.NewTask)));
            return true;
        }

        /// <summary>The home-screen widget, updated through the app's provider; its list rows from the app's factory.</summary>
        public string Widget()
        {
            if (_WidgetProvider == null) return "no widget";
            var context = Application.Context;
            var manager = AppWidgetManager.GetInstance(context);
            var provider = (AppWidgetProvider)Activator.CreateInstance(_WidgetProvider);
            Do(() => provider.OnUpdate(context, manager, new[] { WidgetId }));
            return ShowWidget();
        }

        // The launcher draws the widget's last pushed views and binds its shown lists.
        string ShowWidget()
        {
            _WidgetViews = AppWidgetManager.GetInstance(Application.Context).Widgets[WidgetId];
            _WidgetRows.Clear();
            // The launcher binds each shown list to its RemoteViewsService and asks the factory for the rows.
            foreach (var adapter in _WidgetViews.RemoteAdapters.Where(a => Shown(_WidgetViews, a.Key)))
            {
                var service = (RemoteViewsService)Activator.CreateInstance(adapter.Value.Component);
                var factory = service.OnGetViewFactory(adapter.Value);
                factory.OnCreate();
                factory.OnDataSetChanged();
                for (int i = 0; i < factory.Count; i++) _WidgetRows.Add(factory.GetViewAt(i));
                factory.OnDestroy();
            }
            UiThread.WaitIdle();
            var lines = new List<string> { "widget " + ResTable.Name(_WidgetViews.LayoutId) };
            lines.AddRange(Remote(_WidgetViews));
            for (int i = 0; i < _WidgetRows.Count; i++) lines.Add("  [" + i + "] " + string.Join(" ", Remote(_WidgetRows[i]).Select(s => s.Trim())));
            var taps = _WidgetViews.ClickIntents.Keys.Where(id => Shown(_WidgetViews, id)).Select(ResTable.Name).ToList();
            if (taps.Count > 0) lines.Add("  taps: " + string.Join(" ", taps));
            return string.Join("\n", lines);
        }

        static bool Shown(RemoteViews views, int id) => !views.Visibility.TryGetValue(id, out var v) || v == ViewStates.Visible;

        static IEnumerable<string> Remote(RemoteViews views) =>
            views.Texts.Where(t => Shown(views, t.Key)).Select(t => "  " + ResTable.Name(t.Key) + " \"" + t.Value + "\"")
                .Concat(views.Images.Where(t => Shown(views, t.Key)).Select(t => "  " + ResTable.Name(t.Key) + " src=" + t.Value));

        /// <summary>A tap on row n of the widget's list: its fill-in intent merged into the list's template, sent.</summary>
        public void WidgetTap(int n)
        {
            if (n < 0 || n >= _WidgetRows.Count) throw new ArgumentException("no widget row " + n);
            Send(_WidgetViews.IntentTemplates.Values.First(), _WidgetRows[n].FillInIntents.Values.First());
        }

        /// <summary>A tap on a view of the widget itself (its id name, e.g. its error panel or refresh button).</summary>
        public void WidgetTap(string view)
        {
            var id = _WidgetViews?.ClickIntents.Keys.Where(k => ResTable.Name(k) == view && Shown(_WidgetViews, k)).Cast<int?>().FirstOrDefault();
            if (id == null) throw new ArgumentException("no widget view " + view + " to tap");
            Send(_WidgetViews.ClickIntents[id.Value], null);
        }

        // A pending intent sent (with a row's fill-in extras, which an immutable one ignores): an activity started, or
        // a broadcast after which the launcher shows the widget's new views.
        void Send(PendingIntent template, Intent fillIn)
        {
            var intent = new Intent { Action = template.Intent.Action, Component = template.Intent.Component };
            if (template.Intent.Extras != null) intent.PutExtras(template.Intent.Extras);
            if (fillIn?.Extras != null && !template.Flags.HasFlag(PendingIntentFlags.Immutable)) intent.PutExtras(fillIn.Extras);
            if (template.IsBroadcast)
            {
                var receiver = (AppWidgetProvider)Activator.CreateInstance(intent.Component);
                Do(() => receiver.OnReceive(template.Context, intent));
                ShowWidget();
            }
            else Do(() => ActivityHost.Start(intent.AddFlags(ActivityFlags.NewTask)));
        }

        /// <summary>Runs one command line (as typed at the terminal); returns what to print.</summary>
        public string Run(string line)
        {
            var parts = line.Trim().Split(' ', 2);
            var rest = parts.Length > 1 ? parts[1].Trim() : "";
            var words = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string Last() => words.Length > 0 ? words[^1] : throw new ArgumentException("missing argument");
            string Front() => words.Length > 1 ? string.Join(" ", words[..^1]) : throw new ArgumentException("missing argument");
            // A target with spaces (text:<label>) is quoted: type "text:New password" secret
            bool Quoted() => rest.StartsWith('"') && rest.IndexOf('"', 1) > 0;
            string Target() => Quoted() ? rest[1..rest.IndexOf('"', 1)] : words[0];
            bool On() => Last() == "on" ? true : Last() == "off" ? false : throw new ArgumentException("on or off");
            try
            {
                switch (parts[0])
                {
                    case "screen": return Screen();
                    case "tap": Tap(rest); break;
                    case "type": Type(Target(), rest.Substring(Target().Length + (Quoted() ? 2 : 0)).TrimStart()); break;
                    case "done": Done(rest); break;
                    case "check": Check(Front(), On()); break;
                    case "pick": Pick(Front(), int.Parse(Last())); break;
                    case "swipe": Swipe(Front(), Last() == "left"); break;
                    case "refresh": Refresh(rest); break;
                    case "scroll": Scroll(words[0]); break;
                    case "back": Back(); break;
                    case "dialog": Dialog(rest); break;
                    case "open": Open(rest); break;
                    case "share": Share(rest); break;
                    case "share-files": ShareFiles(words); break;
                    case "pick-file": PickFile(rest); break;
                    case "cancel-pick": CancelPick(); break;
                    case "notify": Notify(words.Select(w => w.Split('=', 2)).ToDictionary(p => p[0], p => p.Length > 1 ? p[1] : "")); break;
                    case "notifications": Notifications(On()); break;
                    case "offline": Offline(On()); break;
                    case "restart": Restart(); break;
                    case "widget": return Widget();
                    case "widget-tap": if (int.TryParse(rest, out int row)) WidgetTap(row); else WidgetTap(rest); break;
                    case "quit": Quit(); break;
                    default: return "unknown command " + parts[0];
                }
                return null;
            }
            catch (Exception e)
            {
                return "error: " + (e is ArgumentException || e is FormatException || e is TimeoutException ? "" : e.GetType().Name + ": ") + e.Message;
            }
        }
    }
}
