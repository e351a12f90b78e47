// Stands in for Android.Appwidget (AppWidgetProvider, AppWidgetManager): the launcher's home-screen widget host.
// The device runner plays the launcher: it calls OnUpdate and reads the views that UpdateAppWidget received.
using System.Collections.Generic;
using Android.Content;
using Android.Widget;

namespace Android.Appwidget
{
    public class AppWidgetProvider : Java.Lang.Object
    {
        public virtual void OnUpdate(Context context, AppWidgetManager appWidgetManager, int[] appWidgetIds) { }
        public virtual void OnReceive(Context context, Intent intent) { }
    }

    public class AppWidgetManager : Java.Lang.Object
    {
        public const string ActionAppwidgetUpdate = "android.appwidget.action.APPWIDGET_UPDATE";
        public const string ExtraAppwidgetIds = "appWidgetIds";
        static AppWidgetManager _Instance;

        // What the launcher shows: the views pushed per widget id.
        public Dictionary<int, RemoteViews> Widgets { get; } = new Dictionary<int, RemoteViews>();

        public static AppWidgetManager GetInstance(Context context) => _Instance ??= new AppWidgetManager();

        public void UpdateAppWidget(int appWidgetId, RemoteViews views) => Widgets[appWidgetId] = views;

        // The launcher (the device) asks the list's factory again (OnDataSetChanged) on each look at the widget.
        public void NotifyAppWidgetViewDataChanged(int[] appWidgetIds, int viewId) { }
    }
}
