// Stand-in for the phone: the device shell. Starts the web service stand-in, then the app on the device stand-in, and
// takes shell commands from standard input, one a line; after each it prints the screen. Options: --keep DIR (the
// device data folder, kept; default a fresh temp folder, deleted at the end), --location LAT LON.
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Android.App;
using StandIn;

string keep = null;
for (int i = 0; i < args.Length; i++)
{
    if (args[i] == "--keep" && i + 1 < args.Length) keep = args[++i];
    else if (args[i] == "--location" && i + 2 < args.Length)
    {
        Device.Latitude = double.Parse(args[++i], CultureInfo.InvariantCulture);
        Device.Longitude = double.Parse(args[++i], CultureInfo.InvariantCulture);
    }
    else { Console.Error.WriteLine("usage: Device [--keep DIR] [--location LAT LON]"); return 2; }
}
Device.DataDir = Path.GetFullPath(keep ?? Path.Combine(Path.GetTempPath(), "lorradex-device-" + Guid.NewGuid().ToString("N")));
Directory.CreateDirectory(Device.DataDir);

// The web service stand-in, on a free loopback port; the app's service address points at it.
var probe = new TcpListener(IPAddress.Loopback, 0);
probe.Start();
int port = ((IPEndPoint)probe.LocalEndpoint).Port;
probe.Stop();
var url = "http://127.0.0.1:" + port;
var serverDll = typeof(Shell).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "ServerDll").Value;
var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
foreach (var a in new[] { serverDll, "--urls", url }) start.ArgumentList.Add(a);
start.Environment["Logging__LogLevel__Default"] = "Warning";
var server = Process.Start(start);
server.OutputDataReceived += (s, e) => { if (e.Data != null) Console.Error.WriteLine("server: " + e.Data); };
server.ErrorDataReceived += (s, e) => { if (e.Data != null) Console.Error.WriteLine("server: " + e.Data); };
server.BeginOutputReadLine();
server.BeginErrorReadLine();
void Stop()
{
    try { if (!server.HasExited) { server.Kill(true); server.WaitForExit(5000); } } catch (InvalidOperationException) { }
    if (keep == null) try { Directory.Delete(Device.DataDir, true); } catch (IOException) { }
}
AppDomain.CurrentDomain.ProcessExit += (s, e) => Stop();
AppDomain.CurrentDomain.UnhandledException += (s, e) => Stop();
Console.CancelKeyPress += (s, e) => Stop();
for (var until = DateTime.UtcNow.AddSeconds(30); ; Thread.Sleep(100))
{
    try { using var c = new TcpClient(); c.Connect(IPAddress.Loopback, port); break; }
    catch (SocketException) when (DateTime.UtcNow < until && !server.HasExited) { }
    catch (SocketException) { Console.Error.WriteLine("The web service stand-in did not start (" + serverDll + ")."); Stop(); return 1; }
}
Environment.SetEnvironmentVariable("LORRADEX_SERVICE_URL", url);

// The screens go to standard output; what the app writes to the console goes to standard error.
var screen = Console.Out;
Console.SetOut(Console.Error);
screen.WriteLine("device data: " + Device.DataDir + "; web service: " + url + "\n" + Shell.Help);
var shell = new Shell(Assembly.Load("LorbeVo"));
screen.Write(shell.Start());
for (string line; (line = Console.ReadLine()) != null;)
{
    line = line.Trim();
    if (line.Length == 0 || line.StartsWith('#')) continue;
    if (Console.IsInputRedirected) screen.WriteLine("> " + line);
    if (line == "quit") break;
    screen.Write(shell.Run(line));
    screen.Flush();
}
Stop();
return 0;
