/*
 * Keeps the app's persisted settings and session state in one named Xamarin.Essentials Preferences
 * store, with the password and nonce kept in SecureStorage where the platform allows it. Nearly
 * every property reads or writes one string key, turning booleans, integers and dates to and from
 * text, and falls back to a fixed default when the key is missing. Some properties depend on each
 * other: Username, IsUserLogged and the biometric check are all tied to the stored access token,
 * the username and FirstLogin. ClearAll wipes both stores and then writes back the device-level
 * identifiers and choices that must outlive a logout or reset.
 */
namespace LORRADEX.CoreShared.Utils
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Text;
    using System.Threading.Tasks;
    using LorbeVo;
    using Core.BusinessLayer;
    using Core.BusinessLayer.Controller.Data;
    using Firebase.Analytics;
    using Java.Util;
    using Microsoft.AppCenter;
    using Microsoft.AppCenter.Crashes;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using Xamarin.Essentials;

    public static class AppPreferences
    {
        public const string LanguageIT = "it";
        public const string LanguageEN = "en";

        /// <summary>
        /// Plain static fields are not persisted, so this value, UpdateServiceIsRunning and
        /// DeviceToken go back to their initial values whenever the process restarts.
        /// </summary>
        public static string UpdateServiceMessage = string.Empty;
        public static bool UpdateServiceIsRunning = false;

        public static string DeviceToken = null;

        #region construction
        public const string SharedName = "LORRADEX";

        public static string ApplicationIdentifier
        {
            get
            {
                // Yields "platform/OS version (model) package/app version", built fresh on each
                // read from the device and version-tracking data.
                return String.Format("{0}/{1} ({2}) {3}/{4}",
                    DeviceInfo.Platform,
                    DeviceInfo.VersionString,
                    DeviceInfo.Model,
                    AppInfo.PackageName,
                    VersionTracking.CurrentVersion);
            }
        }

        public static string Username
        {
            get
            {
                // The stored username is hidden while there is no access token, so after Logout
                // this returns empty even though the "username" key still exists; GetUsername
                // reads the raw value.
                if (string.IsNullOrEmpty(AccessToken))
                {
                    return string.Empty;
                }
                else
                {
                    return GetUsername();
                }
            }
            set
            {
                // A null or empty value removes the key instead of storing an empty string; a real
                // name is also set as the AppCenter user id.
                if (value != null && !String.IsNullOrEmpty(value))
                {
                    Preferences.Set("username", value, SharedName);
                    AppCenter.SetUserId(value);
                }
                else
                {
                    Preferences.Remove("username", SharedName);
                }
            }
        }

        public static string UsernameMD5
        {
            get
            {
                // Returns null rather than a hash when no one is logged in, because Username is
                // empty then.
                if (string.IsNullOrEmpty(Username))
                {
                    return null;
                }
                else
                {
                    using (var md5 = MD5.Create())
                    {
                        var hash = md5.ComputeHash(Encoding.UTF8.GetBytes(Username));

                        var sb = new StringBuilder();
                        // Each of the 16 MD5 bytes becomes two lowercase hex digits, padded with a
                        // leading zero ("x2" turns byte 10 into "0a"), giving a 32-character
                        // string.
                        for (int i = 0; i < hash.Length; i++)
                        {
                            sb.Append(hash[i].ToString("x2"));
                        }

                        return sb.ToString();
                    }
                }
            }
        }

        public static string GetUsername()
        {
            #region maintenance
            return Preferences.Get("username", string.Empty, SharedName);
            #endregion
        }

        public static async Task<string> GetPassword()
        {
            try
            {
                // If SecureStorage throws, the value is read from the plain Preferences key
                // instead; if SecureStorage has no entry it returns null without throwing.
                return await SecureStorage.GetAsync("password");
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
                return Preferences.Get("password", string.Empty, SharedName);
            }
        }

        public static async Task SetPassword(string password)
        {
            try
            {
                await SecureStorage.SetAsync("password", password);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
                // When SecureStorage cannot store the password, any copy under the plain
                // Preferences key is removed and the new password is not written anywhere.
                Preferences.Remove("password", SharedName);
            }
        }

        public static async Task<string> GetNonce()
        {
            try
            {
                return await SecureStorage.GetAsync("nonce");
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
                return Preferences.Get("nonce", string.Empty, SharedName);
            }
        }

        public static async Task SetNonce(string nonce)
        {
            // A null nonce deletes it, first from SecureStorage and, only if that throws, from the
            // Preferences key.
            if (nonce == null)
            {
                try
                {
                    SecureStorage.Remove("nonce");
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.StackTrace);
                    Preferences.Remove("nonce", SharedName);
                }
            }
            else
            {
                try
                {
                    await SecureStorage.SetAsync("nonce", nonce);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.StackTrace);
                    // Unlike SetPassword, the nonce is written to plain Preferences when
                    // SecureStorage fails, and GetNonce reads it back from that key.
                    Preferences.Set("nonce", nonce, SharedName);
                }
            }
        }

        public static bool IsUserLogged
        {
            get
            {
                // A user counts as logged in only while a non-empty access token is stored; the
                // refresh token and username play no part here.
                return !string.IsNullOrEmpty(AccessToken);
            }
        }

        public static string AccessToken
        {
            get
            {
                return Preferences.Get("access_token", string.Empty, SharedName);
            }
            set
            {
                if (!String.IsNullOrEmpty(value))
                {
                    Preferences.Set("access_token", value, SharedName);
                }
                else
                {
                    Preferences.Remove("access_token", SharedName);
                }
            }
        }

        public static DateTime? AccessTokenValidTo
        {
            get
            {
                string key = "access_token_valid_to";
                // With no stored key the default is midnight of 1 January 1997, converted to UTC
                // and written in round-trip "o" format, so callers always get a date from long ago
                // rather than null.
                string defaultValue = new DateTime(1997, 1, 1).ToUniversalTime().ToString("o");

                var valueString = Preferences.Get(key, defaultValue, SharedName);

                try
                {
                    // DateTime.Parse uses the current culture and the result is normalised to UTC;
                    // if it throws, the string is parsed again strictly as "o" with the invariant
                    // culture.
                    var valueDate = DateTime.Parse(valueString);
                    return valueDate.ToUniversalTime();
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                    return DateTime.ParseExact(valueString, "o", CultureInfo.InvariantCulture);
                }
            }
            set
            {
                if (value.HasValue)
                {
                    Preferences.Set("access_token_valid_to", value.Value.ToString("o"), SharedName);
                }
                else
                {
                    Preferences.Remove("access_token_valid_to", SharedName);
                }
            }
        }

        public static string RefreshToken
        {
            get
            {
                return Preferences.Get("refresh_token", string.Empty, SharedName);
            }
            set
            {
                if (value != null && !String.IsNullOrEmpty(value))
                {
                    Preferences.Set("refresh_token", value, SharedName);
                }
                else
                {
                    Preferences.Remove("refresh_token", SharedName);
                }
            }
        }

        #region radiobus
        public static string RadiobusToken
        {
            get
            {
                // Defaults to the string "0", not empty, when no token has been stored.
                return Preferences.Get("radiobus_token", "0", SharedName);
            }
            set
            {
                if (value != null && !String.IsNullOrEmpty(value))
                {
                    Preferences.Set("radiobus_token", value, SharedName);
                }
                else
                {
                    Preferences.Remove("radiobus_token", SharedName);
                }
            }
        }
        #endregion

        #region session expired
        public static Boolean SessionExpired
        {
            get
            {
                // Stored as "True"/"False" text; with no key the default is false.
                return Boolean.Parse(Preferences.Get("session_expired", false.ToString(), SharedName));
            }
            set
            {
                Preferences.Set("session_expired", value.ToString(), SharedName);
            }
        }

        #endregion

        public static void Logout(bool sessionExpired, Android.Content.Context context = null)
        {
            #region TKWay
            // When DataTicketController.TickedInUsed is true the whole logout is skipped and the
            // token and flag stay as they were.
            if (!DataTicketController.TickedInUsed)
            {
                if (context != null)
                    PushNotificationsManager.Register(context);
                
                // Only the access token is removed, so IsUserLogged turns false while the
                // username, refresh token, password and User record stay stored.
                Preferences.Remove("access_token", SharedName);
                SessionExpired = sessionExpired;
            }
            #endregion
        }

        public static string AccodamiGuid
        {
            get
            {
                // The GUID is made on the first read and saved through the setter, so later reads,
                // and reads after ClearAll, return the same value.
                if (String.IsNullOrEmpty(Preferences.Get("accodami_guid", String.Empty, SharedName)))
                {
                    AccodamiGuid = Guid.NewGuid().ToString();
                }

                return Preferences.Get("accodami_guid", String.Empty, SharedName);
            }
            set
            {
                Preferences.Set("accodami_guid", value, SharedName);
            }
        }

        public static string AppValidationGuid
        {
            get
            {
                if (String.IsNullOrEmpty(Preferences.Get("app_validation_guid", String.Empty, SharedName)))
                {
                    AppValidationGuid = Guid.NewGuid().ToString();
                }

                return Preferences.Get("app_validation_guid", String.Empty, SharedName);
            }
            set
            {
                Preferences.Set("app_validation_guid", value, SharedName);
            }
        }

        public static string LanguageApp
        {
            get
            {
                // A language the user picked explicitly wins; otherwise the stored app language is
                // used, and if that is also missing it is filled from the device locale and saved.
                if (AppPreferences.UserLanguageApp != "")
                    return AppPreferences.UserLanguageApp;
                
                if (String.IsNullOrEmpty(Preferences.Get("app_language", String.Empty, SharedName)))
                {
                    LanguageApp = GetCurrentLanguage();
                }

                return Preferences.Get("app_language", String.Empty, SharedName);
            }
            set
            {
                Preferences.Set("app_language", value, SharedName);
            }
        }

        public static string UserLanguageApp
        {
            get
            {
                return Preferences.Get("user_app_language", string.Empty, SharedName);
            }
            set
            {
                // Changing the user language removes the stored banner date and version, so both
                // getters fall back to "0" afterwards.
                UpdateBannersDateTime = null;
                UpdateBannersVer = null;
                Preferences.Set("user_app_language", value, SharedName);
            }
        }

        public static string GetCurrentLanguage()
        {
            // Returns "it" only when the device's default locale language matches Italian; every
            // other locale gives "en".
            if (!Java.Util.Locale.Default.Language.Equals(new Java.Util.Locale(AppPreferences.LanguageIT).Language))
                return AppPreferences.LanguageEN;
            
            return AppPreferences.LanguageIT;
        }

        public static User User
        {
            get
            {
                var data = Preferences.Get("user", string.Empty, SharedName);
                if (string.IsNullOrEmpty(data))
                {
                    return null;
                }

                // The user is kept as a JSON string; a missing or empty key yields null rather
                // than an empty object.
                return JsonConvert.DeserializeObject<User>(data);
            }
            set
            {
                if (value == null)
                {
                    Preferences.Remove("user", SharedName);
                }
                else
                {
                    Preferences.Set("user", JsonConvert.SerializeObject(value), SharedName);
                }
            }
        }

        public static bool? CanTrackActivity
        {
            get
            {
                try
                {
                    // With no stored key Boolean.Parse throws on null and the catch returns null,
                    // meaning the user has not chosen yet.
                    return Boolean.Parse(Preferences.Get("can_track_activity", null, SharedName));
                }
                catch
                {
                    return null;
                }
            }
            set
            {
                // Null clears the choice and leaves the AppCenter, Crashes and Firebase collection
                // settings as they are; a real value is stored and also switches all three on or
                // off.
                if (value == null)
                {
                    Preferences.Remove("can_track_activity", SharedName);
                }
                else
                {
                    var v = value.HasValue ? value.GetValueOrDefault() : true;

                    Preferences.Set("can_track_activity", v.ToString(), SharedName);

                    // These calls are not awaited, so the setter returns before AppCenter and
                    // Crashes have applied the change.
                    AppCenter.SetEnabledAsync(v);
                    Crashes.SetEnabledAsync(v);

                    #region Firebase
                    FirebaseAnalytics.GetInstance(null).SetAnalyticsCollectionEnabled(v);
                    #endregion
                }
            }
        }

        public static async Task<bool> GetBiometricLoginEnabled()
        {
            var bio = Boolean.Parse(Preferences.Get("biometric_login_enabled", false.ToString(), SharedName));
            var un = AppPreferences.GetUsername();
            var pw = await AppPreferences.GetPassword();
            var can = ViewUtility.CanAuthenticateByWithBiometrics();
            
            // Biometric login is offered only when every one holds: not the first login, an
            // Android version new enough, the flag turned on, and both a stored username and
            // password; the raw username is used, so it holds even after Logout.
            return ((AppPreferences.FirstLogin == false) && (can == true) && (bio == true) && (!string.IsNullOrEmpty(un)) && (!string.IsNullOrEmpty(pw)));
        }

        public static void SetBiometricLoginEnabled(bool value)
        {
            Preferences.Set("biometric_login_enabled", value.ToString(), SharedName);
            // Turning biometric login on or off also marks the first login as done, which
            // GetBiometricLoginEnabled requires.
            AppPreferences.FirstLogin = false;
        }

        public static int TutorialQR
        {
            get
            {
                return int.Parse(Preferences.Get("tutorial_qr", "0", SharedName));
            }
            set
            {
                Preferences.Set("tutorial_qr", value.ToString(), SharedName);
            }
        }

        public static String DisplayInfo
        {
            get
            {
                return Preferences.Get("display_info", "", SharedName);
            }
            set
            {
                Preferences.Set("display_info", value, SharedName);
            }
        }

        public static String IdentifierForVendor
        {
            get
            {
                return Preferences.Get("identifier_for_vendor", "", SharedName);
            }
            set
            {
                Preferences.Set("identifier_for_vendor", value, SharedName);
            }
        }

        public static Boolean PropertyMigrated
        {
            get
            {
                return Boolean.Parse(Preferences.Get("property_migrated", false.ToString(), SharedName));
            }
            set
            {
                Preferences.Set("property_migrated", value.ToString(), SharedName);
            }
        }

        public static int StartAppFirst
        {
            get
            {
                // Defaults to -1 when unset, unlike TutorialQR which defaults to 0; int.Parse
                // throws if the stored text is not a number.
                return int.Parse(Preferences.Get("start_app_first", "-1", SharedName));
            }
            set
            {
                Preferences.Set("start_app_first", value.ToString(), SharedName);
            }
        }

        public static Boolean FirstLogin
        {
            get
            {
                // Defaults to true until something sets it, such as SetBiometricLoginEnabled.
                return Boolean.Parse(Preferences.Get("first_login", true.ToString(), SharedName));
            }
            set
            {
                Preferences.Set("first_login", value.ToString(), SharedName);
            }
        }

        public static int DBVersion
        {
            get
            {
                // Reports 5 when no database version has been stored.
                return int.Parse(Preferences.Get("db_version", 5.ToString(), SharedName));
            }
            set
            {
                Preferences.Set("db_version", value.ToString(), SharedName);
            }
        }

        public static DateTime UpdateServiceLastUpdated
        {
            get
            {
                return Inizializzazione.GetDbLocalLastUpdate();
            }
        }

        public static String UpdateServiceLastCheck
        {
            get
            {
                // Until a check time is stored, the default is the local database's last update
                // time, cut to the hour in "yyyy-MM-dd HH" form; the stored value is free text.
                return Preferences.Get("update_service_last_run", UpdateServiceLastUpdated.ToString("yyyy-MM-dd HH"), SharedName);                
            }
            set
            {
                Preferences.Set("update_service_last_run", value, SharedName);
            }
        }

        public static String UpdateServiceFileDownloadedPath
        {
            get
            {                
                return Preferences.Get("update_service_file_downloaded_path", string.Empty, SharedName);
            }
            set
            {
                Preferences.Set("update_service_file_downloaded_path", value, SharedName);
            }
        }


        //banners
        public static String UpdateBannersDateTime
        {
            get
            {
                // Both banner keys default to the string "0"; setting null removes the key so the
                // getter goes back to "0".
                return Preferences.Get("update_banners_datetime", "0", SharedName);
            }
            set
            {
                if (value == null)
                {
                    Preferences.Remove("update_banners_datetime", SharedName);
                }
                else
                {
                    Preferences.Set("update_banners_datetime", value, SharedName);
                }
            }
        }
        public static String UpdateBannersVer
        {
            get
            {
                return Preferences.Get("update_banners_ver", "0", SharedName);
            }
            set
            {
                if (value == null)
                {
                    Preferences.Remove("update_banners_ver", SharedName);
                }
                else
                {
                    Preferences.Set("update_banners_ver", value, SharedName);
                }
            }
        }

        public static String FromReset
        {
            get
            {
                return Preferences.Get("from_reset", "0", SharedName);
            }
            set
            {
                Preferences.Set("from_reset", value, SharedName);
            }
        }

        /// <summary>
        /// Generic access to any key in the same store; callers that give no default get "0" rather
        /// than empty.
        /// </summary>
        public static String GetPreference(String key, string default_value = "0")
        {            
            return Preferences.Get(key, default_value, SharedName);
        }

        public static void SetPreference(String key, string value)
        {
            Preferences.Set(key, value, SharedName);
        }

        public static async Task ClearAll()
        {
            #region maintenance
            // Values read here survive the wipe below; everything else, including tokens,
            // username, password, User and the chosen language, is lost.
            var nonce = await GetNonce();           // la nonce deve essere memorizzata                    
            #endregion
            // Reading the GUID getters before the wipe also creates and saves a GUID if none
            // existed, so the restored value is never empty.
            var accodamiGuid = AccodamiGuid;
            var appValidationGuid = AppValidationGuid;
            var displayInfo = DisplayInfo;
            var identifierForVendor = IdentifierForVendor;
            var canTrackActivity = CanTrackActivity;
            var deviceToken = DeviceToken;

            // Both stores are cleared before any restore; changing the order would erase the
            // restored values again.
            Preferences.Clear(SharedName);
            SecureStorage.RemoveAll();

            // A nonce that was missing comes back as null, which makes SetNonce remove it rather
            // than store an empty value.
            await SetNonce(nonce);
            AccodamiGuid = accodamiGuid;
            AppValidationGuid = appValidationGuid;
            DisplayInfo = displayInfo;
            IdentifierForVendor = identifierForVendor;
            // Restoring a non-null tracking choice runs the setter again, so the AppCenter,
            // Crashes and Firebase switches are applied again too.
            CanTrackActivity = canTrackActivity;
            DeviceToken = deviceToken;

            AppPreferences.PropertyMigrated = true;
            PushNotificationsManager.ResetPushNotification();
        }
        #endregion
    }
}
