// Stands in for AndroidX.Core: NotificationManagerCompat (the system setting that allows the app's
// notifications: HostState.NotificationsAllowed), ContextCompat and FileProvider.
using Android.Content;
using Android.Graphics.Drawables;
using Android.Host;

namespace AndroidX.Core.App
{
    public class NotificationManagerCompat : Java.Lang.Object
    {
        public static NotificationManagerCompat From(Context context) => new NotificationManagerCompat();

        public bool AreNotificationsEnabled() => HostState.NotificationsAllowed;
    }
}

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        public static Drawable GetDrawable(Context context, int id) => context.GetDrawable(id);
    }

    public class FileProvider : Java.Lang.Object
    {
        // The file's own uri: the stand-in has no content resolver, so Uri.Path is the file's absolute path.
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file)
            => Android.Net.Uri.FromFile(file);
    }
}
