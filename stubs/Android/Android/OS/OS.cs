// Stand-in for Android.OS (Mono.Android): Bundle, Build, PowerManager, Looper and Handler on the device queue.
using System;
using System.Collections.Generic;
using Android.App;

namespace Android.OS
{
    /// <summary>
    /// Build reports fixed values, the power manager always says the screen is on, and handlers
    /// post to the device queue.
    /// </summary>
    public enum BuildVersionCodes { M = 23, N = 24, Tiramisu = 33 }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// This is always 33, so every version check in the app takes the newest branch.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Tiramisu;
            public static string Release => "13";
        }
        public static string Manufacturer => "Generic";
        public static string Model => "Phone";
    }

    public class PowerManager : Java.Lang.Object
    {
        public bool IsInteractive => true;
    }

    /// <summary>Extras carried by intents and fragments; values keep their .NET types.</summary>
    public class Bundle : Java.Lang.Object
    {
        internal readonly Dictionary<string, object> Map = new();
        public Bundle() { }
        T Get<T>(string key, T def) => Map.TryGetValue(key, out var v) && v is T t ? t : def;
        public void PutString(string key, string value) => Map[key] = value;
        public void PutInt(string key, int value) => Map[key] = value;
        public void PutBoolean(string key, bool value) => Map[key] = value;
        public void PutStringArrayList(string key, IList<string> value) => Map[key] = value;
        public IList<string> GetStringArrayList(string key) => Get<IList<string>>(key, null);
        public string GetString(string key) => Get<string>(key, null);
        public int GetInt(string key, int def = 0) => Get(key, def);
        public bool GetBoolean(string key, bool def = false) => Get(key, def);
        public object Get(string key) => Map.TryGetValue(key, out var v) ? v : null;
        public bool ContainsKey(string key) => Map.ContainsKey(key);
        public bool IsEmpty => Map.Count == 0;
        public override string ToString() => "Bundle[" + string.Join(", ", Map) + "]";
    }

    public class Looper : Java.Lang.Object
    {
        public static Looper MainLooper { get; } = new Looper();
    }

    /// <summary>Posts to the device's main-thread queue (every looper is the main one here).</summary>
    public class Handler : Java.Lang.Object
    {
        public Handler(Looper looper) { }
        public bool PostDelayed(Action action, long delayMillis) { Device.Post(action, delayMillis); return true; }
    }
}
