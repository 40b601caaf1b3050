using System;
using Android.App;
using Android.Content;
using AndroidX.Core.App;
using Firebase.Messaging;
using LORRADEX.CoreShared.Utils;

namespace LorbeVo
{
    /// <summary>
    /// Firebase's push token and messages. The token goes where the push hub registration reads it;
    /// a message becomes a notification, on the channel of its type (SplashActivity makes the
    /// channels), whose tap hands PUSH_Data_Type and PUSH_Data_Id to MainActivity.ShowPush.
    /// </summary>
    [Service(Exported = false)]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class MessagingService : FirebaseMessagingService
    {
        public override void OnNewToken(string token)
        {
            AppPreferences.DeviceToken = token;
            PushNotificationsManager.Register(this);
        }

        public override void OnMessageReceived(RemoteMessage message)
        {
            message.Data.TryGetValue("PUSH_Data_Type", out string type);
            message.Data.TryGetValue("PUSH_Data_Id", out string id);
            Intent intent = new Intent(this, typeof(MainActivity)).AddFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop)
                .PutExtra("PUSH_Data_Type", type).PutExtra("PUSH_Data_Id", id);
            string channel = type == "card" ? "travelcard" : type == "LorradexInforma" ? "atminforma" : type == "Infotraffico" ? "infotraffico" : "alert";
            // Each notification its own request code, so that one tap does not open another's push.
            int notificationId = Environment.TickCount;
            Notification notification = new NotificationCompat.Builder(this, "it.lorradex.appmobile." + channel)
                .SetSmallIcon(Resource.Drawable.ic_notification_home)
                .SetContentTitle(message.GetNotification()?.Title)
                .SetContentText(message.GetNotification()?.Body)
                .SetAutoCancel(true)
                .SetContentIntent(PendingIntent.GetActivity(this, notificationId, intent, PendingIntentFlags.OneShot))
                .Build();
            ((NotificationManager)GetSystemService(NotificationService)).Notify(notificationId, notification);
        }
    }
}
