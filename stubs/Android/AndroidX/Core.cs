// Stand-in for AndroidX.Core (AndroidX binding): permission checks (all granted), compat helpers and the notification builder.
using Android.Content;
using Android.Content.PM;

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        /// <summary>
        /// Every permission counts as granted here, so permission-request paths never run; on
        /// Android the result is Denied until the user grants the permission.
        /// </summary>
        public static Permission CheckSelfPermission(Context context, string permission) => Permission.Granted;
        public static Android.Graphics.Drawables.Drawable GetDrawable(Context context, int id) => context.GetDrawable(id);
        public static int GetColor(Context context, int id) => context.Resources.GetColor(id);
        public static Android.Content.Res.ColorStateList GetColorStateList(Context context, int id) => new(new Android.Graphics.Color(context.Resources.GetColor(id)));
    }
}

namespace AndroidX.Core.App
{
    public class NotificationCompat : Java.Lang.Object
    {
        /// <summary>Builds the notification NotificationManager.Notify shows.</summary>
        public class Builder : Java.Lang.Object
        {
            readonly string channelId;
            string title, text;
            bool autoCancel;
            Android.App.PendingIntent contentIntent;
            public Builder(Context context, string channelId) { this.channelId = channelId; }
            public Builder SetSmallIcon(int icon) => this;
            public Builder SetContentTitle(string title) { this.title = title; return this; }
            public Builder SetContentText(string text) { this.text = text; return this; }
            public Builder SetAutoCancel(bool autoCancel) { this.autoCancel = autoCancel; return this; }
            public Builder SetContentIntent(Android.App.PendingIntent intent) { contentIntent = intent; return this; }
            public Android.App.Notification Build() => new() { ChannelId = channelId, Title = title, Text = text, AutoCancel = autoCancel, ContentIntent = contentIntent };
        }
    }
}
