/*
 * Defines the app's palette as hex strings and as Android colors, plus single-color
 * ColorStateLists for tinting. Each Color property is expression-bodied, so every read parses its
 * hex string again through FromHex. Primary is read from Settings.MainAndroidColor at access time,
 * so it follows any change to that setting.
 */
using Android.Content.Res;
using Android.Graphics;
using DrateTix.Core.Helpers;

namespace DrateTix.Droid2.Utils
{
    public static class Colors
    {
        public const string WarmGreyColorCode = "#999999";
        public const string BlackColorCode = "#333333";
        public const string GreyishColorCode = "#a6a6a6";
        public const string PinkishGreyColorCode = "#cccccc";
        public const string PinkishGreyTwoColorCode = "#d1d1d1";
        public const string PaleRedColorCode = "#e35b4b";
        public const string PaleOrangeColorCode = "#f8ae5c";
        public const string SunflowerYellowColorCode = "#ffcc00";
        public const string WhiteColorCode = "#ffffff";
        public const string BackgroundColorCode = "#f7f7f7";
        public const string MainBELSABEXColorCode = "#00355e";

        public static Color Black => FromHex(BlackColorCode);

        public static Color WarmGrey => FromHex(WarmGreyColorCode);

        public static Color Greyish => FromHex(GreyishColorCode);

        public static Color PinkishGrey => FromHex(PinkishGreyColorCode);

        public static Color PinkishGreyTwo => FromHex(PinkishGreyTwoColorCode);
        public static Color PaleRed => FromHex(PaleRedColorCode);

        public static Color PaleOrange => FromHex(PaleOrangeColorCode);

        public static Color SunflowerYellow => FromHex(SunflowerYellowColorCode);

        public static Color White => FromHex(WhiteColorCode);

        public static Color BackGround => FromHex(BackgroundColorCode);

        public static Color Primary => FromHex(Settings.MainAndroidColor);

        /// <summary>
        /// Parses the hex string with System.Drawing.ColorConverter and rebuilds it from R, G and B
        /// only, so any alpha is dropped and the result is opaque. For example, "#333333" gives
        /// R=G=B=0x33, which is 51.
        /// </summary>
        public static Color FromHex(string hexCode)
        {
            var converter = new System.Drawing.ColorConverter();
            var systemColor = (System.Drawing.Color)converter.ConvertFromString(hexCode);
            return new Color(systemColor.R, systemColor.G, systemColor.B);
        }

        public static ColorStateList GetPrimaryColorStateList()
        {
            // A single empty state set matches every view state, so the list applies Primary
            // unconditionally. The cast turns the Color into its packed ARGB int.
            return new ColorStateList(new int[][] { new int[] { } }, new int[] { (int)Primary });
        }

        public static ColorStateList GetDangerColorStateList()
        {
            return new ColorStateList(new int[][] { new int[] { } }, new int[] { (int)PaleRed });
        }
    }
}
