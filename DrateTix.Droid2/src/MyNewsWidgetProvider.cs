/*
 * Drives a home screen widget that lists the first page of home posts. An update, whether from the
 * system or from a widget's refresh button, rebuilds each widget's header, logo, refresh and
 * launch click targets, and binds its list to WidgetMyNewsDataProvider. That service's
 * MyNewsRemoteFactory loads the posts when the list is told its data changed, then builds one row
 * per post. Each row's click merges the post id into a shared activity template, so taps open
 * ApplicationLaunchActivity. Whether the list or an error panel shows depends on connectivity and
 * on the launch state, which is read with a blocking call during each update.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using Android.App;
using Android.Appwidget;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using DrateTix.ViewModels;
using DrateTix.Core.Translations;
using KBSuite.ApiMobileDTO;
using DrateTix.Core.ViewModels;
using DrateTix.Core.Utils;
using DrateTix.Core.Helpers;

namespace DrateTix.Droid2
{
    /// <summary>
    /// Registered for the widget update broadcast, which both the system schedule and the refresh
    /// button send; the provider metadata resource defines the widget.
    /// </summary>
    [BroadcastReceiver(Label = "@string/app_name", Exported = true)]
    [IntentFilter(new string[] { AppWidgetManager.ActionAppwidgetUpdate })]
    [MetaData("android.appwidget.provider",
               Resource = "@xml/widget_my_news_provider")]
    public class MyNewsWidgetProvider : AppWidgetProvider
    {
        public override void OnUpdate(Context context, AppWidgetManager appWidgetManager, int[] appWidgetIds)
        {
            base.OnUpdate(context, appWidgetManager, appWidgetIds);

            // Makes the collection bound to empty_view call OnDataSetChanged on its factory, so
            // each update fetches the posts again before the rows are rebuilt.
            appWidgetManager.NotifyAppWidgetViewDataChanged(appWidgetIds, Resource.Id.empty_view);

            foreach (int appWidgetId in appWidgetIds)
            {

                UpdateAppWidget(appWidgetId, context, appWidgetManager);

            }


        }
        private void UpdateAppWidget(int widgetId, Context context, AppWidgetManager appWidgetManager)
        {
            var views = new RemoteViews(context.PackageName, Resource.Layout.my_news_widget);

            // An empty or blank platform name falls back to the fixed text KB Platform.
            string platformName = string.IsNullOrWhiteSpace(Settings.PlatformName) ? "KB Platform" : Settings.PlatformName;
           
            views.SetTextViewText(Resource.Id.news_widget_header_title, platformName);

            try
            {
                // logo_color.png is the setting's default value and maps to the bundled drawable.
                // Any other value is read as a local file path, and a file that doesn't decode to
                // a bitmap leaves the image unchanged.
                if (Settings.ColorLogoUrl != "logo_color.png")
                {
                    var imageBitmap = Android.Graphics.BitmapFactory.DecodeFile(Settings.ColorLogoUrl);
                    if (imageBitmap != null)
                        views.SetImageViewBitmap(Resource.Id.logo_widget, imageBitmap);
                }
                else
                    views.SetImageViewResource(Resource.Id.logo_widget, Resource.Drawable.misc_logo);
            }
            catch (Exception)
            {

            }

            Intent intentService = new Intent(context, typeof(WidgetMyNewsDataProvider));
            intentService.SetPackage(context.PackageName);
            
            intentService.PutExtra("appWidgetId", widgetId);
            // Intent equality ignores extras, so the intent is turned into a URI and set as its
            // own data. This makes each widget's intent distinct and gives each widget its own
            // factory instead of a shared one.
            intentService.SetData(Android.Net.Uri.Parse(intentService.ToUri(Android.Content.IntentUriType.AndroidAppScheme)));
            views.SetRemoteAdapter(Resource.Id.empty_view, intentService);

            // Runs after the adapter is set and before the views are pushed, so the visibility it
            // picks goes out in the same update.
            SetWidgetState(views, context);
            
            // Mutable, so that each row's fill-in intent (its post id) is merged into the template.
            var popupIntent = new Intent(context, typeof(ApplicationLaunchActivity));
            PendingIntent pendingPopupIntent = PendingIntent.GetActivity(context, 0, popupIntent, PendingIntentFlags.Mutable | PendingIntentFlags.UpdateCurrent);
            views.SetPendingIntentTemplate(Resource.Id.empty_view, pendingPopupIntent);

            Intent intentUpdate = new Intent(context, typeof(MyNewsWidgetProvider));
            intentUpdate.SetAction(AppWidgetManager.ActionAppwidgetUpdate);
            // The refresh button sends an update broadcast for this widget only, handled in
            // OnReceive. The widget id as request code keeps one pending intent per widget, which
            // UpdateCurrent would otherwise overwrite with the last widget's id.
            intentUpdate.PutExtra(AppWidgetManager.ExtraAppwidgetIds, new int[] { widgetId });

            var refreshPendingIntent = PendingIntent.GetBroadcast(context, widgetId, intentUpdate, PendingIntentFlags.Immutable | PendingIntentFlags.UpdateCurrent);
            views.SetOnClickPendingIntent(Resource.Id.btn_news_header_refresh, refreshPendingIntent);

            appWidgetManager.UpdateAppWidget(widgetId, views);
        }

        public override void OnReceive(Context context, Intent intent)
        {
            base.OnReceive(context, intent);

            // Only the update action is handled here. The ids come from the extras, so a refresh
            // tap, which carries one id, rebuilds just that widget, and a broadcast without ids is
            // skipped.
            if (intent.Action.Equals(AppWidgetManager.ActionAppwidgetUpdate))
            {
                var appWidgetIds = intent.Extras?.GetIntArray(AppWidgetManager.ExtraAppwidgetIds);
                if (appWidgetIds != null && appWidgetIds.Length > 0)
                    this.OnUpdate(context, AppWidgetManager.GetInstance(context), appWidgetIds);
            }
        }

        public void SetWidgetState(RemoteViews remoteViews, Context context)
        {
            MainViewModel.eApplicationLaunchState state = MainViewModel.eApplicationLaunchState.CONNECTED_MODE_UPGRADABLE;
            // Blocks the calling thread until the launch state is read; the initial value is
            // replaced by that result.
            Task.Run(async () =>
            {
                state = await MainViewModel.GetApplciationLaunchState(true);
            }).Wait();

            Intent actvityIntent = new Intent(context, typeof(ApplicationLaunchActivity));
            // Tapping the header title, and the error panel when it is shown, opens
            // ApplicationLaunchActivity.
            PendingIntent actvityPendingIntent = PendingIntent.GetActivity(context, 0, actvityIntent, PendingIntentFlags.Immutable);
            remoteViews.SetOnClickPendingIntent(Resource.Id.news_widget_header_title, actvityPendingIntent);

            // The list shows only when a connection exists and the state is
            // CONNECTED_MODE_UPGRADABLE. No connection or any other state hides the list and shows
            // the general error text instead.
            if (!ConnectivityTest.CheckConnection() || state != MainViewModel.eApplicationLaunchState.CONNECTED_MODE_UPGRADABLE)
            {
                remoteViews.SetTextViewText(Resource.Id.error_text, Texts.GeneralError);
                remoteViews.SetViewVisibility(Resource.Id.empty_view, ViewStates.Gone);
                remoteViews.SetViewVisibility(Resource.Id.widget_error_layout, ViewStates.Visible);
                remoteViews.SetOnClickPendingIntent(Resource.Id.widget_error_layout, actvityPendingIntent);
            }else
            {
                remoteViews.SetViewVisibility(Resource.Id.empty_view, ViewStates.Visible);
                remoteViews.SetViewVisibility(Resource.Id.widget_error_layout, ViewStates.Gone);
            }
        }
    }

    [Service(Permission = "android.permission.BIND_REMOTEVIEWS")]
    public class WidgetMyNewsDataProvider : RemoteViewsService
    {
        public override IRemoteViewsFactory OnGetViewFactory(Intent intent)
        {
            return new MyNewsRemoteFactory(this.ApplicationContext);
        }
    }

    public class MyNewsRemoteFactory : Java.Lang.Object, RemoteViewsService.IRemoteViewsFactory
    {
        Context context;
        List<PostListItem> listItemList = new List<PostListItem>();

        public MyNewsRemoteFactory(Context contextNew)
        {
            context = contextNew;
        }

        /// <summary>
        /// Fetches page 1 of the HomeMain filter with empty search criteria. If the call fails, the
        /// list is left empty, so Count becomes 0 and the widget shows no rows.
        /// </summary>
        public async Task PopulateListItem()
        {
            listItemList = new List<PostListItem>();
            try
            {
                PostList postList = (await PostListViewModel.GetPostList(null, ePostListFilter.HomeMain, new SearchCriterium(), 1, ConnectivityTest.CheckConnection(), true));
                listItemList.AddRange(postList.Items);
            }
            catch
            {
                listItemList.Clear();
            }
        }

        public int Count
        {
            get
            {
                return listItemList.Count;
            }
        }

        /// <summary>
        /// Row ids are the row positions.
        /// </summary>
        public long GetItemId(int position)
        {
            return position;
        }

        public RemoteViews GetViewAt(int position)
        {
            var rv = new RemoteViews(context.PackageName, Resource.Layout.my_news_widget_item);
            try
            {
                // A position beyond the list throws here; the error is logged and the row layout
                // is returned without its texts.
                PostListItem currentItem = listItemList[position];

                rv.SetTextViewText(Resource.Id.post_item_publish_datetime, currentItem.PublicDate.ToHumanDate(true));
                rv.SetTextViewText(Resource.Id.post_item_titlte, currentItem.Title);
                

                // Rows with a header image show the image container and download the image right
                // away, on the thread asking for the row. Rows without one hide the container.
                if (!string.IsNullOrWhiteSpace(currentItem.HeaderImage))
                {
                    rv.SetViewVisibility(Resource.Id.post_item_container, ViewStates.Visible);
                    var imageBitmap = GetImageBitmapFromUrl(currentItem.HeaderImage);
                    if (imageBitmap != null)
                        rv.SetImageViewBitmap(Resource.Id.post_item_image, imageBitmap);
                }
                else
                {
                    rv.SetViewVisibility(Resource.Id.post_item_container, ViewStates.Gone);
                }
                

                // The post id in this intent is merged into the template set on empty_view, so
                // tapping the title, date or image opens the launch activity with that post's id.
                Intent fillInIntent = new Intent();
                fillInIntent.PutExtra("postId", currentItem.Id);
                rv.SetOnClickFillInIntent(Resource.Id.post_item_titlte, fillInIntent);
                rv.SetOnClickFillInIntent(Resource.Id.post_item_publish_datetime, fillInIntent);
                rv.SetOnClickFillInIntent(Resource.Id.post_item_image, fillInIntent);


            }
            catch (Exception ex)
            {
                AppCenterHelper.TrackError("MyNewsWidgetProvider", "GetViewAt", ex);
            }

            return rv;
        }

        /// <summary>
        /// Downloads the bytes with WebClient and decodes them. An empty download, a decode failure
        /// or an exception all give null, and exceptions are logged.
        /// </summary>
        private Bitmap GetImageBitmapFromUrl(string url)
        {
            Bitmap imageBitmap = null;

            try
            {
                using (var webClient = new WebClient())
                {
                    var imageBytes = webClient.DownloadData(url);
                    if (imageBytes != null && imageBytes.Length > 0)
                    {
                        imageBitmap = Android.Graphics.BitmapFactory.DecodeByteArray(imageBytes, 0, imageBytes.Length);
                    }
                }
            }
            catch (Exception ex)
            {
                AppCenterHelper.TrackError("MyNewsWidgetProvider", "GetImageBitmapFromUrl", ex);
            }

            return imageBitmap;
        }

        public RemoteViews LoadingView
        {
            // Null makes the list use the system's default loading row.
            get { return null; }
        }

        public int ViewTypeCount
        {
            get { return 1; }
        }

        public bool HasStableIds
        {
            get { return true; }
        }

        public void OnCreate()
        {
            AppCenterHelper.TrackEvent("Create application widget", "MyNewsWidgetProvider", "OnCreate");
        }

        /// <summary>
        /// The system calls this off the main thread and expects the data to be ready on return, so
        /// the load is waited on before Count and GetViewAt are asked.
        /// </summary>
        public void OnDataSetChanged()
        {
            Task.Run(async () =>
            {
                await PopulateListItem();
            }).Wait();
        }

        public void OnDestroy()
        {
            AppCenterHelper.TrackEvent("Destroy application widget", "MyNewsWidgetProvider", "OnDestroy");
        }
    }
}
