// Stand-in for Android.Content (Mono.Android): Context, shared preferences and dialog events.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Android.App;

namespace Android.Content
{
    public enum FileCreationMode { Private = 0 }

    public abstract class Context : Java.Lang.Object
    {
        public const string PowerService = "power", NotificationService = "notification",
            InputMethodService = "input_method",
            LayoutInflaterService = "layout_inflater", SearchService = "search";

        public virtual Context ApplicationContext => Application.Context;
        public virtual string PackageName => Device.PackageName;
        public virtual Res.Resources Resources => Res.Resources.Instance;
        public ContentResolver ContentResolver { get; } = new ContentResolver();
        public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => SharedPreferences.Open(name);
        public Graphics.Drawables.Drawable GetDrawable(int id) => new Graphics.Drawables.Drawable(id);
        public virtual Java.Lang.Object GetSystemService(string name) => name == LayoutInflaterService ? Android.Views.LayoutInflater.From(this) : Device.Service(name);
        /// <summary>
        /// This always answers Granted, unlike Android, which returns Denied for a permission the
        /// app does not hold.
        /// </summary>
        public PM.Permission CheckSelfPermission(string permission) => PM.Permission.Granted;
        public virtual void StartActivity(Intent intent) => Device.Launch(intent, null, -1);
    }

    public class ContentResolver : Java.Lang.Object { }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }

    public interface ISharedPreferences
    {
        string GetString(string key, string defValue);
        int GetInt(string key, int defValue);
        bool GetBoolean(string key, bool defValue);
    }

    public interface ISharedPreferencesEditor
    {
        bool Commit();
    }

    /// <summary>One preferences file of the device: shared_prefs/NAME.json under the data folder.</summary>
    public class SharedPreferences : Java.Lang.Object, ISharedPreferences, ISharedPreferencesEditor
    {
        static readonly Dictionary<string, SharedPreferences> open = new();
        readonly string file;
        readonly Dictionary<string, object> values = new();

        public static SharedPreferences Open(string name)
        {
            var file = Path.Combine(Device.Folder("shared_prefs"), name + ".json");
            lock (open)
                if (!open.TryGetValue(file, out var p)) open[file] = p = new SharedPreferences(file);
                else return p;
            return open[file];
        }

        /// <summary>Drops the cached files so that they are read again (after the data folder changes).</summary>
        public static void Forget() { lock (open) open.Clear(); }

        SharedPreferences(string file)
        {
            this.file = file;
            if (!File.Exists(file)) return;
            foreach (var kv in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(file)))
                values[kv.Key] = kv.Value.ValueKind switch
                {
                    JsonValueKind.String => kv.Value.GetString(),
                    JsonValueKind.True or JsonValueKind.False => kv.Value.GetBoolean(),
                    JsonValueKind.Number when kv.Value.TryGetInt32(out var i) => i,
                    JsonValueKind.Number when kv.Value.TryGetInt64(out var l) => l,
                    JsonValueKind.Number => (float)kv.Value.GetDouble(),
                    _ => null
                };
        }

        T Get<T>(string key, T def) { lock (values) return values.TryGetValue(key, out var v) && v != null ? (T)v : def; }
        ISharedPreferencesEditor Put(string key, object v) { lock (values) values[key] = v; return this; }

        public string GetString(string key, string defValue) => Get(key, defValue);
        public int GetInt(string key, int defValue) => Get(key, defValue);
        public bool GetBoolean(string key, bool defValue) => Get(key, defValue);
        public bool Contains(string key) { lock (values) return values.ContainsKey(key); }
        public ISharedPreferencesEditor PutString(string key, string value) => value == null ? Remove(key) : Put(key, value);
        public ISharedPreferencesEditor Remove(string key) { lock (values) values.Remove(key); return this; }
        public ISharedPreferencesEditor Clear() { lock (values) values.Clear(); return this; }
        public bool Commit()
        {
            lock (values) File.WriteAllText(file, JsonSerializer.Serialize(values));
            return true;
        }
    }
}

namespace Android.Content.PM
{
    public enum Permission { Granted = 0 }
    public enum ScreenOrientation { Portrait = 1 }
    public enum LaunchMode { Multiple, SingleTop }
}
