/*
 * Styles an EditText: it sets the hint with a greyish hint colour, uses the regular font unless a
 * font asset is named, and makes the text black unless a hex colour is given.
 */
using Android.Content.Res;
using Android.Graphics;
using Android.Widget;
using DrateTix.Core.Utils;
using DrateTix.Droid2.Utils;

namespace DrateTix.Droid2.Components
{
    public static class CustomEditText
    {
        public static void InitCustomEditText(this EditText editText, AssetManager assets, string hint = "", float fontSize = 15, string textColor = null, string fontName = null)
        {
            editText.Hint = hint;
            editText.SetHintTextColor(Colors.Greyish);
            if (string.IsNullOrWhiteSpace(fontName))
            {
                editText.Typeface = Fonts.RegularTextStyle(assets);
            }
            else
            {
                editText.Typeface = Typeface.CreateFromAsset(assets, fontName);
            }
            editText.TextSize = fontSize;
            editText.SetTextColor(string.IsNullOrWhiteSpace(textColor) ? Colors.Black : Colors.FromHex(textColor));
        }
    }
}
