// Stands in for the layout inflater's engine: builds views from the app's Resources/layout/<name>.xml (short
// Android names or full class names), gives them their android:id through the app's Resource class, and nests them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;
using Google.Android.Material.BottomNavigation;
using MenuItem = Android.Host.MenuItem;

namespace Android.Host
{
    public static class Inflater
    {
        static readonly XNamespace A = "http://schemas.android.com/apk/res/android";
        static readonly XNamespace App = "http://schemas.android.com/apk/res-auto";
        static readonly string[] Packages = { "Android.Widget.", "Android.Views.", "Android.Webkit." };
        static readonly Dictionary<string, Type> _Types = new Dictionary<string, Type>();

        static string PathOf(string folder, string name) => Path.Combine(HostState.ResourceDir, "Resources", folder, name + ".xml");

        public static View Inflate(Context context, int layoutId)
        {
            var name = ResTable.Name(layoutId) ?? throw new InvalidOperationException("Resource ID #0x" + layoutId.ToString("x") + " is no layout");
            return Build(context, XDocument.Load(PathOf("layout", name)).Root);
        }

        static View Build(Context context, XElement e)
        {
            if (e.Name.LocalName == "include")
            {
                var included = Build(context, XDocument.Load(PathOf("layout", ((string)e.Attribute("layout")).Split('/')[1])).Root);
                // Only android:id carries over from the include tag, while Android's inflater also
                // applies the include's layout_* attributes to the included root.
                if (ResTable.FromReference((string)e.Attribute(A + "id")) is int includeId) included.Id = includeId;
                return included;
            }
            var view = (View)Activator.CreateInstance(TypeOf(e.Name.LocalName), context);
            Apply(view, e);
            foreach (var child in e.Elements())
                ((ViewGroup)view).AddView(Build(context, child));
            return view;
        }

        static Type TypeOf(string name)
        {
            lock (_Types)
            {
                if (_Types.TryGetValue(name, out var type)) return type;
                var names = name.Contains('.') ? new[] { name } : Packages.Select(p => p + name).ToArray();
                type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => names.Select(n => a.GetType(n))).FirstOrDefault(t => t != null)
                    ?? throw new InvalidOperationException("Binary XML file: Error inflating class " + name);
                return _Types[name] = type;
            }
        }

        static void Apply(View view, XElement e)
        {
            string Attr(string n) => (string)e.Attribute(A + n);
            if (ResTable.FromReference(Attr("id")) is int id) view.Id = id;
            if (Attr("visibility") is string vis) view.Visibility = vis == "gone" ? ViewStates.Gone : vis == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
            if (Attr("enabled") is string enabled) view.Enabled = enabled == "true";
            if (Attr("clickable") is string clickable) view.Clickable = clickable == "true";
            if (Attr("background") != null) view.Background = new Android.Graphics.Drawables.GradientDrawable { Source = Attr("background") };
            if (view is TextView text)
            {
                if (Attr("text") is string t) text.Text = Literal(t);
                if (Attr("hint") is string h) text.Hint = Literal(h);
                // A combined value such as actionDone|flagNoExtractUi fails to parse here and
                // leaves ImeOptions unchanged, where Android applies both parts.
                if (Attr("imeOptions") is string ime && Enum.TryParse<Android.Views.InputMethods.ImeAction>(ime.Replace("action", ""), true, out var action)) text.ImeOptions = action;
            }
            if (view is CompoundButton button && Attr("checked") is string check) button.Checked = check == "true";
            if (view is LinearLayout linear && Attr("orientation") is string o) linear.Orientation = o == "vertical" ? Orientation.Vertical : Orientation.Horizontal;
            if (view is ImageView image && Attr("src") is string src) image.Source = src.Split('/').Last();
            if (view is BottomNavigationView nav && (string)e.Attribute(App + "menu") is string menu)
                nav.InflateMenu(XDocument.Load(PathOf("menu", menu.Split('/')[1])).Root.Elements("item").Select(i => new MenuItem
                {
                    ItemId = ResTable.FromReference((string)i.Attribute(A + "id")) ?? View.NoId,
                    TitleFormatted = Literal((string)i.Attribute(A + "title")),
                    Icon = ((string)i.Attribute(A + "icon"))?.Split('/').Last(),
                }).ToList());
        }

        // "@string/x" is read from Resources/values/*.xml; plain text stays.
        static Dictionary<string, string> _Strings;
        static string Literal(string value)
        {
            if (value == null || !value.StartsWith("@string/")) return value;
            var dir = Path.Combine(HostState.ResourceDir, "Resources", "values");
            _Strings ??= (Directory.Exists(dir) ? Directory.GetFiles(dir, "*.xml") : new string[0])
                .SelectMany(f => XDocument.Load(f).Root.Elements("string")).GroupBy(s => (string)s.Attribute("name")).ToDictionary(g => g.Key, g => g.First().Value);
            // An unknown name gives back the reference text itself, where Android's resource
            // compiler rejects it; escapes such as \' or \n are kept as written, and values-*
            // qualifier folders are never read.
            return _Strings.TryGetValue(value.Substring(8), out var text) ? text : value;
        }
    }
}
