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
    /// Post data and the context are kept in static fields rather than fragment arguments, so a new
    /// NewInstance call overwrites those of any dialog still open.
    /// </summary>
    public class PostShareBottomDialog : BottomSheetDialogFragment
    {
        public static string PostTitle;
        public static string PostHeaderText;
        public static string PostUrl;
        public static Context MenuContext;
        public static PostShareBottomDialog NewInstance(string postTitle, string postHeaderText, string postUrl, Context context)
        {
            PostTitle = postTitle;
            PostHeaderText = postHeaderText;
            PostUrl = postUrl;
            MenuContext = context;

            return new PostShareBottomDialog();
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.post_share_menu, container, false);

            var shareText = view.FindViewById<TextView>(Resource.Id.btnShareText);
            CustomTextView.InitCustomTextView(shareText, MenuContext.Assets, Texts.Share, true, 15f, "#ffffff");
            shareText.Click += async (c, d) =>
             {
                 // The sheet is dismissed before the system share sheet opens, so it isn't left
                 // behind it.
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
            CustomTextView.InitCustomTextView(closeText, MenuContext.Assets, Texts.Close, true, 15f, "#ffffff");
            closeText.Click += (c, d) => { Dismiss(); };

            return view;
        }
    }
}
