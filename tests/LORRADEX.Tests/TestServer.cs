using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;

namespace LORRADEX.Tests
{
    /// <summary>
    /// Starts the web service stand-in (stubs/Server) once for the test run, on a free port of
    /// 127.0.0.1, and points the app at it (LORRADEX_SERVICE_URL); it is stopped when the run ends.
    /// </summary>
    static class TestServer
    {
        static string url;
        static Process server;

        /// <summary>
        /// The planner's night notice, the radiobus pickup time that the app proposes and the Point's free
        /// slots depend on the hour: the run (and the stand-in, which inherits TZ) sees a time zone in
        /// which it is about noon, whatever the machine's hour.
        /// </summary>
        static void NoonZone()
        {
            int offset = (48 - DateTime.UtcNow.Hour) % 24 - 12;
            Environment.SetEnvironmentVariable("TZ", "Etc/GMT" + (offset > 0 ? "-" : "+") + Math.Abs(offset));
            TimeZoneInfo.ClearCachedData();
        }

        /// <summary>The stand-in's base address; starts it on the first call.</summary>
        public static string Start()
        {
            lock (typeof(TestServer))
            {
                if (url != null && !server.HasExited) return url;
                NoonZone();
                var listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                var port = ((IPEndPoint)listener.LocalEndpoint).Port;
                listener.Stop();
                var dll = typeof(TestServer).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "ServerDll").Value;
                var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
                foreach (var a in new[] { dll, "--urls", $"http://127.0.0.1:{port}" }) start.ArgumentList.Add(a);
                var log = new StringBuilder();
                server = Process.Start(start);
                server.OutputDataReceived += (s, e) => { lock (log) log.AppendLine(e.Data); };
                server.ErrorDataReceived += (s, e) => { lock (log) log.AppendLine(e.Data); };
                server.BeginOutputReadLine();
                server.BeginErrorReadLine();
                AppDomain.CurrentDomain.ProcessExit += (s, e) => { try { server.Kill(true); } catch (InvalidOperationException) { } };
                var candidate = $"http://127.0.0.1:{port}";
                using var http = new HttpClient { Timeout = TimeSpan.FromSeconds(2) };
                for (var until = DateTime.UtcNow.AddSeconds(30); ; Thread.Sleep(100))
                {
                    try { if (http.GetAsync(candidate + "/v3/it/status").Result.IsSuccessStatusCode) break; }
                    catch (AggregateException) { }
                    if (server.HasExited || DateTime.UtcNow > until)
                        lock (log) throw new InvalidOperationException($"The web service stand-in did not start ({dll}):\n{log}");
                }
                Environment.SetEnvironmentVariable("LORRADEX_SERVICE_URL", url = candidate);
                return url;
            }
        }
    }
}
