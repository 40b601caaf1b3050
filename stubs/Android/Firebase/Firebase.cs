// Stand-in for the Firebase bindings (app, analytics, messaging): calls are recorded on the device.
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
    }
}
