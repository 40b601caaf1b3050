using System;
using System.Runtime.ExceptionServices;
using System.Threading;
using LORRADEX.CoreShared.Utils;
using Android.App;
using StandIn;

namespace LORRADEX.Tests
{
    /// <summary>
    /// Runs a test on a thread of its own that plays the phone's main thread: the app starts from its
    /// launcher activity on a new device, against the web service stand-in, as a user who has already
    /// answered the tracking question; the test drives it through the shell.
    /// </summary>
    static class TestApp
    {
        public static void Run(Action<Shell> test, string language = "it")
        {
            TestServer.Start();
            Exception error = null;
            var main = new Thread(() =>
            {
                try
                {
                    TestDevice.Fresh();
                    Android.App.Device.Language = language;
                    AppPreferences.CanTrackActivity = false;
                    // A new app process starts with no section, open custom tab or running update left from an earlier run.
                    LorbeVo.MainActivity.lastSelectedSection = LorbeVo.FragmentID.NullFragment;
                    LorbeVo.WebViewActivity.ChromeTabActivityOpen = false;
                    AppPreferences.UpdateServiceIsRunning = false;
                    var shell = new Shell(typeof(LorbeVo.SplashActivity).Assembly);
                    int working = Device.Working();
                    shell.Start();
                    // As a user would, the test waits until the first start's data update (in English the whole
                    // database, swapped in by a worker) has ended.
                    for (var until = DateTime.UtcNow.AddSeconds(30); DateTime.UtcNow < until && (AppPreferences.UpdateServiceIsRunning
                        || !string.IsNullOrEmpty(AppPreferences.UpdateServiceFileDownloadedPath) || AppPreferences.UpdateServiceLastCheck != DateTime.Now.ToString("yyyy-MM-dd HH"));)
                        Device.RunUntilIdle(1000, baseline: working);
                    test(shell);
                    // The app's last work ends in this test's data folder, not in the next test's.
                    Device.RunUntilIdle(baseline: working);
                }
                catch (Exception e) { error = e; }
            });
            main.Start();
            main.Join();
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
        }
    }
}
