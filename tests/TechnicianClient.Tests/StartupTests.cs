/*
 * Calls the client's private start-up steps one at a time by reflection: the version check against
 * the configuration service, command-line switches, license consistency, the subscription warning,
 * initialization, logging arguments, registry settings and the update location. TestConfiguration
 * is published in place of the configuration service to report a chosen service version.
 * DisconnectConfigurationService publishes one and then disconnects it from remoting. Each test
 * gets fresh services from the constructor and reads its results from the dialogs or from private
 * client fields.
 */
using System;
using System.IO;
using System.Runtime.Remoting;
using BrariVan.Application.Framework.AOM;
using BrariVan.Core.Configuration;
using BrariVan.Core.Licensing;
using BrariVan.Core.ServiceManagement;
using BrariVan.Deployment.ClickOnce;
using BrariVan.Services;
using BrariVan.Utility.Common;
using BrariVan.Utility.Common.Logging;
using Microsoft.Win32;
using Xunit;

namespace BrariVan.Application.TechnicianClient.Tests
{
    /// <summary>
    /// A configuration service of the tests that names its own service version.
    /// </summary>
    public class TestConfiguration : ServicesConfiguration
    {
        /// <summary>
        /// The version that GetServiceVersion reports in place of the one from the services data.
        /// </summary>
        private readonly Version _version;

        public TestConfiguration(Version version)
            : base(TestServices.Data)
        {
            _version = version;
        }

        public override Version GetServiceVersion()
        {
            return _version;
        }
    }

    /// <summary>
    /// The start-up, through the client's own start-up steps.
    /// </summary>
    public class StartupTests
    {
        private const string RegistryKeyName = "SOFTWARE\\DORVIMEX Software\\BrariVan!";

        public StartupTests()
        {
            TestServices.Start();
        }

        private static bool VerifyApplicationVersion()
        {
            // The private method returns a bool, so the object that Invoke returns is unboxed.
            return Ui.Run(() => (bool)ClientReflection.Invoke("VerifyApplicationVersion"));
        }

        private static void DisconnectConfigurationService()
        {
            // Built with the client's own version, so only the lost connection can make the check
            // fail.
            var configuration = new TestConfiguration(ProductVersion.Instance);
            ServicesHost.Publish(ServicesNames.Configuration, configuration);
            // After Disconnect the published object no longer receives remoting calls, while its
            // name stays published.
            RemotingServices.Disconnect(configuration);
        }

        [Fact]
        public void VersionCheck_PassesWhenVersionsMatch_AndShowsTheThreeVersionsWhenTheyDiffer()
        {
            Assert.True(VerifyApplicationVersion());
            Assert.Empty(Ui.Dialogs);

            // A different service version. The failure dialog must name both this version and
            // 11.0.0.320.
            ServicesHost.Publish(ServicesNames.Configuration, new TestConfiguration(new Version(10, 5, 0, 1)));

            Assert.False(VerifyApplicationVersion());
            Assert.Contains("10.5.0.1", Ui.LastDialog);
            Assert.Contains("11.0.0.320", Ui.LastDialog);
        }

        [Fact]
        public void VersionCheck_WithTheServicesUnreachable_NamesTheConfigurationService()
        {
            DisconnectConfigurationService();

            Assert.False(VerifyApplicationVersion());
            Assert.Contains("Could not connect to BrariVan! Services", Ui.LastDialog);
            Assert.Contains("[Configuration]", Ui.LastDialog);
        }

        [Fact]
        public void SwitchArguments_SkipTheServicesCheckAndSetTheirOptions()
        {
            // Because of -noservices, the check passes even though the configuration service is
            // disconnected after the arguments are read. Two of the switches are checked through
            // their static flags.
            Ui.Run(() => ClientReflection.Invoke("ProcessCommandLineArguments", (object)new[] { "-noservices", "-nosplash", "-bypassWindowsAuthentication", "-nhprofiler" }));
            DisconnectConfigurationService();

            Assert.True(VerifyApplicationVersion());
            Assert.Empty(Ui.Dialogs);
            Assert.True(ClientReflection.Get<bool>("SuppressSplashScreen"));
            Assert.True(ClientReflection.Get<bool>("BypassWindowsAuthentication"));
        }

        [Fact]
        public void InconsistentLicense_ShowsItsMessage_OnlyForEnterpriseOrDemoWithoutTieredTypes()
        {
            // Standard without tiered types counts as consistent, but Demo without tiered types
            // does not and shows a message.
            TestServices.Licensing.License = Licenses.Make(ProductType.Standard, tieredTypes: false);
            Assert.True(Ui.Run(() => (bool)ClientReflection.Invoke("IsLicenseInformationConsistent")));

            TestServices.Licensing.License = Licenses.Make(ProductType.Demo, tieredTypes: false);
            Assert.False(Ui.Run(() => (bool)ClientReflection.Invoke("IsLicenseInformationConsistent")));
            Assert.Contains("The license information appears to be invalid", Ui.LastDialog);
        }

