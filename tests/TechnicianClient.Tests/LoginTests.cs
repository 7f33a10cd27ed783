/*
 * Exercises the client's login through its real login dialog: it types a name and password, clicks
 * the login button, and then checks the console, the dialogs, the registry and private client
 * state. RefusingSessionManagement is published in place of the session service so that every
 * attempt to open a session fails with one chosen error code. The console tests also use
 * ShowLoginDialog and Login. Login returns the open console, or null when the login did not
 * produce one. Private client members are reached through ClientReflection, and Windows
 * authentication is switched on by adding a parameter to the test security data and publishing a
 * new security service over it.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using BrariVan.Application.Framework.AOM;
using BrariVan.Application.Framework.WinForms;
using BrariVan.Application.TechnicianClient.AddIn.Administration;
using BrariVan.Application.TechnicianClient.TechnicianClient;
using BrariVan.Core.Configuration;
using BrariVan.Core.Credential;
using BrariVan.Core.Licensing;
using BrariVan.Core.ServiceManagement;
using BrariVan.Core.SessionManagement;
using BrariVan.Services;
using Microsoft.Win32;
using Xunit;

namespace BrariVan.Application.TechnicianClient.Tests
{
    /// <summary>
    /// A session management service of the tests that refuses every login with its error.
    /// </summary>
    public class RefusingSessionManagement : SessionManagementService
    {
        /// <summary>
        /// The error that every call to OpenSession throws.
        /// </summary>
        private readonly SessionManagementErrorCode _errorCode;

        public RefusingSessionManagement(SessionManagementErrorCode errorCode)
        {
            _errorCode = errorCode;
        }

        /// <summary>
        /// Ignores the login and the force flag, so the client's handling of seat errors is reached
        /// before any session exists.
        /// </summary>
        public override SessionInfo OpenSession(LoginInfo loginInfo, bool force)
        {
            throw new SessionManagementException(_errorCode);
        }

        /// <summary>
        /// Does nothing, because this service never opens a session.
        /// </summary>
        public override void CloseSession(Guid sessionId)
        {
        }
    }

    /// <summary>
    /// Logins through the real login dialog and the client's login steps.
    /// </summary>
    public class LoginTests
    {
        public LoginTests()
        {
            TestServices.Start();
        }

        /// <summary>
        /// Calls the client's private ShowLoginDialog by reflection and returns the LoginDialog
        /// left open, or null if there is none.
        /// </summary>
        public static LoginDialog ShowLoginDialog()
        {
            Ui.Run(() => ClientReflection.Invoke("ShowLoginDialog"));
            return Ui.OpenForm<LoginDialog>();
        }

        /// <summary>
        /// Fills both fields and clicks login inside one Ui.Run, then waits. A refused login leaves
        /// no ConsoleWindow, so null is returned and the dialog stays open for the next attempt.
        /// </summary>
        public static ConsoleWindow Login(string user, string password)
        {
            LoginDialog dialog = ShowLoginDialog();
            Ui.Run(() =>
            {
                dialog.Field<BrariVanLabeledTextBox>("userTextBox").Text = user;
                dialog.Field<BrariVanLabeledTextBox>("passwordTextBox").Text = password;
                dialog.Field<BrariVanButton>("loginButton").PerformClick();
            });
            Ui.Wait();
            return Ui.OpenForm<ConsoleWindow>();
        }

        private static void EnableWindowsAuthentication()
        {
            // Adds windowsAuthenticationEnabled to the TechnicianWindowsAuthentication section,
            // then publishes a new ServicesSecurity built over the changed data.
            TestServices.Data.SecuritySections.First(s => s.Name == "TechnicianWindowsAuthentication").AddParameter("windowsAuthenticationEnabled", "true");
            ServicesHost.Publish(ServicesNames.Security, new ServicesSecurity(TestServices.Data));
        }

        [Fact]
        public void RightNameAndPassword_OpensTheConsole_HidesTheSplash_AndKeepsTheSignInName()
        {
            // The splash is shown first so the test can check that a successful login removes it.
            Ui.Run(() => ClientReflection.Invoke("ShowBrariVanSplash"));

            ConsoleWindow console = Login("jsmith", "tech");

            Assert.NotNull(console);
            Assert.EndsWith(" - John Smith", Ui.Run(() => console.Text));
            Assert.Null(ClientReflection.Get<Form>("_splashForm"));
            Assert.Null(Ui.OpenForm<LoginDialog>());
            // The signed-in name is stored under the current user's registry key as the last
            // sign-in.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey("SOFTWARE\\DORVIMEX Software\\BrariVan!"))
            {
                Assert.Equal("jsmith", key.GetValue(ConfigurationConstants.LastSignInRegistryValueName));
            }
        }

        [Fact]
        public void WrongOrEmptyLogin_ShowsInvalidLogin_AndEnablesTheFieldsAgain_WithTheToolTipForDemo()
        {
            // A demo license, because the tool tip timer checked below is the demo behaviour.
            TestServices.Licensing.License = Licenses.Make(ProductType.Demo);

            Assert.Null(Login("jsmith", "wrong"));
            LoginDialog dialog = Ui.OpenForm<LoginDialog>();
            Assert.Contains("Invalid login information specified.", Ui.LastDialog);
            Assert.True(Ui.Run(() => dialog.Field<BrariVanLabeledTextBox>("passwordTextBox").TextBox.Enabled));
            Assert.True(dialog.timerShowToolTip.Enabled);

            // The dialog is closed so that the empty login opens a new one. Each of the two
            // failures adds one Invalid Login dialog, giving the count of 2.
            Ui.Run(() => dialog.Close());
            Assert.Null(Login("", ""));
            Assert.Equal(2, Ui.Dialogs.Count(d => d.Contains("Invalid Login")));
        }

        [Fact]
        public void UserAndPasswordArguments_LogInDirectly_AsThatUserRatherThanTheLastSignIn()
        {
            // A different last sign-in is stored first, to show that the user from the command
            // line takes precedence over it.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey("SOFTWARE\\DORVIMEX Software\\BrariVan!"))
            {
                key.SetValue(ConfigurationConstants.LastSignInRegistryValueName, "Admin");
            }

            // The array is cast to object so that it is passed as one argument rather than spread
            // out as the params list.
            Ui.Run(() => ClientReflection.Invoke("ProcessCommandLineArguments", (object)new[] { "user=jsmith", "password=tech" }));
            Ui.Run(() => ClientReflection.Invoke("ProcessRegistrySettings"));

            // Only the dialog is shown, with no click: given a user and password from the
            // arguments, the login goes ahead by itself.
            ShowLoginDialog();
            Ui.Wait();

            Assert.EndsWith(" - John Smith", Ui.Run(() => Ui.OpenForm<ConsoleWindow>().Text));
        }

        [Fact]
        public void SessionOpenOnAnotherComputer_AsksFirst_AndYesClosesItAndLogsIn()
        {
            // Opens a session for the same technician from another computer name through the real
            // session service, so the client finds that session already open.
            var loginInfo = LoginInfoFactory.GetInstance().CreateTechnicianLoginInfo("TechnicianClient", "jsmith", "tech", "", AuthenticationType.Normal);
            loginInfo.ComputerName = "HELPDESK-07";
            using (SessionManagementService sessionManagement = SessionManagementFactory.GetInstance())
            {
                sessionManagement.OpenSession(loginInfo, false);
            }

            // Answering No keeps the other session and no console opens. The question names the
            // other computer.
            Ui.Answer = DialogResult.No;
            Assert.Null(Login("jsmith", "tech"));
            Assert.Contains("HELPDESK-07", Ui.LastDialog);

            Ui.Answer = DialogResult.Yes;
            Ui.Run(() => Ui.OpenForm<LoginDialog>().Field<BrariVanButton>("loginButton").PerformClick());
            Ui.Wait();
            Assert.NotNull(Ui.OpenForm<ConsoleWindow>());
        }

        [Theory]
        [InlineData("SessionManagement.002", "Exceeded number of concurrent licenses")]
        [InlineData("SessionManagement.003", "Exceeded number of named licenses")]
        [InlineData("SessionManagement.005", "not licensed")]
        public void SeatErrors_ShowTheirMessages(string code, string message)
        {
            // Reads the public fields of SessionManagementErrorCode and picks the one whose Code
            // equals the theory's code. First throws if none matches.
            SessionManagementErrorCode errorCode = typeof(SessionManagementErrorCode).GetFields()
                .Select(f => (SessionManagementErrorCode)f.GetValue(null)).First(c => c.Code == code);
            ServicesHost.Publish(ServicesNames.SessionManagement, new RefusingSessionManagement(errorCode));

            Assert.Null(Login("jsmith", "tech"));
            Assert.Contains(message, Ui.LastDialog);
        }

        [Fact]
        public void PamUserConnection_InformsThenShowsTheStaffPanel_ThenRestarts()
        {
            // The pam account gets a named-license message first, then a dialog listing staff,
            // after which the client is set to restart and is exiting.
            Login("pam", "pam");

            Assert.Contains("Exceeded number of named licenses", Ui.Dialogs[0]);
            Assert.Contains("John Smith", Ui.Dialogs[1]);
            Assert.True(ClientReflection.Get<bool>("_restart"));
            Assert.True(TDE.IsExiting);
        }

        [Fact]
        public void PassThroughDomainUser_IsCheckedAgainstTheDomain_AndLogsInItsTechnician()
        {
            EnableWindowsAuthentication();

            // A domain-qualified name is checked with its domain password. The wrong one fails and
            // leaves the dialog open, so the dialog is closed before the second try.
            Assert.Null(Login("BRARIVAN\\jsmith", "not-the-domain-password"));
            Ui.Run(() => Ui.OpenForm<LoginDialog>().Close());

            ConsoleWindow console = Login("BRARIVAN\\jsmith", "Domain#1");
            Assert.EndsWith(" - John Smith", Ui.Run(() => console.Text));
        }

        [Fact]
        public void WindowsAccountLinkAndAutomaticLogin_ShowOnlyWhenEnabled_AndFollowTheCurrentWindowsIdentity()
        {
            LoginDialog dialog = ShowLoginDialog();
            // With Windows authentication off, the link label has empty text.
            Assert.Equal(String.Empty, Ui.Run(() => dialog.Field<BrariVanLinkLabel>("loginUsingWindowsAccountLinkLabel").Text));
            Ui.Run(() => dialog.Close());

            EnableWindowsAuthentication();
            // The cached setting is cleared to null so that the next dialog reads it again from
            // the services.
            ClientReflection.Set("_isWindowsAuthenticationEnabled", null);
            dialog = ShowLoginDialog();
            BrariVanLinkLabel link = Ui.Run(() => dialog.Field<BrariVanLinkLabel>("loginUsingWindowsAccountLinkLabel"));
            Assert.Equal("Log in using your Windows account", Ui.Run(() => link.Text));

            // Mono does not implement WindowsIdentity.User, where the Windows account's SID is read.
            Assert.Throws<NotImplementedException>(() => Ui.Run(() => ClientReflection.Invoke("DoWindowsAuthenticatedLogin", null, EventArgs.Empty)));
            // After the failed Windows login, the name field is enabled again.
            Assert.True(Ui.Run(() => dialog.Field<BrariVanLabeledTextBox>("userTextBox").TextBox.Enabled));

            // The automatic login reads the same identity first.
            Ui.Run(() => dialog.Close());
            Assert.Throws<NotImplementedException>(() => Ui.Run(() => ClientReflection.Invoke("LoginWithWindowsAuthentication")));
        }
    }
}
