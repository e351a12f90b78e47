// Stands in for Android.Content: Context (the app's assets, resources, package, services) and Intent (a request
// to start an activity, with action, data, type, flags and extras). Starting goes through Android.Host.ActivityHost.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Host;
using Android.OS;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string InputMethodService = "input_method";
        static AssetManager _Assets;
        static Resources _Resources;
        static string _PackageName;

        public AssetManager Assets => _Assets ??= new AssetManager();
        public Resources Resources => _Resources ??= new Resources();
        public virtual Context ApplicationContext => Android.App.Application.Context;

        // The package attribute of the app's manifest.
        public string PackageName => _PackageName ??= File.Exists(Manifest)
            ? (string)XDocument.Load(Manifest).Root.Attribute("package") : HostState.AppAssembly?.GetName().Name.ToLowerInvariant();
        static string Manifest => Path.Combine(HostState.ResourceDir, "Properties", "AndroidManifest.xml");

        public virtual void StartActivity(Intent intent) => ActivityHost.StartFrom(this, intent, null);
        public void StartActivity(Type type) => StartActivity(new Intent(this, type));

        public ContentResolver ContentResolver { get; } = new ContentResolver();
        /// <summary>
        /// The drawable only carries the resource's name and no image is loaded, unlike Android,
        /// which loads the drawable itself.
        /// </summary>
        public Drawable GetDrawable(int id) => new Drawable { Source = ResTable.Name(id) };
        public string GetString(int resId) => ResTable.Name(resId);

        /// <summary>
        /// Any name other than the input method service gives null, whereas Android returns a
        /// service for each of its known names.
        /// </summary>
        public virtual Java.Lang.Object GetSystemService(string name) =>
            name == InputMethodService ? Android.Views.InputMethods.InputMethodManager.Instance : null;

        /// <summary>
        /// Every permission counts as granted except notifications, which follow
        /// HostState.NotificationsAllowed, whereas Android checks what the user actually granted.
        /// </summary>
        public Permission CheckSelfPermission(string permission) =>
            permission != Android.Manifest.Permission.PostNotifications || HostState.NotificationsAllowed ? Permission.Granted : Permission.Denied;
    }

    public class ContextWrapper : Context { }

    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 0x1, ClearTop = 0x04000000, NewTask = 0x10000000, ClearTask = 0x8000, SingleTop = 0x20000000,
    }

    public enum IntentUriType { None = 0, Scheme = 1, AndroidAppScheme = 2 }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionSendMultiple = "android.intent.action.SEND_MULTIPLE";
        public const string ActionPick = "android.intent.action.PICK";
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ActionMain = "android.intent.action.MAIN";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";
        public const string CategoryOpenable = "android.intent.category.OPENABLE";
        public const string CategoryLauncher = "android.intent.category.LAUNCHER";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraStream = "android.intent.extra.STREAM";
        public const string ExtraTitle = "android.intent.extra.TITLE";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraAllowMultiple = "android.intent.extra.ALLOW_MULTIPLE";
        public const string ExtraMimeTypes = "android.intent.extra.MIME_TYPES";

        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        public ClipData ClipData { get; set; }
        public string Type { get; set; }
        public ActivityFlags Flags { get; set; }
        public string Package { get; set; }
        public Type Component { get; set; }
        public List<string> Categories { get; } = new List<string>();
        Bundle _Extras;
        public Bundle Extras => _Extras;
        Bundle Bag => _Extras ??= new Bundle();

        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
        /// <summary>
        /// The context is ignored and only the activity type is kept, unlike Android, which also
        /// records the context's package in the component.
        /// </summary>
        public Intent(Context packageContext, Type type) { Component = type; }

        public static Intent CreateChooser(Intent target, string title)
        {
            var chooser = new Intent(ActionChooser);
            chooser.Bag.Values[ExtraIntent] = target;
            chooser.Bag.Values[ExtraTitle] = title;
            return chooser;
        }

        public Intent PutExtra(string name, string value) => Put(name, value);
        public Intent PutExtra(string name, int value) => Put(name, value);
        public Intent PutExtra(string name, long value) => Put(name, value);
        public Intent PutExtra(string name, bool value) => Put(name, value);
        public Intent PutExtra(string name, int[] value) => Put(name, value);
        public Intent PutExtra(string name, string[] value) => Put(name, value);
        public Intent PutExtra(string name, Java.Lang.Object value) => Put(name, value);
        public Intent PutExtras(Bundle extras) { foreach (var kv in extras.Values) Bag.Values[kv.Key] = kv.Value; return this; }
        Intent Put(string name, object value) { Bag.Values[name] = value; return this; }

        public bool HasExtra(string name) => _Extras != null && _Extras.ContainsKey(name);
        public string GetStringExtra(string name) => _Extras?.Get(name) as string;
        public int GetIntExtra(string name, int defaultValue) => _Extras?.Get(name) is int i ? i : defaultValue;
        public bool GetBooleanExtra(string name, bool defaultValue) => _Extras?.Get(name) is bool b ? b : defaultValue;
        public Java.Lang.Object GetParcelableExtra(string name) => _Extras?.Get(name) as Java.Lang.Object;

        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent SetType(string type) { Type = type; Data = null; return this; }
        public Intent SetAction(string action) { Action = action; return this; }
        public Intent SetData(Android.Net.Uri data) { Data = data; Type = null; return this; }
        public Intent SetDataAndType(Android.Net.Uri data, string type) { Data = data; Type = type; return this; }
        public Intent SetPackage(string packageName) { Package = packageName; return this; }
        public Intent AddCategory(string category) { Categories.Add(category); return this; }

        // The intent written as an intent: uri (action, data, type, package and string/int extras).
        public string ToUri(IntentUriType flags)
        {
            // The flags argument is ignored, and categories, flags and component are never
            // written. Every extra that is not an int gets the string prefix S., and arrays are
            // joined by commas, unlike Android, which writes a typed prefix for each kind of
            // extra.
            var parts = new List<string>();
            if (Action != null) parts.Add("action=" + Action);
            if (Type != null) parts.Add("type=" + Type);
            if (Package != null) parts.Add("package=" + Package);
            foreach (var kv in _Extras?.Values ?? new Dictionary<string, object>())
                parts.Add((kv.Value is int ? "i." : "S.") + Uri.EscapeDataString(kv.Key) + "=" + Uri.EscapeDataString(string.Join(",", kv.Value is Array a ? a.Cast<object>() : new[] { kv.Value })));
            return (Data?.ToString() ?? "") + "#Intent;" + string.Join(";", parts) + ";end";
        }

        public override string ToString() => "Intent { " + string.Join(" ", new[] { Action, Data?.ToString(), Type, Component?.Name }.Where(s => s != null)) + " }";
    }
}

