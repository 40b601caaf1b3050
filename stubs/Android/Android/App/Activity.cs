// Stand-in for Android.App.Activity (Mono.Android): lifecycle driven by the device's activity stack.
using System;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    /// <summary>
    /// Imitates the activity lifecycle and launching inside the process. Device keeps the activity
    /// stack as a list whose last entry is on top. Launch and Finish post their work to Device's
    /// main-thread queue instead of going through the system, so nothing happens until that queue
    /// is run, as Device.Start and RunUntilIdle do. DoCreate hands OnCreate and OnPostCreate a null
    /// bundle, whereas Android passes the saved state when it recreates an activity.
    /// </summary>
    public enum Result { Canceled = 0, Ok = -1 }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public bool ClearTaskOnLaunch { get; set; }
        public bool Exported { get; set; }
        public string Theme { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public LaunchMode LaunchMode { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
        public string[] Actions { get; }
        public string[] Categories { get; set; }
        public string DataScheme { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class MetaDataAttribute : Attribute
    {
        public MetaDataAttribute(string name) { Name = name; }
        public string Name { get; }
        public string Resource { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute { public bool Exported { get; set; } }

    public enum ActivityState { New, Created, Started, Resumed, Paused, Stopped, Destroyed }

    public partial class Activity : Context
    {
        public Activity() { }

        public Window Window { get; } = new Window();
        public override Context ApplicationContext => Application.Context;
        public Intent Intent { get; set; }
        public ActivityState State { get; internal set; }
        public bool IsFinishing { get; private set; }
        public bool IsDestroyed => State == ActivityState.Destroyed;
        public bool IsTaskRoot => Device.Activities.FirstOrDefault() == this;
        public Looper MainLooper => Looper.MainLooper;
        public virtual string Title { get; set; }
        public LayoutInflater LayoutInflater => LayoutInflater.From(this);
        public MenuInflater MenuInflater => new MenuInflater(this);
        public PackageManager PackageManager { get; } = new PackageManager();
        /// <summary>
        /// This stub always gives null, unlike Android, which returns the view that has focus in
        /// the activity's window.
        /// </summary>
        public View CurrentFocus => null;

        /// <summary>The root of the content (id android:id/content).</summary>
        public FrameLayout Content { get; private set; }
        /// <summary>The options menu the activity (and its fragments) built; null until built.</summary>
        public IMenu OptionsMenu { get; internal set; }
        internal Activity Caller;
        internal int RequestCode = -1;
        internal Result ResultCode = Result.Canceled;
        internal Intent ResultData;

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnPostCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnRestart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPostResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnNewIntent(Intent intent) { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }
        public virtual void OnBackPressed() => Finish();
        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;
        public virtual bool OnPrepareOptionsMenu(IMenu menu) => true;
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
        public virtual bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            if (keyCode == Keycode.Back) { OnBackPressed(); return true; }
            return false;
        }
        public virtual bool OnTouchEvent(MotionEvent e) => false;

        public void SetContentView(int layoutResID)
        {
            EnsureContent().RemoveAllViews();
            LayoutInflater.Inflate(layoutResID, Content, true);
        }
        FrameLayout EnsureContent() => Content ??= new FrameLayout(this) { Id = Android.Resource.Id.Content };
        public View FindViewById(int id) => Content?.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => FindViewById(id) as T;

        public void RunOnUiThread(Action action) { if (Device.IsMainThread) action(); else Device.Post(action); }

        public override void StartActivity(Intent intent) => Device.Launch(intent, this, -1);
        public ComponentName ComponentName => new ComponentName(this, GetType());
        public virtual void StartActivityForResult(Intent intent, int requestCode) => Device.Launch(intent, this, requestCode);
        public void SetResult(Result resultCode, Intent data) { ResultCode = resultCode; ResultData = data; }
        public virtual void Finish()
        {
            if (IsFinishing) return;
            IsFinishing = true;
            Device.Post(() => Device.Close(this));
        }
        bool menuPending, menuBuilding;
        /// <summary>The menu is built again on the main thread's next turn (asking again while it is built does nothing).</summary>
        public void InvalidateOptionsMenu()
        {
            if (menuPending || menuBuilding || State == ActivityState.New || State == ActivityState.Destroyed) return;
            menuPending = true;
            Device.Post(() => { menuPending = false; if (State != ActivityState.Destroyed) RebuildMenu(); });
        }
        internal void RebuildMenu()
        {
            menuBuilding = true;
            try { BuildOptionsMenu(); } finally { menuBuilding = false; }
        }
        /// <summary>
        /// This stub shows no prompt and reports every requested permission as Granted on the
        /// queue's next turn, unlike Android, which asks the user and can report Denied.
        /// </summary>
        public void RequestPermissions(string[] permissions, int requestCode) =>
            Device.Post(() => OnRequestPermissionsResult(requestCode, permissions, permissions.Select(p => Permission.Granted).ToArray()));

        internal virtual void BuildOptionsMenu()
        {
            var menu = new MenuBuilder(this);
            OnCreateOptionsMenu(menu);
            OnPrepareOptionsMenu(menu);
            OptionsMenu = menu;
        }

        // The steps of the lifecycle, run by the device in the order Android runs them.
        internal virtual void DoCreate() { State = ActivityState.Created; OnCreate(null); OnPostCreate(null); }
        internal virtual void DoStart() { if (State == ActivityState.Stopped) OnRestart(); State = ActivityState.Started; OnStart(); }
        // The options menu is built on the first resume; after that only InvalidateOptionsMenu builds it again, as on Android.
        internal virtual void DoResume() { State = ActivityState.Resumed; OnResume(); OnPostResume(); if (OptionsMenu == null) RebuildMenu(); }
        internal virtual void DoPause() { State = ActivityState.Paused; OnPause(); }
        internal virtual void DoStop() { State = ActivityState.Stopped; OnStop(); }
        // A destroyed activity's dialogs leave the screen with its windows (Android logs them as leaked; no dismiss callback).
        internal virtual void DoDestroy() { State = ActivityState.Destroyed; OnDestroy(); lock (Device.Dialogs) Device.Dialogs.RemoveAll(d => d.Context == this); }
        internal virtual void DoResult(int requestCode, Result result, Intent data) => OnActivityResult(requestCode, result, data);
        internal void DoNewIntent(Intent intent) => OnNewIntent(intent);
        internal virtual bool DoMenuItem(IMenuItem item) => OnOptionsItemSelected(item);
    }

    public static partial class Device
    {
        /// <summary>
        /// Starts the app as the launcher does: the activity marked MainLauncher in the app assembly
        /// is created and resumed; the queue then runs until idle. Returns the activity on top.
        /// </summary>
        public static Activity Start(Assembly app = null, int timeoutMs = 15000)
        {
            int working = Working();
            var a0 = app ?? App ?? Assembly.GetEntryAssembly();
            if (a0 != App) { App = a0; resource = null; names = null; }
            TakeMainThread();
            var main = App.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)
                ?? throw new InvalidOperationException("No activity with MainLauncher = true in " + App.GetName().Name);
            var app0 = App.GetTypes().FirstOrDefault(t => typeof(Application).IsAssignableFrom(t) && !t.IsAbstract);
            if (app0 != null && Application.Context?.GetType() != app0)
            {
                var a = (Application)Activator.CreateInstance(app0, IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer);
                Application.Context = a;
                a.OnCreate();
            }
            Launch(new Intent(Application.Context, main) { Action = Intent.ActionMain }, null, -1);
            // Firebase hands the device's push token to the app's messaging service, if it has one, once fetched: after the launcher started.
            Post(() => { foreach (var s in MessagingServices()) s.OnNewToken(PushToken); });
            RunUntilIdle(timeoutMs, baseline: working);
            return Current;
        }

        /// <summary>Starts an activity of the app (or shows an outside intent): runs on the main-thread queue.</summary>
        public static void Launch(Intent intent, Activity from, int requestCode)
        {
            var type = intent.Component?.Type ?? (intent.Component != null ? App?.GetType(intent.Component.ClassName) : null) ?? Serving(intent);
            if (type == null)
            {
                // Another app's component or scheme (a car-sharing app's): no such app is on the phone.
                if (intent.Component != null && intent.Component.PackageName != PackageName || intent.Scheme is string scheme && !OutsideSchemes.Contains(scheme))
                    throw new ActivityNotFoundException("No Activity found to handle " + (intent.DataString ?? intent.Component.ClassName));
                OpenExternal((intent.Action ?? "intent") + " " + (intent.DataString ?? intent.Type ?? "") + (intent.Extras.IsEmpty ? "" : " " + intent.Extras));
                if (requestCode >= 0 && from != null) Post(() => from.DoResult(requestCode, Result.Canceled, null));
                return;
            }
            Post(() => Open(type, intent, from, requestCode));
        }

        /// <summary>What the phone's own apps take: browser, phone, messages, mail, store, maps, files.</summary>
        static readonly string[] OutsideSchemes = { "http", "https", "tel", "sms", "smsto", "mailto", "market", "geo", "content", "file" };

        static Type Serving(Intent intent) => intent.Action == null || App == null ? null : App.GetTypes().FirstOrDefault(t =>
            t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(intent.Action) && (f.DataScheme == null || f.DataScheme == intent.Scheme)));

        static void Open(Type type, Intent intent, Activity from, int requestCode)
        {
            var attr = type.GetCustomAttribute<ActivityAttribute>();
            var prev = Current;
            // A new intent for the activity on top goes to OnNewIntent only: Intent stays the one that started it (Android's getIntent()).
            if (prev != null && prev.GetType() == type && (attr?.LaunchMode == LaunchMode.SingleTop || intent.Flags.HasFlag(ActivityFlags.SingleTop)))
            {
                prev.DoPause(); prev.DoNewIntent(intent); prev.DoResume();
                return;
            }
            if (intent.Flags.HasFlag(ActivityFlags.ClearTop) && Activities.FirstOrDefault(a => a.GetType() == type) is Activity existing)
            {
                foreach (var a in Activities.Skip(Activities.IndexOf(existing) + 1).Reverse().ToArray()) Destroy(a);
                if (attr?.LaunchMode == LaunchMode.SingleTop || intent.Flags.HasFlag(ActivityFlags.SingleTop))
                {
                    existing.DoStart(); existing.Intent = intent; existing.DoNewIntent(intent); existing.DoResume();
                    return;
                }
                // A standard activity is finished too and made again with the new intent.
                Destroy(existing);
                prev = null;
            }
            if (prev?.State == ActivityState.Resumed) prev.DoPause();
            var act = (Activity)Activator.CreateInstance(type);
            act.Intent = intent;
            act.Caller = from;
            act.RequestCode = requestCode;
            if (intent.Flags.HasFlag(ActivityFlags.ForwardResult) && from != null) { act.Caller = from.Caller; act.RequestCode = from.RequestCode; }
            Activities.Add(act);
            act.DoCreate();
            if (act.IsFinishing) { Close(act); return; }
            act.DoStart();
            act.DoResume();
            if (prev != null && prev.State != ActivityState.Destroyed)
            {
                prev.DoStop();
                if (prev.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true) Destroy(prev);
            }
        }

        /// <summary>Finishes an activity: the one below comes back and gets the result it asked for.</summary>
        internal static void Close(Activity act)
        {
            if (!Activities.Contains(act)) return;
            bool top = Current == act;
            if (act.State == ActivityState.Resumed) act.DoPause();
            Activities.Remove(act);
            if (top && Current is Activity below)
            {
                if (act.RequestCode >= 0 && act.Caller == below) below.DoResult(act.RequestCode, act.ResultCode, act.ResultData);
                if (below.State != ActivityState.Started) below.DoStart();
                below.DoResume();
            }
            else if (act.RequestCode >= 0 && act.Caller != null && Activities.Contains(act.Caller))
                act.Caller.DoResult(act.RequestCode, act.ResultCode, act.ResultData);
            if (act.State != ActivityState.Stopped && act.State != ActivityState.New) act.DoStop();
            act.DoDestroy();
        }

        static void Destroy(Activity act)
        {
            Activities.Remove(act);
            if (act.State == ActivityState.Resumed) act.DoPause();
            if (act.State == ActivityState.Paused || act.State == ActivityState.Started) act.DoStop();
            act.DoDestroy();
        }

        /// <summary>The back key: closes an open dialog, else goes to the activity on top.</summary>
        public static void Back()
        {
            var d = TopDialog;
            if (d != null) { if (d.Cancelable) d.Cancel(); return; }
            Current?.OnKeyDown(Keycode.Back, new KeyEvent(KeyEventActions.Down, Keycode.Back));
        }

        /// <summary>Taps an item of the options menu (toolbar) of the activity on top.</summary>
        public static bool TapMenu(int itemId)
        {
            var a = Current;
            var item = a?.OptionsMenu?.FindItem(itemId) ?? (itemId == Android.Resource.Id.Home && a != null ? new MenuItemImpl(new MenuBuilder(a), itemId, 0) : null);
            if (item == null) return false;
            ((MenuItemImpl)item).Tap(() => a.DoMenuItem(item));
            return true;
        }
    }
}

namespace Android.Content.PM
{
    /// <summary>
    /// This stub has an empty body, unlike Android's PackageManager, an abstract class with many
    /// members for querying installed packages, components and permissions.
    /// </summary>
    public class PackageManager : Java.Lang.Object
    {
    }
}
