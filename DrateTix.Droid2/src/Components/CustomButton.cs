/*
 * Styles a Button in one call. Blank text becomes empty, other text is upper-cased unless
 * upperCase is false, and the font is loaded from assets. The colour changes only when a hex value
 * is given.
 */
using Android.Content.Res;
using Android.Graphics;
using Android.Widget;
using DrateTix.Droid2.Utils;

namespace DrateTix.Droid2.Components
{
    public static class CustomButton
    {
        public static void InitCustomButton(this Button button, AssetManager assets, string text,
            string fontName = Fonts.MontserratMediumFont, float textSize = 15, string textColor = null, bool upperCase = true)
        {
            button.Text = string.IsNullOrWhiteSpace(text) ? string.Empty : upperCase ? text.ToUpper() : text;
            button.Typeface = Typeface.CreateFromAsset(assets, fontName);
            button.TextSize = textSize;

            if (!string.IsNullOrWhiteSpace(textColor))
            {
                button.SetTextColor(Colors.FromHex(textColor));
            }
        }
    }
}
