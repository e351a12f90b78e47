// The phone's screen as a user sees it: the activity, its visible fragments, the open dialog, what the phone showed
// outside the app (toasts, shares, browser, notifications, badge), and each shown view with its id name, type and
// state; list rows by index. Also finds the view a command names.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Android.App;
using Android.Host;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using AndroidX.ViewPager.Widget;
using Google.Android.Material.BottomNavigation;
using Google.Android.Material.Tabs;

namespace Device
{
    public partial class Phone
    {
        /// <summary>What the screen shows now (and what the phone showed since the last look).</summary>
        public string Screen()
        {
            UiThread.WaitIdle();
            return UiThread.Invoke(() =>
            {
                var sb = new StringBuilder();
                var activity = ActivityHost.Current;
                sb.AppendLine("activity: " + (activity?.GetType().Name ?? "(none: home screen)"));
                var fragments = Fragments((activity as FragmentActivity)?.SupportFragmentManager).Select(f => f.GetType().Name).ToList();
                if (fragments.Count > 0) sb.AppendLine("fragments: " + string.Join(", ", fragments));
                if (ActivityHost.PendingPick != null) sb.AppendLine("picker: " + ActivityHost.PendingPick);
                // The phone's own displays since the last look; a repeated one once, with its count.
                var shown = HostState.TakeShown();
                for (int i = 0, n; i < shown.Count; i += n)
                {
                    for (n = 1; i + n < shown.Count && shown[i + n] == shown[i]; n++) { }
                    sb.AppendLine(shown[i] + (n > 1 ? " (" + n + " times)" : ""));
                }
                if (UiThread.LastError != null)
                {
                    sb.AppendLine("app error: " + UiThread.LastError.GetType().Name + ": " + UiThread.LastError.Message);
                    UiThread.LastError = null;
                }
                var dialog = ActivityHost.CurrentDialog;
                if (dialog is AlertDialog alert)
                {
                    sb.AppendLine("dialog: " + Quote(alert.Title) + (alert.Message != null ? " " + Quote(alert.Message) : ""));
                    foreach (var item in alert.Items ?? new string[0]) sb.AppendLine("  item " + Quote(item));
                    foreach (var b in alert.Buttons) sb.AppendLine("  button " + Quote(b.Text));
                }
                else if (dialog != null) sb.AppendLine("dialog: " + dialog.GetType().Name);
                foreach (var root in Roots()) Describe(root, "  ", sb);
                return sb.ToString().TrimEnd();
            });
        }

        static IEnumerable<Fragment> Fragments(FragmentManager manager) =>
            manager?.Fragments.Where(f => f.IsVisible || f is DialogFragment)
                .SelectMany(f => new[] { f }.Concat(Fragments(f.ChildFragmentManager))) ?? Enumerable.Empty<Fragment>();

        // The views a user sees and touches: the open dialog's, else the activity's.
        static IEnumerable<View> Roots()
        {
            switch (ActivityHost.CurrentDialog)
            {
                case Dialog d: return new[] { d.CustomTitle, d.View }.Where(v => v != null);
                case Fragment f: return new[] { f.View }.Where(v => v != null);
                default: return new[] { ActivityHost.Current?.ContentView }.Where(v => v != null);
            }
        }

        static string Quote(string s) => s == null ? "\"\"" : "\"" + s.Replace("\n", "\\n") + "\"";

        static void Describe(View v, string indent, StringBuilder sb)
        {
            if (v.Visibility != ViewStates.Visible) return;
            var line = Line(v);
            if (line != null) sb.AppendLine(indent + line);
            switch (v)
            {
                case RecyclerView list:
                    var rows = list.Rows;
                    for (int i = 0; i < rows.Count; i++)
                    {
                        sb.AppendLine(indent + "  [" + i + "]");
                        Describe(rows[i], indent + "    ", sb);
                    }
                    return;
                case BottomNavigationView:
                case TabLayout:
                case Spinner:
                    return;
            }
            foreach (var child in v.Children) Describe(child, indent, sb);
        }

