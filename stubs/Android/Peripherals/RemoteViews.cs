// Stands in for Android.Widget.RemoteViews and RemoteViewsService (+ IRemoteViewsFactory): views built for
// another process (the launcher), kept as the state set on them, which the device runner reads.
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;

namespace Android.Widget
{
    public class RemoteViews : Java.Lang.Object
    {
        public int LayoutId { get; }
        public Dictionary<int, string> Texts { get; } = new Dictionary<int, string>();
        public Dictionary<int, ViewStates> Visibility { get; } = new Dictionary<int, ViewStates>();
        public Dictionary<int, string> Images { get; } = new Dictionary<int, string>();
        public Dictionary<int, PendingIntent> ClickIntents { get; } = new Dictionary<int, PendingIntent>();
        public Dictionary<int, PendingIntent> IntentTemplates { get; } = new Dictionary<int, PendingIntent>();
        public Dictionary<int, Intent> FillInIntents { get; } = new Dictionary<int, Intent>();
        public Dictionary<int, Intent> RemoteAdapters { get; } = new Dictionary<int, Intent>();

        /// <summary>
        /// The package name is ignored; Android inflates layoutId from that package's resources.
        /// </summary>
        public RemoteViews(string packageName, int layoutId) { LayoutId = layoutId; }

        public void SetTextViewText(int viewId, string text) => Texts[viewId] = text;
        public void SetViewVisibility(int viewId, ViewStates visibility) => Visibility[viewId] = visibility;
        /// <summary>
        /// Keeps only the bitmap's source string, where Android sends the bitmap itself to the
        /// launcher.
        /// </summary>
        public void SetImageViewBitmap(int viewId, Bitmap bitmap) => Images[viewId] = bitmap?.Source;
        public void SetImageViewResource(int viewId, int srcId) => Images[viewId] = Android.Host.ResTable.Name(srcId);
        public void SetOnClickPendingIntent(int viewId, PendingIntent pendingIntent) => ClickIntents[viewId] = pendingIntent;
        public void SetPendingIntentTemplate(int viewId, PendingIntent pendingIntentTemplate) => IntentTemplates[viewId] = pendingIntentTemplate;
        public void SetOnClickFillInIntent(int viewId, Intent fillInIntent) => FillInIntents[viewId] = fillInIntent;
        public void SetRemoteAdapter(int viewId, Intent intent) => RemoteAdapters[viewId] = intent;
    }

    public abstract class RemoteViewsService : Service
    {
        public abstract IRemoteViewsFactory OnGetViewFactory(Intent intent);

        public interface IRemoteViewsFactory
        {
            int Count { get; }
            bool HasStableIds { get; }
            RemoteViews LoadingView { get; }
            int ViewTypeCount { get; }
            long GetItemId(int position);
            RemoteViews GetViewAt(int position);
            void OnCreate();
            void OnDataSetChanged();
            void OnDestroy();
        }
    }
}
