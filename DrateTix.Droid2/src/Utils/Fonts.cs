/*
 * Holds font asset file names and text sizes, and gives one factory per weight that loads a
 * Typeface from the caller's AssetManager. Each factory call creates a new Typeface through
 * Typeface.CreateFromAsset and caches nothing.
 */
using Android.Content.Res;
using Android.Graphics;

namespace DrateTix.Droid2.Utils
{
    public static class Fonts
    {
        public const string MontserratBoldFont = "Montserrat-Bold.ttf";
        public const string MontserratSemiBoldFont = "Montserrat-SemiBold.ttf";
        public const string MontserratMediumFont = "Montserrat-Medium.ttf";
        public const string MontserratRegularFont = "Montserrat-Regular.ttf";
        /// <summary>
        /// Despite its name, ItalicTextStyle loads this medium-italic file.
        /// </summary>
        public const string MontserratItalicFont = "Montserrat-MediumItalic.ttf";

        public const float TextStyleTextSize = 15f;
        /// <summary>
        /// TextStyleTextSize2 and TextStyleTextSize3 have the same value.
        /// </summary>
        public const float TextStyleTextSize2 = 8.3f;
        public const float TextStyleTextSize3 = 8.3f;
        public const float TextStyleTextSize4 = 16.7f;
        public const float TextStyleTextSize5 = 11.7f;


        public static Typeface RegularTextStyle(AssetManager assets)
        {
            return Typeface.CreateFromAsset(assets, MontserratRegularFont);
        }

        public static Typeface SemiBoldTextStyle(AssetManager assets)
        {
            return Typeface.CreateFromAsset(assets, MontserratSemiBoldFont);
        }

        public static Typeface MediumTextStyle(AssetManager assets)
        {
            return Typeface.CreateFromAsset(assets, MontserratMediumFont);
        }

        public static Typeface BoldTextStyle(AssetManager assets)
        {
            return Typeface.CreateFromAsset(assets, MontserratBoldFont);
        }

        public static Typeface ItalicTextStyle(AssetManager assets)
        {
            return Typeface.CreateFromAsset(assets, MontserratItalicFont);
        }
    }
}
