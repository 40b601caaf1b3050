// Stand-in for the phone itself: the device state that the Android stand-in, the shell and tests share.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace Android.App
{
    /// <summary>
    /// The whole stand-in phone: folders, the main-thread queue, the activity stack, location,
    /// and what the app showed (toasts, dialogs) or handed to services (recorded calls).
    /// </summary>
    public static partial class Device
    {
        static string Env(string name) => Environment.GetEnvironmentVariable(name) is { Length: > 0 } v ? v : null;

        /// <summary>The app's private folder (files/, cache/, shared_prefs/, databases live under it).</summary>
        public static string DataDir = Env("DEVICE_DATA_DIR") ?? Path.Combine(Path.GetTempPath(), "android-device");
        /// <summary>The app's Assets folder, read by OpenAppPackageFileAsync and AssetManager.</summary>
        public static string AssetsDir = Env("DEVICE_ASSETS_DIR") ?? Path.Combine(AppContext.BaseDirectory, "Assets");
        /// <summary>The app's Resources folder (layout/, menu/, values/).</summary>
        public static string ResourcesDir = Env("DEVICE_RESOURCES_DIR") ?? Path.Combine(AppContext.BaseDirectory, "Resources");
        public static string PackageName = Env("DEVICE_PACKAGE") ?? "it.lorbevo.app";
        /// <summary>The phone's language (two letters); null follows the process culture.</summary>
        public static string Language = Env("DEVICE_LANGUAGE");
        public static bool Online = true;
        public static double Latitude = 45.464228, Longitude = 9.190017;

        /// <summary>The app assembly (holds the activities and the generated Resource class).</summary>
        public static Assembly App;

        public static readonly List<Activity> Activities = new();
        public static Activity Current => Activities.Count > 0 ? Activities[^1] : null;
        public static readonly List<string> Toasts = new();
        public static readonly List<Dialog> Dialogs = new();
        public static Dialog TopDialog { get { lock (Dialogs) return Dialogs.LastOrDefault(); } }
        public static readonly List<string> Calls = new();
        public static event Action<string> Recorded;

        public static void Record(string what)
        {
            lock (Calls) Calls.Add(what);
            Recorded?.Invoke(what);
        }

        public static string Folder(string name)
        {
            var d = Path.Combine(DataDir, name);
            Directory.CreateDirectory(d);
            return d;
        }

        // ---- main thread ----
        static readonly List<(long due, long seq, Action run)> queue = new();
        static long seq, now;
        static int busy;
        /// <summary>The thread that plays Android's main thread: the one that started the device.</summary>
        public static Thread MainThread = Thread.CurrentThread;
        public static bool IsMainThread => Thread.CurrentThread == MainThread;
        /// <summary>Virtual milliseconds since start; delayed posts fall due against it.</summary>
        public static long Now { get { lock (queue) return now; } }

        /// <summary>
        /// The main thread's synchronization context, as Android's UI thread has: awaits and
        /// TaskScheduler.FromCurrentSynchronizationContext come back through the queue. When the main
        /// thread is blocked (a .Wait() on a task, not the idle wait of RunUntilIdle), the continuations
        /// posted here run on a helper thread instead, so such waits finish.
        /// </summary>
        sealed class MainContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state)
            {
                Action a = () => d(state);
                lock (queue) fromContext.Add(a);
                Device.Post(a);
                if (rescuer == null) lock (queue) if (rescuer == null) { rescuer = new Thread(Rescue) { IsBackground = true, Name = "main-thread rescuer" }; rescuer.Start(); }
            }
            public override void Send(SendOrPostCallback d, object state)
            {
                if (IsMainThread) { d(state); return; }
                using var done = new ManualResetEventSlim();
                Device.Post(() => { try { d(state); } finally { done.Set(); } });
                done.Wait();
            }
            public override SynchronizationContext CreateCopy() => this;
        }
        static readonly MainContext context = new();
        static readonly HashSet<Action> fromContext = new();
        static Thread rescuer;
        static volatile bool idle;

        static void Rescue()
        {
            int blocked = 0;
            while (true)
            {
                Thread.Sleep(20);
                blocked = !idle && (MainThread.ThreadState & ThreadState.WaitSleepJoin) != 0 ? blocked + 1 : 0;
                if (blocked < 3) continue;
                List<Action> run;
                lock (queue)
                {
                    var due = queue.Where(q => q.due <= now && fromContext.Contains(q.run)).ToList();
                    foreach (var q in due) { queue.Remove(q); fromContext.Remove(q.run); }
                    run = due.Select(q => q.run).ToList();
                }
                foreach (var r in run)
                    try { r(); } catch (Exception e) { Record("CRASH " + e); }
            }
        }

        /// <summary>Makes the calling thread the main thread (with its synchronization context).</summary>
        public static void TakeMainThread()
        {
            MainThread = Thread.CurrentThread;
            SynchronizationContext.SetSynchronizationContext(context);
        }

        public static void Post(Action run, long delayMs = 0)
        {
            lock (queue) queue.Add((now + Math.Max(0, delayMs), seq++, run));
        }

        /// <summary>Runs one item that is due now; false when none is.</summary>
        public static bool RunOne()
        {
            Action run;
            lock (queue)
            {
                var due = queue.Where(q => q.due <= now).OrderBy(q => q.due).ThenBy(q => q.seq).ToList();
                if (due.Count == 0) return false;
                queue.Remove(due[0]);
                run = due[0].run;
                fromContext.Remove(run);
            }
            var ctx = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(context);
            try { run(); }
            catch (Exception e) { Record("CRASH " + e); Console.Error.WriteLine("Main thread: " + e); }
            finally { SynchronizationContext.SetSynchronizationContext(ctx); }
            return true;
        }

        /// <summary>Thread-pool threads running work now: a worker that sleeps or waits counts, an await on I/O doesn't.</summary>
        public static int Working()
        {
            ThreadPool.GetMaxThreads(out int max, out _);
            ThreadPool.GetAvailableThreads(out int free, out _);
            return max - free;
        }

        /// <summary>
        /// Runs the main-thread queue until nothing is due and background work has been quiet for a
        /// moment, at most timeoutMs of real time. Delayed posts due within skipMs of virtual time are
        /// run by moving the virtual clock forward. Workers beyond the baseline (those running before
        /// the command, by default before this call) are waited for, e.g. a search that sleeps first.
        /// </summary>
        public static void RunUntilIdle(int timeoutMs = 15000, int skipMs = 10000, int? baseline = null)
        {
            int before = baseline ?? Working();
            var end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            long limit = Now + skipMs;
            long done = ThreadPool.CompletedWorkItemCount;
            var quietSince = DateTime.UtcNow;
            var mainSince = DateTime.UtcNow;
            while (DateTime.UtcNow < end)
            {
                if (RunOne()) { quietSince = mainSince = DateTime.UtcNow; continue; }
                long c = ThreadPool.CompletedWorkItemCount;
                bool working = Working() > before;
                bool background = working || c != done || ThreadPool.PendingWorkItemCount > 0 || Volatile.Read(ref busy) > 0;
                done = c;
                if (Volatile.Read(ref busy) > 0) mainSince = DateTime.UtcNow;
                if (background) quietSince = DateTime.UtcNow;
                // A host that keeps the thread pool ticking (a test runner) is never quiet: a second with no
                // main-thread work, no web request and no worker of the app counts as quiet too.
                if ((DateTime.UtcNow - quietSince).TotalMilliseconds >= 150 || !working && (DateTime.UtcNow - mainSince).TotalMilliseconds >= 1000)
                {
                    lock (queue)
                    {
                        if (queue.Count == 0) return;
                        long next = queue.Min(q => q.due);
                        if (next > limit) return;
                        now = next;
                    }
                    continue;
                }
                idle = true;
                Thread.Sleep(10);
                idle = false;
            }
        }

        /// <summary>Counts background work the idle wait should wait for (such as web requests).</summary>
        public static void Busy(int delta) => Interlocked.Add(ref busy, delta);

        // ---- resources of the app ----
        static Type resource;
        /// <summary>The push token Firebase gives this device.</summary>
        public static string PushToken = "device-push-token";
        static Type ResourceClass => resource ??= (App ?? Assembly.GetEntryAssembly())?.GetTypes().FirstOrDefault(t => t.Name == "Resource" && t.GetNestedType("Id") != null);

        /// <summary>Resource kinds as Resources/ names them and as the generated Resource class names its nested classes.</summary>
        static readonly Dictionary<string, string> kinds = new()
        {
            ["anim"] = "Animation", ["animator"] = "Animator", ["array"] = "Array", ["attr"] = "Attribute", ["bool"] = "Boolean", ["color"] = "Color",
            ["dimen"] = "Dimension", ["drawable"] = "Drawable", ["font"] = "Font", ["id"] = "Id", ["integer"] = "Integer", ["layout"] = "Layout",
            ["menu"] = "Menu", ["mipmap"] = "Mipmap", ["raw"] = "Raw", ["string"] = "String", ["style"] = "Style", ["xml"] = "Xml"
        };

        /// <summary>The id of a resource of the app's Resource class by kind ("id", "layout", "drawable", "dimen", ...) and name, 0 if none.</summary>
        public static int ResourceId(string kind, string name)
        {
            var cls = kinds.TryGetValue(kind, out var k) ? k : kind;
            var nested = ResourceClass?.GetNestedTypes().FirstOrDefault(t => string.Equals(t.Name, cls, StringComparison.OrdinalIgnoreCase));
            var f = nested?.GetField(name, BindingFlags.Public | BindingFlags.Static) ?? nested?.GetFields().FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));
            return f != null && f.FieldType == typeof(int) ? (int)f.GetValue(null) : 0;
        }

        static Dictionary<int, (string kind, string name)> names;
        /// <summary>The kind (as Resources/ names it) and name of an id of the app's Resource class (or of Android.Resource).</summary>
        public static (string kind, string name) ResourceName(int id)
        {
            if (names == null)
            {
                var n = new Dictionary<int, (string, string)>();
                foreach (var c in new[] { typeof(Android.Resource), ResourceClass }.Where(t => t != null))
                    foreach (var t in c.GetNestedTypes())
                        foreach (var f in t.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                            n.TryAdd((int)f.GetValue(null), (kinds.FirstOrDefault(k => k.Value == t.Name).Key ?? t.Name.ToLowerInvariant(), f.Name));
                names = n;
            }
            return names.TryGetValue(id, out var r) ? r : (null, null);
        }

        /// <summary>Forgets what the last run showed and opened; the data folder stays.</summary>
        public static void Reset()
        {
            lock (queue) { queue.Clear(); fromContext.Clear(); now = 0; }
            Activities.Clear();
            lock (Dialogs) Dialogs.Clear();
            lock (Toasts) Toasts.Clear();
            lock (Calls) Calls.Clear();
            lock (External) External.Clear();
            lock (Notifications) Notifications.Clear();
            LocationCallbacks.Clear();
            Online = true; Latitude = 45.464228; Longitude = 9.190017;
            TakeMainThread();
        }

        public static void Toast(string text)
        {
            lock (Toasts) Toasts.Add(text);
            Record("Toast " + text);
        }
    }
}