        // One view's line: id name, type and state; null for an unnamed container or an empty view.
        static string Line(View v)
        {
            var name = (v.IdName != null ? "#" + v.IdName + " " : "") + v.GetType().Name;
            var state = new List<string>();
            switch (v)
            {
                case RecyclerView list:
                    state.Add(list.Rows.Count + " of " + (list.GetAdapter()?.ItemCount ?? 0) + " rows");
                    break;
                case BottomNavigationView nav:
                    state.AddRange(nav.Items.Select(i => (i.ItemId == nav.SelectedItemId ? "*" : "") + Quote(i.TitleFormatted) + "(" + ResTable.Name(i.ItemId) + ")" + Badge(nav, i.ItemId)));
                    break;
                case TabLayout tabs:
                    state.AddRange(tabs.Tabs.Select((t, i) => (i == tabs.SelectedTabPosition ? "*" : "") + Quote(t)));
                    break;
                case Spinner spinner:
                    state.AddRange(spinner.Items.Select((t, i) => (i == spinner.SelectedItemPosition ? "*" : "") + Quote(t)));
                    break;
                case AutoCompleteTextView field:
                    state.Add(Quote(field.Text));
                    state.AddRange(field.Suggestions.Select((s, i) => "suggestion " + i + ": " + Quote(string.Join(" ", Shown(s).OfType<TextView>().Select(t => t.Text).Where(t => !string.IsNullOrEmpty(t))))));
                    break;
                case TextView text:
                    if (!string.IsNullOrEmpty(text.Text)) state.Add(Quote(text.Text));
                    else if (text is EditText) state.Add("\"\"" + (!string.IsNullOrEmpty(text.Hint) ? " hint=" + Quote(text.Hint) : ""));
                    if (text is CompoundButton button) state.Add(button.Checked ? "on" : "off");
                    break;
                case ImageView image:
                    if (image.Source != null) state.Add("src=" + image.Source);
                    break;
                case WebView web:
                    var html = Regex.Replace(web.Data ?? "", "<(style|script)[^>]*>.*?</\\1>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
                    state.Add(Quote(Android.Text.Html.FromHtml(html, Android.Text.FromHtmlOptions.ModeLegacy).ToString().Trim()));
                    break;
                case SwipeRefreshLayout pull:
                    state.Add(pull.Refreshing ? "refreshing" : "pull-to-refresh");
                    break;
                case ViewPager pager:
                    state.Add("page " + pager.CurrentItem);
                    break;
            }
            if (!v.Enabled) state.Add("disabled");
            if (state.Count == 0 && (v.IdName == null || v is ViewGroup && !v.HasClickHandlers)) return null;
            return name + (state.Count > 0 ? " " + string.Join(" ", state) : "");
        }

        // A view that the app adds on a tab (its badge) shows its text after the tab; the last one added is on top.
        static string Badge(BottomNavigationView nav, int itemId) =>
            nav.Children.FirstOrDefault(c => c.Id == itemId)?.Children.SelectMany(Shown).OfType<TextView>().LastOrDefault() is TextView t ? "[" + t.Text + "]" : "";

        static IEnumerable<View> Shown(View root)
        {
            if (root == null || root.Visibility != ViewStates.Visible) yield break;
            yield return root;
            foreach (var child in root.Children.ToList())
                foreach (var v in Shown(child)) yield return v;
        }

        // A target: an id name, text:<label> (an empty field shows its hint), or <list id>[<n>]/<id> (a view in row n of a list).
        static View Find(string target)
        {
            var row = Regex.Match(target, @"^(\w+)\[(\d+)\](?:/(.+))?$");
            if (row.Success)
            {
                var (list, n) = Row(row.Groups[1].Value + "[" + row.Groups[2].Value + "]");
                var rowView = list.Rows[n];
                return row.Groups[3].Success ? FindIn(new[] { rowView }, row.Groups[3].Value) : rowView;
            }
            return FindIn(Roots(), target);
        }

        static T Find<T>(string target) where T : View =>
            Find(target) as T ?? throw new ArgumentException(target + " is not a " + typeof(T).Name);

        static View FindIn(IEnumerable<View> roots, string target)
        {
            var label = target.StartsWith("text:") ? target.Substring(5) : null;
            return roots.SelectMany(Shown).FirstOrDefault(v => label == null ? v.IdName == target
                    : (v as TextView)?.Text == label || (v as BottomNavigationItemView)?.Item.TitleFormatted == label
                        || v is EditText e && string.IsNullOrEmpty(e.Text) && e.Hint == label)
                ?? throw new ArgumentException("no " + target + " on the screen");
        }

        static (RecyclerView, int) Row(string target)
        {
            var m = Regex.Match(target, @"^(\w+)\[(\d+)\]$");
            if (!m.Success) throw new ArgumentException("a row is <list id>[<n>]");
            var list = Find<RecyclerView>(m.Groups[1].Value);
            var n = int.Parse(m.Groups[2].Value);
            if (n >= list.Rows.Count) throw new ArgumentException(m.Groups[1].Value + " has " + list.Rows.Count + " rows");
            return (list, n);
        }
    }
}
