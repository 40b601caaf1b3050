/*
 * Registers the device with an Azure Notification Hub under the tags the user has switched on. The
 * hub is built lazily from settings in SharedUtility and then cached. NotificationTags builds the
 * tag list for the current language and adds a per-user card tag. Register runs in the background,
 * drops every registration for the device token and registers again with the enabled tags.
 * ResetPushNotification switches every known tag off except the current language's alert tag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WindowsAzure.Messaging;
using Android.Content;
using Android.OS;
using LORRADEX.CoreShared.Utils;
using Org.Json;

namespace LORRADEX.CoreShared.Utils
{
    public static class PushNotificationsManager
    {
        private static NotificationHub _NotificaionHub;
        public static NotificationHub NotificationHub(Context context)
        {
            // A missing hub name or connection string yields null without caching anything, so a
            // later call can still build the hub once the settings are present.
            if (SharedUtility.Instance().PushConnectionStringListen == null || SharedUtility.Instance().PushNotificationHubName == null)
                return null;

            if (_NotificaionHub == null)
                _NotificaionHub = new NotificationHub(SharedUtility.Instance().PushNotificationHubName, SharedUtility.Instance().PushConnectionStringListen, context);

            return _NotificaionHub;
        }

        public static List<LORRADEX.CoreShared.Impostazioni> NotificationTags
        {
            get
            {
                // Any app language other than it uses the English tag list.
                var tags = AppPreferences.LanguageApp == "it" ? SharedUtility.Instance().PushRegistrationTagIT : SharedUtility.Instance().PushRegistrationTagEN;
                if (tags == null)
                    tags = new List<Impostazioni>();

                // Stale card tags are dropped before the current user's tag is added, so at most
                // one card_ tag, such as card_<hash>_it, remains.
                tags.RemoveAll(x => x.tag == "test_test_test");
                tags.RemoveAll(x => x.tag.StartsWith("card_"));
                if (AppPreferences.UsernameMD5 != null)
                {
                    var key = string.Format("card_{0}_{1}", AppPreferences.UsernameMD5, AppPreferences.LanguageApp);
                    tags.Add(new Impostazioni() { tag = key, title = LocalizedString.AbbonamentiPush });
                    // A new card tag is switched on by default, but a stored value is never
                    // overwritten.
                    if (AppPreferences.GetPreference(key, "") == "")
                        AppPreferences.SetPreference(key, "1");
                }

                // Entries sharing a title collapse to the first one, and the result is sorted by
                // title.
                var result = tags.GroupBy(elem => elem.title)
                    .Select(group => group.First()).OrderBy(x => x.title).ToList();

                return result;
            }
        }


        public static void ResetPushNotification()
        {
            // Does nothing unless both language tag lists are loaded.
            if (SharedUtility.Instance() == null || SharedUtility.Instance().PushRegistrationTagIT == null || SharedUtility.Instance().PushRegistrationTagEN == null)
                return;

            foreach (var item in SharedUtility.Instance().PushRegistrationTagIT)
            {
                AppPreferences.SetPreference(item.tag, "0");                
            }

            foreach (var item in SharedUtility.Instance().PushRegistrationTagEN)
            {
                AppPreferences.SetPreference(item.tag, "0");
            }

            // After every tag is cleared, only the alert tag of the current language, alert or
            // alert_en, is switched on.
            AppPreferences.SetPreference(AppPreferences.LanguageApp == "it" ? "alert" : "alert_en", "1");            
        }

        public static void Register(Context context)
        {
            Task.Run(() =>
            {
                try
                {
                    var hub = NotificationHub(context);
                    if (hub == null)
                        return;

                    var tags = NotificationTags;
                    if (tags != null && AppPreferences.DeviceToken != null)
                    {
                        // Only tags whose stored preference is "1" are sent; an unset preference
                        // counts as "0".
                        var registrationTags = tags.Where(x => AppPreferences.GetPreference(x.tag, "0") == "1").ToList().Select(x => x.tag).ToList();
                        if (!string.IsNullOrEmpty(AppPreferences.Username))
                        {
                            // A signed-in user also gets an rdq_ tag built from the username hash,
                            // whatever the preferences say.
                            registrationTags.Add((string.Format("rdq_{0}", AppPreferences.UsernameMD5)).ToString());
                        }

                        try
                        {
                            // Old registrations are removed first, so with no enabled tags the
                            // device ends up unregistered.
                            hub.UnregisterAll(AppPreferences.DeviceToken);
                            if (registrationTags.Count > 0)
                            {
                                var t = NotificationHub(context).Register(AppPreferences.DeviceToken, registrationTags.ToArray());
                                Console.WriteLine(
                                    string.IsNullOrEmpty(t.RegistrationId) ? "Registrazione ad azure con errori" : string.Format("Registrazione ad azure completata con device token: {0}", AppPreferences.DeviceToken)
                                    );
                            }
                        }
                        catch (Exception ex)
                        {
                            // Hub errors are reported to analytics; any other failure in the task
                            // is only written to the console.
                            FirebaseAnalyticsManager.TrackError(context, "PushNotificationsManager - Register: " + ex.Message);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.StackTrace);
                }
            });
        }
    }
}
