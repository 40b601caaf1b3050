// Stand-in for Android.App.Application and Activity basics (Mono.Android).
using System;
using Android.Content;
using Android.Views;

namespace Android.App
{
    public class Application : Context
    {
        public Application() { }
        public Application(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) { }
        static Context context;
        /// <summary>The application context; a plain one until the app's own Application is created.</summary>
        public static Context Context { get => context ??= new Application(); internal set => context = value; }
        public override Context ApplicationContext => this;
        public virtual void OnCreate() { }
    }

    public static partial class Device
    {
        static readonly Android.OS.PowerManager power = new();

        /// <summary>The system service of the given name (Context.GetSystemService).</summary>
        public static Java.Lang.Object Service(string name) => name switch
        {
            Context.PowerService => power,
            Context.SearchService => new SearchManager(),
            Context.NotificationService => new NotificationManager(),
            Context.InputMethodService => new Android.Views.InputMethods.InputMethodManager(),
            _ => null
        };
    }
}

namespace Android.App
{
    public class Service : Android.Content.Context
    {
    }
}
