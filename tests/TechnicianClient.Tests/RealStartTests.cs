/*
 * Starts the client and the services as separate mono processes in a temporary directory, then
 * checks exit codes, the titles of the dialogs that appeared, and the metadata cache file. The
 * constructor copies the built .dll, .exe and .xml files into that directory. WriteConfig writes
 * an appSettings file for each program, and StartServices waits for the first output line of the
 * services. RunClient polls every 300 ms, for up to 60 seconds, for windows with the error title
 * or the main client title; it records each title, sends Return to that window, and kills a client
 * that is still running at the end. Dispose ends the services process if it is still running.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace BrariVan.Application.TechnicianClient.Tests
{
    /// <summary>
    /// The start-up from a real start: the client and the services stand-in as processes, their dialogs
    /// closed with xdotool on the display.
    /// </summary>
    public class RealStartTests : IDisposable
    {
        /// <summary>
        /// No process listens on ClosedPort in these tests, so a client pointed at it cannot reach
        /// the services.
        /// </summary>
        private const int ServicesPort = 18736;
        private const int ClosedPort = 18799;

        /// <summary>
        /// The exit code -1 as the process's parent sees it here (one byte).
        /// </summary>
        private const int ExitCodeMinusOne = 255;
        /// <summary>
        /// A GUID-named directory for each test instance, so separate tests share no config, cache
        /// or log files.
        /// </summary>
        private readonly string _directory = Path.Combine(Path.GetTempPath(), "brarivan-" + Guid.NewGuid().ToString("N"));
        private Process _services;

        public RealStartTests()
        {
            Directory.CreateDirectory(_directory);
            foreach (string file in Directory.GetFiles(TestServices.BaseDirectory).Where(f => f.EndsWith(".dll") || f.EndsWith(".exe") || f.EndsWith(".xml")))
            {
                File.Copy(file, Path.Combine(_directory, Path.GetFileName(file)));
            }
        }

        /// <summary>
        /// The en-US label cache, under the Cache directory that the client config names relative
        /// to the working directory.
        /// </summary>
        private string CachePath
        {
            get { return Path.Combine(_directory, "Cache", "Metadata.en-US.xml"); }
        }

        /// <summary>
        /// Only the services process is ended here, because RunClient already ends each client
        /// itself.
        /// </summary>
        public void Dispose()
        {
            if (_services != null && !_services.HasExited)
            {
                _services.Kill();
            }
        }

        private void WriteConfig(string program, params string[] settings)
        {
            string adds = String.Concat(settings.Select(s => s.Split(new[] { '=' }, 2)).Select(s => "<add key=\"" + s[0] + "\" value=\"" + s[1] + "\" />"));
            // Written as program.exe.config beside the executable, the file the runtime reads as
            // that program's configuration.
            File.WriteAllText(Path.Combine(_directory, program + ".exe.config"), "<configuration><appSettings>" + adds + "</appSettings></configuration>");
        }

        private void StartServices()
        {
            WriteConfig("BrariVanServices", "Port=" + ServicesPort, "DataFile=BrariVanServices.Data.xml");
            _services = Process.Start(new ProcessStartInfo("mono", "BrariVanServices.exe") { WorkingDirectory = _directory, UseShellExecute = false, RedirectStandardOutput = true });
            // Blocks until the services write a first line, so the client is not started before
            // that.
            _services.StandardOutput.ReadLine();
        }

        /// <summary>
        /// Runs the client until it ends, pressing Enter on each of its dialogs; gives its exit code.
        /// </summary>
        private int RunClient(int port, List<string> dialogs, out string output, params string[] args)
        {
            // Points the client at the given port, a relative cache directory, a log directory
            // inside the temporary directory, and the administration add-in.
            WriteConfig("TechnicianClient", "ServicesUrl=tcp://localhost:" + port + "/", "ClientDataCacheDirectory=Cache",
                "LogDirectory=" + Path.Combine(_directory, "Logs"), "AddIns=BrariVan.Application.TechnicianClient.AddIn.Administration.AdministrationAddIn, TechnicianClient");
            var client = Process.Start(new ProcessStartInfo("mono", "TechnicianClient.exe " + String.Join(" ", args))
            {
                WorkingDirectory = _directory,
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            // Output is read in the background so that a full pipe cannot stall the client while
            // the loop waits on it.
            var stdout = client.StandardOutput.ReadToEndAsync();
            DateTime deadline = DateTime.Now.AddSeconds(60);
            // WaitForExit(300) both paces the polling and ends the loop once the client has
            // exited. The deadline ends the loop for a client that never exits.
            while (!client.WaitForExit(300) && DateTime.Now < deadline)
            {
                // The anchored pattern matches only these two exact titles. A dialog still open at
                // the next poll can be recorded more than once, which is why the tests compare
                // Distinct.
                foreach (string window in Xdotool("search --name \"^BrariVan! (Error|Technician Client)$\"").Split('\n').Where(w => w.Length > 0))
                {
                    dialogs.Add(Xdotool("getwindowname " + window).Trim());
                    Xdotool("key --window " + window + " Return");
                }
            }

            if (!client.HasExited)
            {
                client.Kill();
            }

            // Result blocks until the client's output stream has ended.
            output = stdout.Result;
            return client.ExitCode;
        }

        private static string Xdotool(string arguments)
        {
            // Returns only standard output, so an empty string means no window matched the search.
            var xdotool = Process.Start(new ProcessStartInfo("xdotool", arguments) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
            string output = xdotool.StandardOutput.ReadToEnd();
            xdotool.WaitForExit();
            return output;
        }

        [Fact]
        public void Help_ShowsTheUsageDialogAndEndsWithZero()
        {
            var dialogs = new List<string>();
            string output;

            // -help shows one usage dialog, titled like the main window, and the client ends with
            // 0.
            int exitCode = RunClient(ClosedPort, dialogs, out output, "-help");

            Assert.Equal(0, exitCode);
            Assert.Equal(new[] { "BrariVan! Technician Client" }, dialogs.Distinct());
        }

        [Fact]
        public void ServicesNotRunning_ShowsTheStartupErrorAndEnds()
        {
            var dialogs = new List<string>();
            string output;

            int exitCode = RunClient(ClosedPort, dialogs, out output);

            // Unreachable services end the client with 0, and no metadata cache is written.
            Assert.Equal(0, exitCode);
            Assert.Equal(new[] { "BrariVan! Error" }, dialogs.Distinct());
            Assert.False(File.Exists(CachePath));
        }

        [Fact]
        public void NoLicenseOnTheServices_ShowsTheErrorAndEndsWithMinusOne_AlsoWhenValidating()
        {
            StartServices();
            var dialogs = new List<string>();
            string output;

            // The services here have no license, so both the normal run and -validate end with -1,
            // read as 255 by the parent.
            Assert.Equal(ExitCodeMinusOne, RunClient(ServicesPort, dialogs, out output));
            Assert.Equal(ExitCodeMinusOne, RunClient(ServicesPort, dialogs, out output, "-validate"));
            Assert.Equal(new[] { "BrariVan! Error" }, dialogs.Distinct());
        }

        [Fact]
        public void RefreshMetadata_RemovesTheLocalCacheAndTheLabelsAreFetchedAgain()
        {
            StartServices();
            Directory.CreateDirectory(Path.GetDirectoryName(CachePath));
            // A stale cache with one label. After the refresh, the file must hold labels fetched
            // again from the services.
            File.WriteAllText(CachePath, "<labels culture=\"en-US\"><label id=\"2055\">Stale</label></labels>");
            var dialogs = new List<string>();
            string output;

            RunClient(ServicesPort, dialogs, out output, "-refreshMetadata");

            Assert.Contains("***** Local metadata cache removed.", output);
            Assert.DoesNotContain("Stale", File.ReadAllText(CachePath));
            Assert.Contains("Invalid Login", File.ReadAllText(CachePath));
        }
    }
}
