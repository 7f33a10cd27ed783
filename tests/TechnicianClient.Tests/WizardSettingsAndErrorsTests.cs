/*
 * Integration tests that drive the client through the shared support code. Each test's constructor
 * calls TestServices.Start, so every test begins with fresh services, license and client state,
 * and LoginTests.Login is used to reach the console. The tests cover the -wizard argument, the
 * license information dialog's text, the background loader finding TestAddIn, user settings
 * surviving a save and reload, and both unhandled-exception handlers.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using BrariVan.Application.Framework.AOM;
using BrariVan.Application.Framework.WinForms;
using BrariVan.Application.TechnicianClient.TechnicianClient;
using BrariVan.Utility.Threading;
using Xunit;

namespace BrariVan.Application.TechnicianClient.Tests
{
    /// <summary>
    /// The configuration wizard, the license information dialog, the background
    /// loader with the user settings, and unhandled exceptions.
    /// </summary>
    public class WizardSettingsAndErrorsTests
    {
        public WizardSettingsAndErrorsTests()
        {
            TestServices.Start();
        }

        [Fact]
        public void WizardArgument_ShowsTheConfigurationWizardInsteadOfTheConsole_ThenRestarts()
        {
            // The cast to object makes the string array a single argument instead of being taken
            // as the params array itself.
            Ui.Run(() => ClientReflection.Invoke("ProcessCommandLineArguments", (object)new[] { "-wizard" }));

            // No console opens, so Login returns null; the wizard dialog was logged and closed by
            // Ui's timer.
            Assert.Null(LoginTests.Login("jsmith", "tech"));

            Assert.Contains("Configuration Wizard", Ui.LastDialog);
            Assert.Null(Ui.OpenForm<LoginDialog>());
            Assert.True(ClientReflection.Get<bool>("_restart"));
        }

        [Fact]
        public void LicenseFileInformationDialog_ShowsTheLicenseText()
        {
            Ui.Run(() =>
            {
                using (var dialog = new LicenseFileInformationDialog())
                {
                    // ShowDialog blocks on the UI thread until Ui's timer logs and closes the
                    // dialog, so the checks below can read its text.
                    dialog.ShowDialog();
                }
            });

            Assert.Contains("License File Information", Ui.LastDialog);
            Assert.Contains("Serial number: BV-1234-5678", Ui.LastDialog);
            // Comes from the TieredTypes item that Licenses.Make adds by default.
            Assert.Contains("TieredTypes: 1", Ui.LastDialog);
        }

        [Fact]
        public void BackgroundLoader_LoadsTheAddInsBeforeLogin_AndTheUserSettingsAfter_WhichAreSavedAtExit()
        {
            Type loaderType = typeof(LoginDialog).Assembly.GetType("BrariVan.Application.TechnicianClient.TechnicianClient.ApplicationBackgroundLoader");
            // The loader type is looked up by name and created through its non-public constructor.
            object loader = Activator.CreateInstance(loaderType, true);
            loaderType.GetProperty("LoadAddIns").SetValue(loader, true);
            var finished = new ManualResetEvent(false);
            var worker = new ThreadWorker("Test loader", (IThreadable)loader);
            worker.WorkerThreadFinishedEvent += (sender, e) => finished.Set();
            worker.StartPooledThread();
            // Waits up to ten seconds for the worker's finished event before checking which
            // add-ins were loaded.
            Assert.True(finished.WaitOne(10000));
            Assert.Contains(TDE.AddIns, a => a is TestAddIn);

            ConsoleWindow console = LoginTests.Login("jsmith", "tech");
            Ui.Wait(500);
            Ui.Run(() => console.navigationBar.NavigationPaneMaxVisibleGroups = 1);
            Ui.Run(() => console.Close());
            // PersistSettings writes the preferences file that the next lines read back as text.
            BrariVanSettingsProvider.PersistSettings();

            string settings = File.ReadAllText(BrariVanSettingsProvider.CurrentUserPreferences.FilePath);
            Assert.Contains("navigationBar.NavigationPaneMaxVisibleGroups\">1<", settings);
            Assert.Contains(Path.Combine("TestCache", "Settings", "TechnicianClient."), BrariVanSettingsProvider.CurrentUserPreferences.FilePath);

            // The next start reads the settings file anew.
            typeof(BrariVanSettingsProvider).GetField("_currentUserPreferences", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            // Start resets services and client state. With the cached preferences cleared just
            // above, the new console reads its value of 1 from the file.
            TestServices.Start();
            console = LoginTests.Login("jsmith", "tech");
            Assert.Equal(1, Ui.Run(() => console.navigationBar.NavigationPaneMaxVisibleGroups));
        }

        [Fact]
        public void UnhandledExceptions_ReachTheErrorDialog_WhileTheProgramRuns()
        {
            LoginTests.Login("jsmith", "tech");

            // The handler takes a sender and event arguments; null is passed as the sender.
            Ui.Run(() => ClientReflection.Invoke("ThreadException_Handler", null, new ThreadExceptionEventArgs(new InvalidOperationException("Grid failed"))));
            Assert.Contains("Grid failed", Ui.LastDialog);

            Ui.Run(() => ClientReflection.Invoke("UnhandledException_Handler", null, new UnhandledExceptionEventArgs(new InvalidOperationException("Worker failed"), false)));
            Assert.Contains("Unhandled Exception error: Worker failed", Ui.LastDialog);
            // After both handlers have shown their dialogs, the program is still running.
            Assert.True(TDE.IsRunning);
        }
    }
}
