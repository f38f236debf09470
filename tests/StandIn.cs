using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

// Stand-ins keep state and the product code keeps process-wide settings, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Backend.Tests
{
    /// <summary>
    /// Starts a stand-in from stubs/ (built with the solution) on a free port and stops it when
    /// disposed. A stand-in prints a line starting with "listening" once it accepts connections.
    /// </summary>
    public sealed class StandIn : IDisposable
    {
        private readonly Process process;

        public int Port { get; private set; }

        public string Url { get { return "http://127.0.0.1:" + Port + "/"; } }

        public static string RepositoryRoot
        {
            get
            {
                var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
                while (!File.Exists(Path.Combine(dir.FullName, "Backend.sln"))) dir = dir.Parent;
                return dir.FullName;
            }
        }

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>Runs stubs/{name}/bin/{configuration}/net10.0/{name}.dll --port N with the given arguments.</summary>
        public StandIn(string name, params string[] arguments) : this(FreePort(), name, arguments)
        {
        }

        /// <summary>Runs it on a fixed port: the port of a fixed URL whose host name the hosts file points at this machine.</summary>
        public StandIn(int port, string name, params string[] arguments)
        {
            Port = port;
            // tests/bin/{configuration}/net48/
            string configuration = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\')).Parent.Name;
            string dll = Path.Combine(RepositoryRoot, "stubs", name, "bin", configuration, "net10.0", name + ".dll");
            var info = new ProcessStartInfo("dotnet", "\"" + dll + "\" --port " + Port + " " + string.Join(" ", arguments))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            process = Process.Start(info);
            var ready = new ManualResetEventSlim();
            process.OutputDataReceived += (s, e) => { if (e.Data != null && e.Data.StartsWith("listening")) ready.Set(); };
            process.ErrorDataReceived += (s, e) => { if (e.Data != null) Console.Error.WriteLine(name + ": " + e.Data); };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            if (!ready.Wait(TimeSpan.FromSeconds(60)))
            {
                Dispose();
                throw new InvalidOperationException(name + " did not start");
            }
        }

        public void Dispose()
        {
            try
            {
                if (!process.HasExited) process.Kill();
                process.WaitForExit(5000);
            }
            catch (InvalidOperationException)
            {
            }
        }
    }
}
