using System;
using System.IO;
using System.Threading;
using Android.App;

namespace LORRADEX.Tests
{
    /// <summary>
    /// Gives each test a new, empty device data folder on the Android stand-in.
    /// </summary>
    static class TestDevice
    {
        public static string Fresh()
        {
            Device.DataDir = Path.Combine(Path.GetTempPath(), "lorradex-tests", Guid.NewGuid().ToString("N"));
            Android.Content.SharedPreferences.Forget();
            Device.Reset();
            // The device's main-thread context stays off the test runner's thread: awaits there would wait on a queue that nothing runs.
            SynchronizationContext.SetSynchronizationContext(null);
            return Device.DataDir;
        }
    }
}
