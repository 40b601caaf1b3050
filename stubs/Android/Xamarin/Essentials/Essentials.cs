// Stand-in for Xamarin.Essentials (the package throws on this platform): phone APIs over the device state.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using Android.App;
using Android.Content;

namespace Xamarin.Essentials
{
    public static class AppInfo
    {
        public static string PackageName => Device.PackageName;
        public static string VersionString => Device.VersionName;
        public static Version Version => Version.Parse(Device.VersionName.Contains('.') ? Device.VersionName : Device.VersionName + ".0");
        public static string BuildString => Device.VersionCode;
    }

    public static class VersionTracking
    {
        public static void Track()
        {
            var p = SharedPreferences.Open(Device.PackageName + ".xamarinessentials.versiontracking");
            // Only the current version is stored, overwriting the key, while Essentials keeps a
            // history of every version and build seen.
            IsFirstLaunchEver = !p.Contains("versions");
            p.PutString("versions", CurrentVersion).Commit();
        }
        public static bool IsFirstLaunchEver { get; private set; }
        public static string CurrentVersion => AppInfo.VersionString;
        public static string CurrentBuild => AppInfo.BuildString;
    }

    public enum NetworkAccess { Unknown, None, Local, ConstrainedInternet, Internet }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public ConnectivityChangedEventArgs(NetworkAccess access) { NetworkAccess = access; }
        public NetworkAccess NetworkAccess { get; }
    }

    public static class Connectivity
    {
        /// <summary>
        /// Only Internet or None can come back here, never Local or ConstrainedInternet as on a
        /// phone.
        /// </summary>
        public static NetworkAccess NetworkAccess => Device.Online ? NetworkAccess.Internet : NetworkAccess.None;
        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;
        internal static void Changed() => ConnectivityChanged?.Invoke(null, new ConnectivityChangedEventArgs(NetworkAccess));
    }

    public enum DeviceIdiom { Unknown, Phone, Tablet }
    public enum DevicePlatform { Unknown, Android }

    public static class DeviceInfo
    {
        public static DeviceIdiom Idiom => Device.Tablet ? DeviceIdiom.Tablet : DeviceIdiom.Phone;
        public static string Manufacturer => global::Android.OS.Build.Manufacturer;
        public static string Model => global::Android.OS.Build.Model;
        /// <summary>
        /// The name is fixed here, where Essentials gives the device's own name.
        /// </summary>
        public static string Name => "Phone";
        public static DevicePlatform Platform => DevicePlatform.Android;
        public static string VersionString => global::Android.OS.Build.VERSION.Release;
    }

    public readonly struct DisplayInfo
    {
        public DisplayInfo(double width, double height, double density) { Width = width; Height = height; Density = density; }
        public double Width { get; }
        public double Height { get; }
        public double Density { get; }
    }

    public static class DeviceDisplay
    {
        public static DisplayInfo MainDisplayInfo
        {
            get { var m = global::Android.Content.Res.Resources.Instance.DisplayMetrics; return new DisplayInfo(m.WidthPixels, m.HeightPixels, m.Density); }
        }
    }

    public static class FileSystem
    {
        public static string AppDataDirectory => Device.Folder("files");
        public static string CacheDirectory => Device.Folder("cache");
        /// <summary>Opens a file of the app's Assets folder (Device.AssetsDir).</summary>
        public static Task<Stream> OpenAppPackageFileAsync(string filename) =>
            Task.FromResult<Stream>(File.OpenRead(Path.Combine(Device.AssetsDir, filename)));
    }

    public class Placemark
    {
        public string Thoroughfare { get; set; }
        public string SubThoroughfare { get; set; }
        public string Locality { get; set; }
        public string FeatureName { get; set; }
        public string CountryName { get; set; }
        public string CountryCode { get; set; }
    }

    /// <summary>
    /// Unless Reverse is replaced, every placemark names Milano, Italia, IT whatever the
    /// coordinates, where Essentials asks the platform geocoder.
    /// </summary>
    public static class Geocoding
    {
        /// <summary>The device's reverse geocoder; by default the coordinates themselves name the place.</summary>
        public static Func<double, double, Placemark> Reverse = (lat, lon) => new Placemark
        {
            FeatureName = string.Format(CultureInfo.InvariantCulture, "{0:F5}, {1:F5}", lat, lon),
            Locality = "Milano", CountryName = "Italia", CountryCode = "IT"
        };
        /// <summary>Answers off the main thread, as the phone's geocoder does.</summary>
        public static Task<IEnumerable<Placemark>> GetPlacemarksAsync(double latitude, double longitude) =>
            Task.Run<IEnumerable<Placemark>>(() => new[] { Reverse(latitude, longitude) });
    }

    public static class MainThread
    {
        /// <summary>Runs at once on the main thread, else posts to its queue.</summary>
        public static void BeginInvokeOnMainThread(Action action)
        {
            if (Device.IsMainThread) action(); else Device.Post(action);
        }
    }

    /// <summary>Preferences over the device's shared preferences (default file PACKAGE.xamarinessentials).</summary>
    public static class Preferences
    {
        static SharedPreferences P(string shared) => SharedPreferences.Open(shared ?? Device.PackageName + ".xamarinessentials");
        static T Read<T>(string shared, Func<SharedPreferences, T> f) { lock (typeof(Preferences)) return f(P(shared)); }
        static void Write(string shared, Func<SharedPreferences, ISharedPreferencesEditor> f) { lock (typeof(Preferences)) f(P(shared)).Commit(); }

        public static void Remove(string key, string sharedName = null) => Write(sharedName, p => p.Remove(key));
        public static void Clear(string sharedName = null) => Write(sharedName, p => p.Clear());

        public static string Get(string key, string defaultValue, string sharedName = null) => Read(sharedName, p => p.GetString(key, defaultValue));

        public static void Set(string key, string value, string sharedName = null) => Write(sharedName, p => p.PutString(key, value));
    }

    /// <summary>Secure storage: a preferences file of its own in the data folder (nothing is encrypted here).</summary>
    public static class SecureStorage
    {
        static SharedPreferences P => SharedPreferences.Open(Device.PackageName + ".xamarinessentials.securestorage");
        public static Task<string> GetAsync(string key) => Task.Run(() => { lock (typeof(SecureStorage)) return P.GetString(key, null); });
        public static Task SetAsync(string key, string value)
        {
            if (value == null) throw new ArgumentNullException(nameof(value));
            return Task.Run(() => { lock (typeof(SecureStorage)) P.PutString(key, value).Commit(); });
        }
        public static bool Remove(string key) { lock (typeof(SecureStorage)) { bool had = P.Contains(key); P.Remove(key).Commit(); return had; } }
        public static void RemoveAll() { lock (typeof(SecureStorage)) P.Clear().Commit(); }
    }

    public static class Platform
    {
        /// <summary>
        /// The result is dropped here, where Essentials hands it to its pending permission
        /// requests.
        /// </summary>
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, global::Android.Content.PM.Permission[] grantResults) { }
    }

    public static class Permissions
    {
    }

    public static class ColorConverters
    {
        public static System.Drawing.Color FromHex(string hex) { var c = global::Android.Graphics.Color.ParseColor(hex); return System.Drawing.Color.FromArgb(c.ToArgb()); }
    }

    public static class ColorExtensions
    {
        public static global::Android.Graphics.Color ToPlatformColor(this System.Drawing.Color c) => new(c.ToArgb());
    }

    public enum BrowserLaunchMode { SystemPreferred, External }

    public static class Browser
    {
        /// <summary>A web page the app opens outside itself: shown by the device, nothing is fetched.</summary>
        public static Task<bool> OpenAsync(string uri, BrowserLaunchMode mode = BrowserLaunchMode.SystemPreferred)
        {
            Device.OpenExternal("browser " + uri);
            return Task.FromResult(true);
        }
    }
}

namespace Android.App
{
    public static partial class Device
    {
        public static string VersionName = "1.0", VersionCode = "1";
        public static bool Tablet;
        /// <summary>What went outside the app (web pages, calls, store links): shown by the shell, going nowhere.</summary>
        public static readonly List<string> External = new();
        public static void OpenExternal(string what) { lock (External) External.Add(what); Record("External " + what); }
        /// <summary>Turns the network on or off; the app hears of it as Essentials does.</summary>
        public static void SetOnline(bool online) { Online = online; Xamarin.Essentials.Connectivity.Changed(); }
    }
}
