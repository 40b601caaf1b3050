// Stand-in for Android.Content.Intent (Mono.Android): target, action, data and extras.
using System;
using System.Collections.Generic;
using Android.OS;

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags { NewTask = 0x10000000, ClearTop = 0x4000000, SingleTop = 0x20000000, ClearTask = 0x8000, NoHistory = 0x40000000, ForwardResult = 0x2000000 }

    public class ActivityNotFoundException : Exception { public ActivityNotFoundException(string message) : base(message) { } }

    public class ComponentName : Java.Lang.Object
    {
        public ComponentName(string pkg, string cls) { PackageName = pkg; ClassName = cls; }
        public ComponentName(Context context, Type type) : this(context?.PackageName, type.FullName) { Type = type; }
        public string PackageName { get; }
        public string ClassName { get; }
        internal Type Type;
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionMain = "android.intent.action.MAIN", ActionView = "android.intent.action.VIEW",
            ActionSendto = "android.intent.action.SENDTO", ActionSend = "android.intent.action.SEND", ActionPick = "android.intent.action.PICK",
            ActionDial = "android.intent.action.DIAL", ActionCall = "android.intent.action.CALL", ActionSearch = "android.intent.action.SEARCH",
            ActionGetContent = "android.intent.action.GET_CONTENT", CategoryDefault = "android.intent.category.DEFAULT",
            CategoryBrowsable = "android.intent.category.BROWSABLE", CategoryLauncher = "android.intent.category.LAUNCHER",
            ExtraText = "android.intent.extra.TEXT", ExtraSubject = "android.intent.extra.SUBJECT", ExtraEmail = "android.intent.extra.EMAIL";

        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
        public Intent(Context context, Type type) { Component = new ComponentName(context, type); }
        public Intent(Intent o) { Action = o.Action; Data = o.Data; Type = o.Type; Component = o.Component; Flags = o.Flags; Extras = new Bundle(o.Extras); }

        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        public string DataString => Data?.ToString();
        public string Scheme => Data?.Scheme;
        public string Type { get; set; }
        public string Package { get; set; }
        public ComponentName Component { get; set; }
        public ActivityFlags Flags { get; set; }
        public readonly List<string> Categories = new();
        public Bundle Extras { get; private set; } = new Bundle();

        public Intent SetAction(string a) { Action = a; return this; }
        public Intent SetData(Android.Net.Uri d) { Data = d; return this; }
        public Intent SetType(string t) { Type = t; return this; }
        public Intent SetPackage(string p) { Package = p; return this; }
        public Intent SetComponent(ComponentName c) { Component = c; return this; }
        public Intent SetClass(Context c, Type t) { Component = new ComponentName(c, t); return this; }
        public Intent AddCategory(string c) { Categories.Add(c); return this; }
        public Intent AddFlags(ActivityFlags f) { Flags |= f; return this; }
        public Intent SetFlags(ActivityFlags f) { Flags = f; return this; }

        Intent Put(string key, object value) { Extras.Map[key] = value; return this; }
        public Intent PutExtra(string key, string value) => Put(key, value);
        public Intent PutExtra(string key, int value) => Put(key, value);
        public Intent PutExtra(string key, long value) => Put(key, value);
        public Intent PutExtra(string key, bool value) => Put(key, value);
        public Intent PutExtra(string key, double value) => Put(key, value);
        public Intent PutExtra(string key, float value) => Put(key, value);
        public Intent PutExtra(string key, string[] value) => Put(key, value);
        public Intent PutExtra(string key, Bundle value) => Put(key, value);
        public Intent PutExtra(string key, Android.OS.IParcelable value) => Put(key, value);
        public Intent PutExtras(Bundle b) { Extras.PutAll(b); return this; }
        public Intent PutExtras(Intent i) { Extras.PutAll(i.Extras); return this; }
        public Intent ReplaceExtras(Bundle b) { Extras = new Bundle(b); return this; }
        public bool HasExtra(string key) => Extras.ContainsKey(key);
        public void RemoveExtra(string key) => Extras.Remove(key);

        public string GetStringExtra(string key) => Extras.GetString(key);
        public int GetIntExtra(string key, int def) => Extras.GetInt(key, def);
        public long GetLongExtra(string key, long def) => Extras.GetLong(key, def);
        public bool GetBooleanExtra(string key, bool def) => Extras.GetBoolean(key, def);
        public double GetDoubleExtra(string key, double def) => Extras.GetDouble(key, def);
        public string[] GetStringArrayExtra(string key) => Extras.Get(key) as string[];
        public Bundle GetBundleExtra(string key) => Extras.GetBundle(key);

        public static Intent CreateChooser(Intent target, string title) => target;
        /// <summary>The phone has an app for every outside action (browser, dialer, messages, store).</summary>
        public ComponentName ResolveActivity(PM.PackageManager pm) => Component ?? new ComponentName("android", Action ?? "app");
        public override string ToString() => $"Intent({Action} {Data} {Component?.ClassName} {Extras})";
    }

    public class IntentFilter : Java.Lang.Object
    {
        public IntentFilter(string action) { }
    }

    public class BroadcastReceiver : Java.Lang.Object
    {
        public virtual void OnReceive(Context context, Intent intent) { }
    }
}

namespace Android.OS
{
    public interface IParcelable { }
    public interface IBinder { }
    public class Binder : Java.Lang.Object, IBinder { }
}
