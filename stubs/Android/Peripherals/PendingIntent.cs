// Stands in for Android.App.PendingIntent: an intent handed to another process (the launcher) to send later.
// It holds the intent and its flags; the device runner sends it (starts the activity, or delivers the broadcast),
// merging a fill-in intent's extras only into a pending intent that is not immutable, as Android does.
using System;
using Android.Content;

namespace Android.App
{
    [Flags]
    public enum PendingIntentFlags
    {
        UpdateCurrent = 0x08000000,
        Immutable = 0x04000000,
        Mutable = 0x02000000,
    }

    public sealed class PendingIntent : Java.Lang.Object
    {
        public Context Context { get; private set; }
        public Intent Intent { get; private set; }
        public bool IsBroadcast { get; private set; }
        public PendingIntentFlags Flags { get; private set; }

        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
            => new PendingIntent { Context = context, Intent = intent, Flags = flags };

        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
            => new PendingIntent { Context = context, Intent = intent, IsBroadcast = true, Flags = flags };
    }
}
