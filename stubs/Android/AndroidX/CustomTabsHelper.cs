// Stand-in for the custom-tabs sample helper the app copied beside AndroidX.Browser: marks a tab intent to keep the app alive.
using Android.Content;

namespace AndroidX.Browser.CustomTabs
{
    public static class CustomTabsHelper
    {
        public const string ExtraKeepAlive = "android.support.customtabs.extra.KEEP_ALIVE";

        public static void AddKeepAliveExtra(Context context, Intent intent) => intent.PutExtra(ExtraKeepAlive, context.PackageName);
    }
}
