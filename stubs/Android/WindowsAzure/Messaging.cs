// Stand-in for the Azure Notification Hubs binding (WindowsAzure.Messaging): registrations are recorded.
using Android.App;
using Android.Content;

namespace WindowsAzure.Messaging
{
    public class Registration : Java.Lang.Object
    {
        public string RegistrationId { get; init; }
        public string[] Tags { get; init; }
    }

    public class NotificationHub : Java.Lang.Object
    {
        readonly string hub;
        public NotificationHub(string notificationHubPath, string connectionString, Context context) { hub = notificationHubPath; }
        public void UnregisterAll(string pnsHandle) => Device.Record("NotificationHub.UnregisterAll " + hub + " " + pnsHandle);
        public Registration Register(string pnsHandle, params string[] tags)
        {
            Device.Record("NotificationHub.Register " + hub + " " + pnsHandle + " [" + string.Join(",", tags) + "]");
            // The registration id is built from the handle here, with no call to the hub; the
            // connection string is never used.
            return new Registration { RegistrationId = "reg-" + pnsHandle, Tags = tags };
        }
    }
}
