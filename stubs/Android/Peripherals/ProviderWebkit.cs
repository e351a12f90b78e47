// Stands in for Android.Provider.MediaStore (the camera and gallery intents' names) and Android.Webkit.WebView
// (a view that holds the html it was given; the device prints it as text).
using Android.Content;
using Android.Views;

namespace Android.Provider
{
    public static class MediaStore
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
        public const string ActionVideoCapture = "android.media.action.VIDEO_CAPTURE";
        public const string ExtraOutput = "output";

        public static class Images
        {
            public static class Media
            {
                public static Android.Net.Uri ExternalContentUri => Android.Net.Uri.Parse("content://media/external/images/media");
            }
        }
    }
}

namespace Android.Webkit
{
    public class WebView : View
    {
        public WebView(Context context) : base(context) { }

        public WebSettings Settings { get; } = new WebSettings();
        public string Data { get; private set; }

        public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl)
            => Data = data;
    }

    public class WebSettings : Java.Lang.Object
    {
        public bool JavaScriptEnabled { get; set; }
    }
}
