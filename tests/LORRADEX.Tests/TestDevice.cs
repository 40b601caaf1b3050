using System;
using System.IO;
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
            return Device.DataDir;
        }
    }
}
