/*
 * Starts helper Python scripts from the repository's stubs folder as child processes for tests.
 * Each script must print a line starting with "ready" before the constructor returns, and is sent
 * SIGTERM on Dispose. Subclasses supply the script and its arguments. Test parallelization is
 * disabled for the whole assembly, so test collections run one after another rather than at once.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RalvaLia.Tests
{
    /// <summary>Runs a stand-in script of stubs/ until disposed; the script prints "ready" once it serves.</summary>
    class StandIn : IDisposable
    {
        readonly Process process;

        /// <summary>
        /// Walks up from the test assembly's folder until a folder holds RalvaLia.slnx. If no
        /// folder does, GetDirectoryName eventually returns null and Path.Combine throws.
        /// </summary>
        public static string RepoRoot
        {
            get
            {
                var dir = Path.GetDirectoryName(typeof(StandIn).Assembly.Location);
                while (!File.Exists(Path.Combine(dir, "RalvaLia.slnx")))
                    dir = Path.GetDirectoryName(dir.TrimEnd('/'));
                return dir;
            }
        }

        /// <summary>
        /// Binding to port 0 lets the OS pick a free loopback port, which is read back and released
        /// for the script to bind.
        /// </summary>
        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Blocks until the script's first output line. If the script exits without printing,
        /// ReadLine returns null and the StartsWith assertion fails.
        /// </summary>
        public StandIn(string script, string arguments)
        {
            process = Process.Start(new ProcessStartInfo("python3", Path.Combine(RepoRoot, "stubs", script) + " " + arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            });
            Assert.StartsWith("ready", process.StandardOutput.ReadLine());
        }

        public void Dispose()
        {
            // Sends SIGTERM through the kill command, then waits up to 5 seconds for the script to
            // exit.
            Process.Start("kill", "-TERM " + process.Id).WaitForExit();
            process.WaitForExit(5000);
        }
    }

    /// <summary>The AT-50 simulator on /dev/ttyUSB50 with the given records (JSON).</summary>
    sealed class At50Simulator : StandIn
    {
        public const string Port = "/dev/ttyUSB50";

        /// <summary>
        /// The records JSON is written to a new directory and passed by path; silent adds the
        /// --silent flag.
        /// </summary>
        public At50Simulator(string recordsJson, bool silent = false)
            : base("AT50/at50sim.py", $"--port {Port} --records {WriteRecords(recordsJson)}" + (silent ? " --silent" : ""))
        {
        }

        static string WriteRecords(string json)
        {
            var records = Path.Combine(CoreTests.NewDir(), "records.json");
            File.WriteAllText(records, json);
            return records;
        }

        /// <summary>Two days out of order, an empty slot, a day with noise and a day that answers an error.</summary>
        public const string Records = @"{""version"": ""AT-50 V1.0 "", ""slots"": 6, ""days"": [
  {""index"": 7, ""date"": ""2024-03-05"", ""dayCount"": 7, ""totalIssueCount"": 20, ""totalLossCount"": 2,
   ""totalLossAmount"": 1000, ""totalDayAmount"": 9600, ""prevDayAnnually"": 150000, ""monthlyAmount"": 30000, ""annuallyAmount"": 159600,
   ""records"": [{""issueCount"": 12, ""key"": 1, ""lossCount"": 2, ""amount"": 500},
                 {""issueCount"": 2, ""key"": 2, ""lossCount"": 0, ""amount"": 1200},
                 {""issueCount"": 3, ""key"": 3, ""lossCount"": 0, ""amount"": 1},
                 {""issueCount"": 1, ""key"": 4, ""lossCount"": 0, ""amount"": 5},
                 {""issueCount"": 2, ""key"": 0, ""lossCount"": 0, ""amount"": 600}]},
  {""index"": 2, ""date"": ""2024-03-04"", ""dayCount"": 2, ""totalIssueCount"": 1, ""totalLossCount"": 0,
   ""totalLossAmount"": 0, ""totalDayAmount"": 500, ""prevDayAnnually"": 149500, ""monthlyAmount"": 20400, ""annuallyAmount"": 150000,
   ""noise"": true, ""records"": [{""issueCount"": 1, ""key"": 1, ""lossCount"": 0, ""amount"": 500}]},
  {""index"": 9, ""date"": ""2024-03-06"", ""error"": 4}]}";
    }
}
