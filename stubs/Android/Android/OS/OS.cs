// Stand-in for Android.OS (Mono.Android): Bundle, Build, PowerManager, Looper and Handler on the device queue.
using System;
using System.Collections.Generic;
using Android.App;

namespace Android.OS
{
    public enum BuildVersionCodes { Lollipop = 21, M = 23, N = 24, O = 26, P = 28, Q = 29, R = 30, S = 31, Tiramisu = 33 }

    public static class Build
    {
        public static class VERSION
        {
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
        public Bundle(Bundle b) { if (b != null) foreach (var kv in b.Map) Map[kv.Key] = kv.Value; }
        T Get<T>(string key, T def) => Map.TryGetValue(key, out var v) && v is T t ? t : def;
        public void PutString(string key, string value) => Map[key] = value;
        public void PutInt(string key, int value) => Map[key] = value;
        public void PutLong(string key, long value) => Map[key] = value;
        public void PutDouble(string key, double value) => Map[key] = value;
        public void PutBoolean(string key, bool value) => Map[key] = value;
        public void PutFloat(string key, float value) => Map[key] = value;
        public void PutBundle(string key, Bundle value) => Map[key] = value;
        public void PutStringArrayList(string key, IList<string> value) => Map[key] = value;
        public void PutAll(Bundle b) { foreach (var kv in b.Map) Map[kv.Key] = kv.Value; }
        public string GetString(string key) => Get<string>(key, null);
        public string GetString(string key, string def) => Get(key, def);
        public int GetInt(string key, int def = 0) => Get(key, def);
        public long GetLong(string key, long def = 0) => Get(key, def);
        public double GetDouble(string key, double def = 0) => Get(key, def);
        public float GetFloat(string key, float def = 0) => Get(key, def);
        public bool GetBoolean(string key, bool def = false) => Get(key, def);
        public Bundle GetBundle(string key) => Get<Bundle>(key, null);
        public IList<string> GetStringArrayList(string key) => Get<IList<string>>(key, null);
        public object Get(string key) => Map.TryGetValue(key, out var v) ? v : null;
        public bool ContainsKey(string key) => Map.ContainsKey(key);
        public void Remove(string key) => Map.Remove(key);
        public ICollection<string> KeySet() => Map.Keys;
        public bool IsEmpty => Map.Count == 0;
        public int Size() => Map.Count;
        public void Clear() => Map.Clear();
        public override string ToString() => "Bundle[" + string.Join(", ", Map) + "]";
    }

    public class Looper : Java.Lang.Object
    {
        public static Looper MainLooper { get; } = new Looper();
        public static Looper MyLooper() => Device.IsMainThread ? MainLooper : null;
        public static void Prepare() { }
    }

    /// <summary>Posts to the device's main-thread queue (every looper is the main one here).</summary>
    public class Handler : Java.Lang.Object
    {
        readonly Dictionary<Java.Lang.IRunnable, Action> runs = new();
        public Handler() { }
        public Handler(Looper looper) { }
        public bool Post(Action action) { Device.Post(action); return true; }
        public bool PostDelayed(Action action, long delayMillis) { Device.Post(action, delayMillis); return true; }
        Action Of(Java.Lang.IRunnable r) { lock (runs) { if (!runs.TryGetValue(r, out var a)) runs[r] = a = r.Run; return a; } }
        public bool Post(Java.Lang.IRunnable r) => Post(Of(r));
        public bool PostDelayed(Java.Lang.IRunnable r, long delayMillis) => PostDelayed(Of(r), delayMillis);
        public void RemoveCallbacks(Java.Lang.IRunnable r) => Device.RemoveCallbacks(Of(r));
        public void RemoveCallbacks(Action action) => Device.RemoveCallbacks(action);
        public void RemoveCallbacksAndMessages(Java.Lang.Object token) { lock (runs) foreach (var a in runs.Values) Device.RemoveCallbacks(a); }
    }
}
