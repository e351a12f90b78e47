// Stands in for Android.Graphics and Android.Graphics.Drawables: colours, fonts from the app's assets, and
// drawables that hold what was set on them. Nothing is painted.
using System;
using Android.Content.Res;

namespace Android.Graphics
{
    public struct Color
    {
        public byte A, R, G, B;
        public Color(int r, int g, int b) : this(r, g, b, 255) { }
        public Color(int r, int g, int b, int a) { R = (byte)r; G = (byte)g; B = (byte)b; A = (byte)a; }

        public static Color Black => new Color(0, 0, 0);
        public static Color White => new Color(255, 255, 255);

        public int ToArgb() => (A << 24) | (R << 16) | (G << 8) | B;
        public static explicit operator int(Color c) => c.ToArgb();
        public override string ToString() => "#" + ToArgb().ToString("x8");
    }

    public enum TypefaceStyle { Normal, Bold, Italic, BoldItalic }

    public class Typeface : Java.Lang.Object
    {
        public string Name { get; }
        Typeface(string name) { Name = name; }
        public static Typeface CreateFromAsset(AssetManager mgr, string path) => new Typeface(path);
        public override string ToString() => Name;
    }

    public static class PorterDuff
    {
        public enum Mode { Clear, Src, Dst, SrcOver, DstOver, SrcIn, DstIn, SrcOut, DstOut, SrcAtop, DstAtop, Xor, Multiply }
    }

    public class ColorFilter : Java.Lang.Object { }

    public class PorterDuffColorFilter : ColorFilter
    {
        public Color Color { get; }
        public PorterDuff.Mode Mode { get; }
        public PorterDuffColorFilter(Color color, PorterDuff.Mode mode) { Color = color; Mode = mode; }
    }

    public class Bitmap : Java.Lang.Object
    {
        public string Source { get; }
        public Bitmap(string source) { Source = source; }
    }

    public static class BitmapFactory
    {
        /// <summary>
        /// Any file that exists gives a Bitmap here, even one that is not an image; Android returns
        /// null when the file cannot be decoded.
        /// </summary>
        public static Bitmap DecodeFile(string pathName) => System.IO.File.Exists(pathName) ? new Bitmap(pathName) : null;
        /// <summary>
        /// Offset and the bytes themselves are ignored, so any non-empty length gives a Bitmap;
        /// Android decodes the bytes and returns null on bad data.
        /// </summary>
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length) => data == null || length <= 0 ? null : new Bitmap(length + " bytes");
    }

    public class Paint : Java.Lang.Object
    {
        public Color Color { get; set; }
        public bool AntiAlias { get; set; }
        public float TextSize { get; set; }
        public Typeface Typeface { get; private set; }
        public Typeface SetTypeface(Typeface typeface) => Typeface = typeface;
        /// <summary>
        /// Width is estimated as half the text size per character, e.g. 10 chars at size 14 gives
        /// 70; Android measures the real glyphs of the typeface.
        /// </summary>
        public float MeasureText(string text) => (text?.Length ?? 0) * TextSize * 0.5f;
    }

    public class RectF : Java.Lang.Object
    {
        public float Left, Top, Right, Bottom;
        public RectF(float left, float top, float right, float bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public float CenterY() => (Top + Bottom) / 2;
    }

    public class Canvas : Java.Lang.Object
    {
        public void DrawRoundRect(RectF rect, float rx, float ry, Paint paint) { }
        public void DrawText(string text, float x, float y, Paint paint) { }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        public string Source { get; set; }
        public ColorFilter ColorFilter { get; private set; }
        public int Alpha { get; private set; } = 255;
        public void SetAlpha(int alpha) => Alpha = alpha;
        public void SetColorFilter(ColorFilter colorFilter) => ColorFilter = colorFilter;
        public void SetColorFilter(Color color, PorterDuff.Mode mode) => ColorFilter = new PorterDuffColorFilter(color, mode);
    }

    public class GradientDrawable : Drawable
    {
        public int StrokeWidth { get; private set; }
        public Color StrokeColor { get; private set; }
        public void SetStroke(int width, Color color) { StrokeWidth = width; StrokeColor = color; }
    }

    public class ColorDrawable : Drawable
    {
        public Color Color { get; set; }
        public ColorDrawable(Color color) { Color = color; }
    }
}
