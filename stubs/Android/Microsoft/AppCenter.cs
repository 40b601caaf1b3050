// Stand-in for the AppCenter SDK (core, Crashes, Analytics): calls are recorded on the device.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static void Start(string appSecret, params Type[] services) => Device.Record("AppCenter.Start " + string.Join(",", services.Select(s => s.Name)));
        public static void SetUserId(string userId) => Device.Record("AppCenter.SetUserId " + userId);
        public static Task SetEnabledAsync(bool enabled) { Device.Record("AppCenter.SetEnabled " + enabled); return Task.CompletedTask; }
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static Task SetEnabledAsync(bool enabled) { Device.Record("Crashes.SetEnabled " + enabled); return Task.CompletedTask; }
        /// <summary>
        /// Only the message is recorded; the properties and the stack trace are dropped and nothing
        /// is sent.
        /// </summary>
        public static void TrackError(Exception e, IDictionary<string, string> properties = null) => Device.Record("Crashes.TrackError " + e.Message);
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
    }
}