namespace Android.Content
{
    // Several uris handed over at once (a multiple pick or a SEND_MULTIPLE share).
    public class ClipData : Java.Lang.Object
    {
        readonly List<Item> _Items = new List<Item>();
        public ClipData(IEnumerable<Android.Net.Uri> uris) { foreach (var u in uris) _Items.Add(new Item(u)); }
        public int ItemCount => _Items.Count;
        public Item GetItemAt(int index) => _Items[index];

        public class Item : Java.Lang.Object
        {
            public Android.Net.Uri Uri { get; }
            public Item(Android.Net.Uri uri) { Uri = uri; }
        }
    }

    // Content by uri: here file:// uris (and content uris whose path is a file path).
    public class ContentResolver : Java.Lang.Object
    {
        public Stream OpenInputStream(Android.Net.Uri uri) => File.OpenRead(uri.LocalPath);

        public string GetType(Android.Net.Uri uri)
        {
            switch (Path.GetExtension(uri.LocalPath ?? "").ToLowerInvariant())
            {
                case ".jpg": case ".jpeg": return "image/jpeg";
                case ".png": return "image/png";
                case ".gif": return "image/gif";
                case ".mp4": return "video/mp4";
                case ".mp3": return "audio/mpeg";
                case ".pdf": return "application/pdf";
                case ".doc": return "application/msword";
                case ".docx": return "application/vnd.openxmlformats-officedocument.wordprocessingml.document";
                case ".xls": return "application/vnd.ms-excel";
                case ".ppt": return "application/vnd.ms-powerpoint";
                case ".txt": return "text/plain";
                default: return "application/octet-stream";
            }
        }
    }
}
