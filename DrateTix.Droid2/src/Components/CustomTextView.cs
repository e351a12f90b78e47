/*
 * Extension methods that style TextViews with the app's fonts, sizes and colours, and that turn
 * taps on post cells and tag labels into navigation. The PostCell Init methods write an id into a
 * view's Tag, and the click handlers parse it back. InitPostCell_Title may store a post id, and
 * InitPostCell_TagTextView stores a tag id. An id of 0 or one that fails to parse makes a handler
 * do nothing. An exception shows the general error toast and is tracked.
 */
using Android.Widget;
using Android.Graphics;
using DrateTix.Core.Utils;
using DrateTix.Droid2.Utils;
using KBSuite.ApiMobileDTO;
using System;
using Android.Content.Res;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace DrateTix.Droid2.Components
{
    public static class CustomTextView
    {
        //No Upper Case default is false, 15 font size and WarmGrey, Medium FontStyle default are options
        public static void InitCustomTextView(this TextView textView, AssetManager assets, string text, bool? noUpperCase = false,
            float textSize = 15, string textColor = null, string fontName = null)
        {
            if (!string.IsNullOrWhiteSpace(text))
            {
                textView.Text = noUpperCase.HasValue && noUpperCase.Value ? text : text.ToUpper();
            }
            else
            {
                textView.Text = "";
            }
            
            //Font style
            if (string.IsNullOrWhiteSpace(fontName))
            {
                textView.Typeface = Fonts.MediumTextStyle(assets);
            }
            else
            {
                textView.Typeface = Typeface.CreateFromAsset(assets, fontName);
            }

            textView.TextSize = textSize;
            textView.SetTextColor(string.IsNullOrWhiteSpace(textColor) ? Colors.WarmGrey : Colors.FromHex(textColor));
        }
        /// <summary>
        /// Fixed style: the regular font at size 10 in PaleRed.
        /// </summary>
        public static void InitSignUpErrorMessageTextView(this TextView textView, AssetManager asset, string text)
        {
            textView.Text = text;
            textView.Typeface = Fonts.RegularTextStyle(asset);
            textView.TextSize = 10;
            textView.SetTextColor(Colors.PaleRed);
        }

        /// <summary>
        /// Fixed style: the semi-bold font at size 8.3 in White.
        /// </summary>
        public static void InitNotificationBadgeTextView(this TextView textView, AssetManager asset, string text)
        {
            textView.Text = text;
            textView.Typeface = Fonts.SemiBoldTextStyle(asset);
            textView.TextSize = 8.3f;
            textView.SetTextColor(Colors.White);
        }

        /// <summary>
        /// Shows the tag label upper-cased, tints its background with the primary colour and stores
        /// the id for OnClickTagTextView. A null tag gives empty text and the id 0, which a tap
        /// ignores.
        /// </summary>
        public static void InitPostCell_TagTextView(this TextView textView, AssetManager assets, PostSubData tag)
        {
            textView.Text = tag == null || string.IsNullOrWhiteSpace(tag.Label) ? string.Empty : tag.Label.ToUpper();
            textView.Typeface = Fonts.SemiBoldTextStyle(assets);
            textView.TextSize = 8;
            // The filter changes the view's own background drawable. SrcAtop paints the Primary
            // colour over the drawable's visible pixels.
            var drawable = textView.Background;
            drawable.SetColorFilter(new Android.Graphics.PorterDuffColorFilter(Colors.Primary, Android.Graphics.PorterDuff.Mode.SrcAtop));
            textView.Visibility = Android.Views.ViewStates.Visible;
            textView.Tag = tag?.Id ?? 0;

        }

        /// <summary>
        /// The text comes from Date.ToHumanDate with its flag set to true. The text colour is left
        /// unchanged.
        /// </summary>
        public static void InitPostCell_DateTime(this TextView textView, DateTime date, AssetManager assets)
        {
            textView.Text = Date.ToHumanDate(date, true);
            textView.Typeface = Fonts.BoldTextStyle(assets);
            textView.TextSize = 7;
        }

        public static void InitPostCell_Title(this TextView textView, string title, AssetManager assets, int? id = null)
        {
            textView.Text = title;
            textView.Typeface = Fonts.MediumTextStyle(assets);
            textView.TextSize = 14;
            // The Tag is set only when an id is given, so a call without an id keeps any Tag the
            // view already had.
            if (id != null) textView.Tag = id.Value;
        }

        //On Post Cell click listener
        public static void OnClickPostCell(this Android.Views.View view, MainActivity mainActivity)
        {
            try
            {
                // For example, a Tag of 42 opens PostFragment for post 42. A null Tag throws here
                // and ends in the error toast.
                int.TryParse(view.Tag.ToString(), out int postId);

                if (postId != 0)
                {
                    Fragment frag = new Fragments.PostFragment(mainActivity, postId);
                    mainActivity.NavigateToFragment(frag, "PostFragment");
                }
            }
            catch (Exception ex)
            {
                Android.Widget.Toast.MakeText(mainActivity, Core.Translations.Texts.GeneralError, Android.Widget.ToastLength.Long)
                             .Show();
                AppCenterHelper.TrackError("CustomTextView", "OnClickPostCell", ex, null);
            }
        }

        public static void OnClickTagTextView(this TextView tagTxtView, MainActivity mainActivity)
        {
            try
            {
                // The Tag holds the tag id set by InitPostCell_TagTextView. A value of 0 or one
                // that fails to parse does nothing.
                int.TryParse(tagTxtView.Tag.ToString(), out int menuItemId);

                if (menuItemId != 0)
                {
                    // Rebuilds a tag menu item from the cell's id and its displayed, upper-cased
                    // label.
                    var menuItem = new MenuItem()
                    {
                        Id = menuItemId,
                        Label = tagTxtView.Text,
                        Type = eMenuItemType.Tag,
                    };
                    // The second argument is the name NavigateToFragment receives for this
                    // fragment.
                    Fragment frag = new Fragments.MenuItemResultFragment(mainActivity, menuItem);
                    mainActivity.NavigateToFragment(frag, "MenuItemResultFragment");
                }
            }
            catch (Exception ex)
            {
                AppCenterHelper.TrackError("CustomTextView", "OnClickTagTextView", ex, null);
                Android.Widget.Toast.MakeText(mainActivity, Core.Translations.Texts.GeneralError, Android.Widget.ToastLength.Long)
                             .Show();
            }
        }
    }
}
