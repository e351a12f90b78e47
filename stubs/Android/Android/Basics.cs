// Stands in for small parts of Mono.Android: Android.Manifest, Android.Runtime, Android.OS, Android.Net.Uri,
// Android.Util, Android.Content.PM, Android.Content.Res, Android.Text(+Method).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Host;

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string PostNotifications = "android.permission.POST_NOTIFICATIONS";
        }
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute { }
}

namespace Android.OS
{
    // Extras and saved state: plain key/value pairs.
    public class Bundle : Java.Lang.Object
    {
        public Dictionary<string, object> Values { get; } = new Dictionary<string, object>();

        public bool ContainsKey(string key) => Values.ContainsKey(key);
        public object Get(string key) => Values.TryGetValue(key, out var v) ? v : null;
        T Get<T>(string key, T defaultValue) => Values.TryGetValue(key, out var v) && v is T t ? t : defaultValue;

        public void PutInt(string key, int value) => Values[key] = value;
        public int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public int[] GetIntArray(string key) => Get<int[]>(key, null);
        public void PutString(string key, string value) => Values[key] = value;
        public string GetString(string key) => Get<string>(key, null);
    }

    public enum BuildVersionCodes { Kitkat = 19, Tiramisu = 33 }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// Fixed at API level 33 in this stub, whereas Android reports the running device's
            /// level.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Tiramisu;
        }
    }

    public interface IBinder { }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string _Value;
        readonly System.Uri _Parsed;

        Uri(string value)
        {
            _Value = value;
            System.Uri.TryCreate(value, UriKind.Absolute, out _Parsed);
        }

        public static Uri Parse(string uriString) => new Uri(uriString);
        public static Uri FromFile(Java.IO.File file) => new Uri("file://" + file.AbsolutePath);

        public string Scheme => _Parsed?.Scheme;
        public string Host => _Parsed?.Host;
        public string Path => _Parsed != null ? System.Uri.UnescapeDataString(_Parsed.AbsolutePath) : _Value;
        public string LocalPath => _Parsed != null && _Parsed.IsFile ? _Parsed.LocalPath : Path;
        public string LastPathSegment => Path?.Split('/').LastOrDefault(s => s.Length > 0);

        public override string ToString() => _Value;
    }
}

namespace Android.Util
{
    public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2, Pt = 3 }

    public static class TypedValue
    {
        /// <summary>
        /// Sp is scaled by Density here, whereas Android scales it by ScaledDensity, which includes
        /// the user's font scale. For example, 10 sp gives 27.5 px with the default density of
        /// 2.75.
        /// </summary>
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics) =>
            unit == ComplexUnitType.Pt ? value * metrics.Xdpi / 72 : unit == ComplexUnitType.Px ? value : value * metrics.Density;
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        /// <summary>
        /// These are fixed defaults in this stub; on Android they describe the device's display.
        /// </summary>
        public int WidthPixels { get; set; } = 1080;
        public float Density { get; set; } = 2.75f;
        public float Xdpi { get; set; } = 440;
    }

    public static class Log
    {
        public static int Debug(string tag, string msg) { Console.Error.WriteLine("D/" + tag + ": " + msg); return 0; }
    }
}

namespace Android.Content.PM
{
    public enum Permission { Denied = -1, Granted = 0 }
    public enum LaunchMode { Multiple = 0, SingleTop = 1, SingleTask = 2, SingleInstance = 3 }
    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1 }
}

namespace Android.Content.Res
{
    // The app's assets folder (Assets/ next to the app's build output).
    public class AssetManager : Java.Lang.Object
    {
        public string Root => Path.Combine(HostState.ResourceDir, "Assets");
    }

    public class Resources : Java.Lang.Object
    {
        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();

        // The id of a named resource, from the app's generated Resource class; 0 when there is none.
        public int GetIdentifier(string name, string defType, string defPackage) => ResTable.Find(defType, name) ?? 0;
        public string GetString(int id) => ResTable.Name(id);
    }

    public class ColorStateList : Java.Lang.Object
    {
        public int[][] States { get; }
        public int[] Colors { get; }
        public ColorStateList(int[][] states, int[] colors) { States = states; Colors = colors; }
    }
}

namespace Android.Text
{
    public enum FromHtmlOptions { ModeLegacy = 0, ModeCompact = 63 }
    public enum ToHtmlOptions { ParagraphLinesConsecutive = 0, ParagraphLinesIndividual = 1 }

    [Flags]
    public enum InputTypes
    {
        Null = 0, ClassText = 1, ClassNumber = 2, TextVariationUri = 0x10, TextVariationEmailAddress = 0x20,
        TextVariationPassword = 0x80, TextVariationVisiblePassword = 0x90, TextFlagMultiLine = 0x20000,
    }

    public interface ISpanned : Java.Lang.ICharSequence { }

    // Styled text: here the html it came from and its plain text.
    public class SpannableString : Java.Lang.Object, ISpanned
    {
        readonly string _Text;
        public string Html { get; }
        public SpannableString(string text) { _Text = text ?? ""; }
        internal SpannableString(string text, string html) { _Text = text ?? ""; Html = html; }
        public SpannableString(Java.Lang.ICharSequence source) : this(source?.ToString(), (source as SpannableString)?.Html) { }
        public int Length() => _Text.Length;
        public override string ToString() => _Text;
    }

    public static class Html
    {
        public static ISpanned FromHtml(string source, FromHtmlOptions flags)
        {
            // Only plain text is kept: br, closing p and closing div tags become line breaks, all
            // other tags are dropped, and entities are decoded. Android keeps the styling as
            // spans.
            var lines = System.Text.RegularExpressions.Regex.Replace(source ?? "", "<(br|/p|/div)[^>]*>", "\n", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            var text = System.Net.WebUtility.HtmlDecode(System.Text.RegularExpressions.Regex.Replace(lines, "<[^>]*>", ""));
            return new SpannableString(text.TrimEnd('\n'), source);
        }

        // Text typed by the user has no html of its own: its paragraphs become <p> elements.
        public static string ToHtml(ISpanned text, ToHtmlOptions option)
        {
            // Gives back the exact source html for text that came from FromHtml, whereas Android
            // rebuilds the html from the text's spans.
            if (text is SpannableString s && s.Html != null) return s.Html;
            return string.Concat((text?.ToString() ?? "").Split('\n').Select(p => "<p dir=\"ltr\">" + System.Net.WebUtility.HtmlEncode(p) + "</p>\n"));
        }
    }

    public static class TextUtils
    {
        public enum TruncateAt { Start, Middle, End, Marquee }
    }
}

namespace Android.Text.Method
{
    public interface IMovementMethod { }

    public class LinkMovementMethod : Java.Lang.Object, IMovementMethod
    {
        public static IMovementMethod Instance { get; } = new LinkMovementMethod();
    }
}
