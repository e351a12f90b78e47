/*
 * Shows a bottom sheet with Share and Close actions for one post. NewInstance stores the title,
 * header text and URL in the arguments bundle that the properties read back, and OnCreateView
 * wires the two buttons.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Google.Android.Material.BottomSheet;
using DrateTix.Droid2.Components;
using DrateTix.Core.Translations;
using Xamarin.Essentials;

namespace DrateTix.Droid2.Utils
{
    /// <summary>
    /// Post data is kept in the fragment's arguments, which the system gives back when it recreates
    /// the sheet; the assets come from the context the sheet is attached to.
    /// </summary>
    public class PostShareBottomDialog : BottomSheetDialogFragment
    {
        string PostTitle => Arguments.GetString(nameof(PostTitle));
        string PostHeaderText => Arguments.GetString(nameof(PostHeaderText));
        string PostUrl => Arguments.GetString(nameof(PostUrl));
        public static PostShareBottomDialog NewInstance(string postTitle, string postHeaderText, string postUrl, Context context)
        {
            Bundle args = new Bundle();
            args.PutString(nameof(PostTitle), postTitle);
            args.PutString(nameof(PostHeaderText), postHeaderText);
            args.PutString(nameof(PostUrl), postUrl);

            return new PostShareBottomDialog { Arguments = args };
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.post_share_menu, container, false);

            var shareText = view.FindViewById<TextView>(Resource.Id.btnShareText);
            CustomTextView.InitCustomTextView(shareText, Context.Assets, Texts.Share, true, 15f, Colors.WhiteColorCode);
            // The sheet closes first, then the system share sheet opens with the header text and
            // URL. The title is passed as both the share title and the subject.
            shareText.Click += async (sender, e) =>
             {
                 Dismiss();
                 await Share.RequestAsync(new ShareTextRequest
                 {
                     Title = PostTitle,
                     Text = PostHeaderText,
                     Uri = PostUrl,
                     Subject = PostTitle
                 });
             };

            var closeText = view.FindViewById<TextView>(Resource.Id.btnCloseText);
            CustomTextView.InitCustomTextView(closeText, Context.Assets, Texts.Close, true, 15f, Colors.WhiteColorCode);
            // Close only dismisses the sheet.
            closeText.Click += (sender, e) => { Dismiss(); };

            return view;
        }
    }
}