        [Fact]
        public void SubscriptionMessage_ShowsOnlyWithinSevenDaysOfTheEnd()
        {
            // Ten days out is beyond the 7-day limit, so no dialog appears. Three days out shows
            // the warning.
            Ui.Run(() => ClientReflection.Invoke("ShowSubscriptionMessage", Licenses.Make(licenseType: LicenseType.Subscription, validTo: DateTime.Today.AddDays(10))));
            Assert.Empty(Ui.Dialogs);

            Ui.Run(() => ClientReflection.Invoke("ShowSubscriptionMessage", Licenses.Make(licenseType: LicenseType.Subscription, validTo: DateTime.Today.AddDays(3))));
            Assert.Contains("will expire in 3 day", Ui.LastDialog);
        }

        [Fact]
        public void Initialize_RefusesAnExpiredLicense()
        {
            // An end date of yesterday makes Initialize throw LicensingException. A second
            // Initialize with a valid license must not throw.
            TestServices.Licensing.License = Licenses.Make(validTo: DateTime.Today.AddDays(-1));

            Assert.Throws<LicensingException>(() => TDE.Initialize("TechnicianClient"));
            TestServices.Licensing.License = Licenses.Make();
            TDE.Initialize("TechnicianClient");
        }

        [Fact]
        public void LoggingArguments_EnableTheirLevels_LimitedToTheNamedAssemblies()
        {
            // A log file that may not be written (here a folder stands in its place) does not stop the program.
            Log.Initialize(new LoggingConfiguration { EnableFileLogging = true, LogDirectory = Path.GetTempPath(), LogFileRootName = "BrariVan-NotWritable" });
            Directory.CreateDirectory(Log.LogFilePath);
            // The error call must return without throwing, even though the log path is a
            // directory.
            Log.Error("Not written");

            // Logging is reset to the client's normal configuration before the arguments are
            // applied.
            Log.Initialize(RampComponentConfiguration.GetLoggingConfiguration());
            // logging=info,timing enables two levels, TILogging=debug in the environment adds
            // debug, and trace stays off.
            ClientReflection.Set("ProgramArguments", CommandArguments.Parse(new[] { "logging=info,timing", "assemblies=TechnicianClient" }));
            Environment.SetEnvironmentVariable("TILogging", "debug");
            try
            {
                ClientReflection.Invoke("ProcessCommandLineArgumentsThatRequireServicesSupport");
            }
            finally
            {
                // Cleared in finally so the variable does not stay set for other tests, even if
                // the call throws.
                Environment.SetEnvironmentVariable("TILogging", null);
            }

            Assert.True(Log.IsInfoLoggingEnabled && Log.IsTimingLoggingEnabled && Log.IsDebugLoggingEnabled);
            Assert.False(Log.IsTraceLoggingEnabled);
            // Info is enabled, but this entry comes from the test assembly rather than
            // TechnicianClient, so it is left out of the log while the error is written.
            Log.Info("Filtered out {0}", "entry");
            Log.Error("Logged error");
            string log = File.ReadAllText(Log.LogFilePath);
            Assert.Contains("Logged error", log);
            Assert.DoesNotContain("Filtered out entry", log);
        }

        [Fact]
        public void Registry_GivesTheLastSignInName_AndStartsTheWizardOnceForNonDemoLicenses()
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(RegistryKeyName))
            {
                key.SetValue(ConfigurationConstants.LastSignInRegistryValueName, "jsmith");
                key.SetValue(ConfigurationConstants.WizardStartupRegistryValueName, "1");
            }

            // Under a demo license the wizard flag stays false, while the last sign-in still fills
            // _loginId.
            TestServices.Licensing.License = Licenses.Make(ProductType.Demo);
            Ui.Run(() => ClientReflection.Invoke("ProcessRegistrySettings"));
            Assert.False(ClientReflection.Get<bool>("StartWizard"));
            Assert.Equal("jsmith", ClientReflection.Get<string>("_loginId"));

            // The wizard value is set again before the non-demo pass.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(RegistryKeyName))
            {
                key.SetValue(ConfigurationConstants.WizardStartupRegistryValueName, "1");
            }

            TestServices.Licensing.License = Licenses.Make();
            Ui.Run(() => ClientReflection.Invoke("ProcessRegistrySettings"));
            Assert.True(ClientReflection.Get<bool>("StartWizard"));
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(RegistryKeyName))
            {
                // Once the wizard is set to start, its registry value is deleted, so it starts
                // only once.
                Assert.Null(key.GetValue(ConfigurationConstants.WizardStartupRegistryValueName));
            }
        }

        [Fact]
        public void ClickOnce_StartGoesOnWhenNotDeployed_AndTheUpdateLocationArgumentIsTaken()
        {
            Ui.Run(() => ClientReflection.Invoke("ProcessCommandLineArguments", (object)new[] { "ClickOnceUpdateLocation=/srv/brarivan/updates" }));

            Assert.Equal("/srv/brarivan/updates", TDE.ClickOnceUpdateLocation);
            // Outside a ClickOnce deployment CheckForUpdates returns false, and the start goes on.
            Assert.False(ClickOncePrerequisiteUpdater.CheckForUpdates());
        }
    }
}
