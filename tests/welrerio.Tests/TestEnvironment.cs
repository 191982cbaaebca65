/*
 * Prepares the test run: a module initializer creates a unique temporary data folder and picks a
 * free loopback port. It then points the app's base, chat hub, chat and video URLs at that port
 * through environment variables. StartServers launches the Servers.dll process on the port once,
 * guarded by a lock on the output list, and blocks until the output reports it is listening. The
 * same list keeps every output line, and LastSmsCode searches it for the latest texted code.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading;

namespace welrerio.Tests
{
    /// <summary>
    /// The whole test run shares one fresh app data folder and one server stand-in (stubs/Servers) on a free port of
    /// 127.0.0.1, to which the app's settings point.
    /// </summary>
    static class TestEnvironment
    {
        static readonly List<string> output = new List<string>();
        static Process servers;

        public static int Port { get; private set; }

        /// <summary>
        /// Runs once when the test assembly loads, before its tests.
        /// </summary>
        [ModuleInitializer]
        internal static void Init()
        {
            var data = Path.Combine(Path.GetTempPath(), "welrerio-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(data);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", data);
            // Binding port 0 lets the OS choose a free port; the listener stops at once so the
            // server process can bind it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var root = $"http://127.0.0.1:{Port}";
            Environment.SetEnvironmentVariable("WELRERIO_BASE_URL", root + "/");
            Environment.SetEnvironmentVariable("WELRERIO_CHAT_HUB_URL", root + "/chathub");
            Environment.SetEnvironmentVariable("WELRERIO_CHAT_URL", root);
            Environment.SetEnvironmentVariable("WELRERIO_VIDEO_URL", root + "/ConnectorSuite.svc/GetVideoURL");
        }

        /// <summary>Starts the server stand-in once, built beside this test project with the same configuration.</summary>
        public static void StartServers()
        {
            lock (output)
            {
                if (servers != null) return;
                // From the test binary folder, parents are walked up to the one holding
                // welrerio.sln, and the DLL is found under stubs/Servers/bin with the same
                // configuration and framework folder names.
                var bin = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd('/'));
                var root = bin;
                while (!File.Exists(Path.Combine(root.FullName, "welrerio.sln"))) root = root.Parent;
                var dll = Path.Combine(root.FullName, "stubs", "Servers", "bin", bin.Parent.Name, bin.Name, "Servers.dll");
                servers = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\" {Port}") { RedirectStandardOutput = true, UseShellExecute = false });
                // Lines are added under the lock, and PulseAll wakes the wait loop below.
                servers.OutputDataReceived += (s, e) => { if (e.Data != null) lock (output) { output.Add(e.Data); Monitor.PulseAll(output); } };
                servers.BeginOutputReadLine();
                AppDomain.CurrentDomain.ProcessExit += (s, e) => servers.Kill();
                var deadline = DateTime.UtcNow.AddSeconds(60);
                // Monitor.Wait releases the lock so output can arrive; the loop rechecks every 500
                // ms and fails after 60 seconds or on exit, including the output so far.
                while (!output.Any(l => l.Contains("Now listening")))
                {
                    if (DateTime.UtcNow > deadline || servers.HasExited) throw new InvalidOperationException("The server stand-in did not start: " + string.Join("\n", output));
                    Monitor.Wait(output, 500);
                }
            }
        }

        /// <summary>The last code the backend "texted" to a mobile number.</summary>
        public static string LastSmsCode()
        {
            // The last match wins, so the newest code is returned; Last throws if no line matched.
            lock (output) return output.Select(l => Regex.Match(l, @"SMS to .*: code (\d+)")).Last(m => m.Success).Groups[1].Value;
        }
    }
}
