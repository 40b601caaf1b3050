// Stand-in for small Mono.Android namespaces: Provider settings, Locations, Net.Uri, Icu.Text.
using System;

namespace Android.Provider
{
    /// <summary>
    /// Settings.Secure answers only android_id, and a Uri keeps its raw string, with the scheme
    /// being the text before the first colon.
    /// </summary>
    public static class Settings
    {
        public static class Secure
        {
            public const string AndroidId = "android_id";
            /// <summary>The device id is made once and kept in the data folder, so it stays the same.</summary>
            public static string GetString(Android.Content.ContentResolver resolver, string name)
            {
                if (name != AndroidId) return null;
                var p = Android.Content.SharedPreferences.Open("device");
                var id = p.GetString(AndroidId, null);
                if (id == null) { id = Guid.NewGuid().ToString("N").Substring(0, 16); p.PutString(AndroidId, id).Commit(); }
                return id;
            }
        }
    }
}

namespace Android.Locations
{
    public class Location : Java.Lang.Object
    {
        public Location(string provider) { Provider = provider; }
        public string Provider { get; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string s;
        Uri(string s) { this.s = s; }
        public static Uri Parse(string s) => new Uri(s);
        public static Uri FromFile(Java.IO.File f) => new Uri("file://" + f.AbsolutePath);
        public string Scheme => s.IndexOf(':') is int i && i > 0 ? s.Substring(0, i) : null;
        public override string ToString() => s;
    }
}

namespace Android.Icu.Text
{
    public class Transliterator : Java.Lang.Object { }
}
