using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace Tests.Fetcher
{
    /// <summary>
    /// Test helper: a closed network made by stubs/LanMeter/netns-run.sh (two network namespaces
    /// joined by a veth pair, optionally with the LanMeter stand-in in the meter's namespace).
    /// Run(...) executes a test body on a dedicated thread that has entered the command's namespace
    /// (setns), so the library's search and the threads it starts see only that network.
    /// </summary>
    public sealed class ClosedNetwork : IDisposable
    {
        [DllImport("libc", SetLastError = true)]
        static extern int setns(int fd, int nstype);
        const int CLONE_NEWNET = 0x40000000;

        public const string MeterIp = "10.200.0.2";
        readonly Process _script;
        readonly string _name;

        /// <summary>Starts the network; standInArgs are LanMeter's arguments, none for a network with no meter.</summary>
        public ClosedNetwork(params string[] standInArgs)
        {
            string here = AppDomain.CurrentDomain.BaseDirectory;
            string root = here;
            while (!File.Exists(Path.Combine(root, "Meters.sln"))) root = Path.GetDirectoryName(root);
            _name = "fetchtest" + Process.GetCurrentProcess().Id + "x" + Interlocked.Increment(ref _count);
            string arguments = "\"" + Path.Combine(root, "stubs", "LanMeter", "netns-run.sh") + "\"";
            foreach (string arg in standInArgs) arguments += " \"" + arg.Replace("\"", "\\\"") + "\"";
            ProcessStartInfo info = new ProcessStartInfo("bash", arguments + " -- cat");
            info.EnvironmentVariables["LANMETER_NETNS"] = _name;
            info.EnvironmentVariables["LANMETER_EXE"] = Path.Combine(here, "LanMeter.exe");
            info.UseShellExecute = false;
            info.RedirectStandardInput = true;
            info.RedirectStandardOutput = true;
            _script = Process.Start(info);
            string line;
            while ((line = _script.StandardOutput.ReadLine()) != null && line != "ready") { }
            if (line == null) throw new InvalidOperationException("netns-run.sh failed");
        }
        static int _count;

        public void Run(Action body)
        {
            Exception failure = null;
            Thread thread = new Thread(() =>
            {
                try
                {
                    using (FileStream ns = new FileStream("/var/run/netns/" + _name + "h", FileMode.Open, FileAccess.Read))
                    {
                        if (setns((int)ns.SafeFileHandle.DangerousGetHandle(), CLONE_NEWNET) != 0)
                            throw new InvalidOperationException("setns failed: " + Marshal.GetLastWin32Error());
                    }
                    body();
                }
                catch (Exception e) { failure = e; }
            });
            thread.Start();
            thread.Join();
            if (failure != null) throw new Exception(failure.Message, failure);
        }

        public void Dispose()
        {
            _script.StandardInput.Close();
            _script.WaitForExit(10000);
        }
    }
}
