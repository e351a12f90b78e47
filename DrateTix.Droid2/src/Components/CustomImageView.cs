/*
 * Loads an image URL into an ImageView with Glide, after passing it through IPFiltering.CheckURL.
 */
using Android.Graphics;
using Android.Widget;
using Bumptech.Glide;
using DrateTix.Core.Utils;
using Uri = Android.Net.Uri;

namespace DrateTix.Droid2.Components
{
    public static class CustomImageView
    {
        /// <summary>
        /// The placeholder shows while the image loads and again if it fails. A null or blank
        /// result from CheckURL loads the placeholder drawable itself. Any exception is tracked and
        /// swallowed, so the view keeps whatever it showed before.
        /// </summary>
        public static void InitCustomImageView(this ImageView imageView, string postImageUrl, int placeHolder = Resource.Drawable.default_placeholder_square_small, bool centerCrop = true)
        {
            try
            {
                var thumbnailUrl = IPFiltering.CheckURL(postImageUrl);

                if (!string.IsNullOrWhiteSpace(thumbnailUrl))
                {
                    // centerCrop chooses CenterCrop over CenterInside. Glide keeps only the last
                    // of these transformations, so no other one follows.
                    if (centerCrop)
                    {
                        Glide.With(imageView.Context)
                            .Load(Uri.Parse(thumbnailUrl))
                            .Placeholder(placeHolder)
                            .Error(placeHolder)
                            .CenterCrop()
                            .Into(imageView);
                    }
                    else
                    {
                        Glide.With(imageView.Context)
                            .Load(Uri.Parse(thumbnailUrl))
                            .Placeholder(placeHolder)
                            .Error(placeHolder)
                            .CenterInside()
                            .Into(imageView);
                    }
                }
                else
                {
                    Glide.With(imageView.Context)
                        .Load(placeHolder)
                        .Error(placeHolder)
                        .CenterCrop()
                        .FitCenter()
                        .Into(imageView);
                }

            }
            catch (System.Exception ex)
            {
                AppCenterHelper.TrackError("CustomImageView", "InitCustomImageView", ex, null);
            }
        }
    }
}
