// Stand-in for Android.Content.Intent (Mono.Android): target, action, data and extras.
using System;
using System.Collections.Generic;
using Android.OS;

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags { ClearTop = 0x4000000, SingleTop = 0x20000000, ForwardResult = 0x2000000 }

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
            ActionSendto = "android.intent.action.SENDTO", ActionPick = "android.intent.action.PICK", ActionSearch = "android.intent.action.SEARCH", CategoryDefault = "android.intent.category.DEFAULT",
            CategoryBrowsable = "android.intent.category.BROWSABLE";

        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
        public Intent(Context context, Type type) { Component = new ComponentName(context, type); }

        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        public string DataString => Data?.ToString();
        public string Scheme => Data?.Scheme;
        public string Type { get; set; }
        public ComponentName Component { get; set; }
        public ActivityFlags Flags { get; set; }
        public Bundle Extras { get; private set; } = new Bundle();

        public Intent SetData(Android.Net.Uri d) { Data = d; return this; }
        public Intent SetType(string t) { Type = t; return this; }
        public Intent SetComponent(ComponentName c) { Component = c; return this; }
        public Intent AddFlags(ActivityFlags f) { Flags |= f; return this; }

        Intent Put(string key, object value) { Extras.Map[key] = value; return this; }
        public Intent PutExtra(string key, string value) => Put(key, value);
        public Intent PutExtra(string key, int value) => Put(key, value);
        public Intent PutExtra(string key, bool value) => Put(key, value);
        public bool HasExtra(string key) => Extras.ContainsKey(key);

        public string GetStringExtra(string key) => Extras.GetString(key);
        public int GetIntExtra(string key, int def) => Extras.GetInt(key, def);
        public bool GetBooleanExtra(string key, bool def) => Extras.GetBoolean(key, def);

        /// <summary>
        /// The target comes back unchanged, unlike Android, which wraps it in a new chooser intent.
        /// </summary>
        public static Intent CreateChooser(Intent target, string title) => target;
        /// <summary>The phone has an app for every outside action (browser, dialer, messages, store).</summary>
        public ComponentName ResolveActivity(PM.PackageManager pm) => Component ?? new ComponentName("android", Action ?? "app");
        public override string ToString() => $"Intent({Action} {Data} {Component?.ClassName} {Extras})";
    }
}

namespace Android.OS
{
    public interface IBinder { }
    public class Binder : Java.Lang.Object, IBinder { }
}
