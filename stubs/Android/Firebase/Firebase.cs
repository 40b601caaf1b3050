// Stand-in for the Firebase bindings (app, analytics, messaging): calls are recorded on the device.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;

namespace Firebase
{
    public class FirebaseApp : Java.Lang.Object
    {
        public static FirebaseApp InitializeApp(Context context) { Device.Record("FirebaseApp.InitializeApp"); return new FirebaseApp(); }
    }
}

namespace Firebase.Analytics
{
    public class FirebaseAnalytics : Java.Lang.Object
    {
        static readonly FirebaseAnalytics instance = new FirebaseAnalytics();
        public static FirebaseAnalytics GetInstance(Context context) => instance;
        public void LogEvent(string name, Bundle parameters) => Device.Record("Firebase.LogEvent " + name + " " + parameters);
        public void SetCurrentScreen(Activity activity, string screenName, string screenClassOverride) => Device.Record("Firebase.SetCurrentScreen " + screenName);
        public void SetAnalyticsCollectionEnabled(bool enabled) => Device.Record("Firebase.SetAnalyticsCollectionEnabled " + enabled);
    }
}

namespace Firebase.Messaging
{
    public class FirebaseMessagingService : Android.App.Service
    {
        public virtual void OnNewToken(string token) { }
        public virtual void OnMessageReceived(RemoteMessage message) { }
    }

    /// <summary>A push message: its data and the notification part (title, body).</summary>
    public class RemoteMessage : Java.Lang.Object
    {
        readonly Notification notification;
        public RemoteMessage(IDictionary<string, string> data, string title = null, string body = null)
        {
            Data = data;
            notification = title == null && body == null ? null : new Notification { Title = title, Body = body };
        }
        public IDictionary<string, string> Data { get; }
        public Notification GetNotification() => notification;
        public class Notification : Java.Lang.Object
        {
            public string Title { get; init; }
            public string Body { get; init; }
        }
    }
}

namespace Android.App
{
    public static partial class Device
    {
        /// <summary>The app's messaging services (subclasses of FirebaseMessagingService), as Firebase starts them.</summary>
        static IEnumerable<Firebase.Messaging.FirebaseMessagingService> MessagingServices() =>
            App.GetTypes().Where(t => typeof(Firebase.Messaging.FirebaseMessagingService).IsAssignableFrom(t) && !t.IsAbstract)
                .Select(t => (Firebase.Messaging.FirebaseMessagingService)Activator.CreateInstance(t));

        /// <summary>Firebase hands a push message to the app's messaging service.</summary>
        public static void DeliverPush(Firebase.Messaging.RemoteMessage message)
        {
            // Each message reaches OnMessageReceived on a new instance of every concrete subclass,
            // even when it has a notification part; real Firebase shows such a message in the
            // system tray instead while the app is in the background.
            foreach (var s in MessagingServices()) s.OnMessageReceived(message);
        }
    }
}
