// Stands in for Glide (Bumptech.Glide; Com.Bumptech.Glide only named in usings): Load(x)...Into(view) sets
// the ImageView's source to the url or file loaded, or to the error resource when a file does not exist.
using Android.Content;
using Android.Widget;

namespace Bumptech.Glide
{
    public static class Glide
    {
        public static RequestManager With(Context context) => new RequestManager();
    }

    public class RequestManager : Java.Lang.Object
    {
        public RequestBuilder Load(object model) => new RequestBuilder(model);
    }

    public class RequestBuilder : Java.Lang.Object
    {
        readonly object _Model;
        int? _Error;

        public RequestBuilder(object model) { _Model = model; }

        public RequestBuilder Error(int resourceId) { _Error = resourceId; return this; }
        public RequestBuilder Placeholder(int resourceId) => this;
        public RequestBuilder FitCenter() => this;
        public RequestBuilder CenterInside() => this;
        public RequestBuilder CenterCrop() => this;

        public void Into(ImageView view)
        {
            if (_Model is int res)
                view.SetImageResource(res);
            else if (_Model is Java.IO.File file && !file.Exists() && _Error.HasValue)
                view.SetImageResource(_Error.Value);
            else
                view.Source = _Model is Java.IO.File f ? f.AbsolutePath : _Model?.ToString();
        }
    }
}

namespace Com.Bumptech.Glide { internal static class NamespaceOnly { } }
namespace Com.Bumptech.Glide.Request { internal static class NamespaceOnly { } }
