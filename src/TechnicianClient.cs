/*
 * Starts the technician desktop client and carries it from launch to process exit. Main runs a
 * fixed sequence: error hooks, provisional logging, command-line parsing, a client and service
 * version check, configured logging, license checks, splash screen, registry defaults, TDE
 * initialization, and then either a silent Windows-identity login or the login dialog. Both login
 * paths end in LoginUser and OpenUserSession, and on success RunApplication hands control to TDE,
 * whose ApplicationRunning event opens the console, the wizard or the administration panel. Static
 * fields carry the login name, password, domain user and restart flag between these steps, and
 * lazily cached properties supply localized dialog text with English fallbacks.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;
using System.Security.Permissions;
using System.Security.Principal;
using Microsoft.Win32;
using DirAcct = System.DirectoryServices.AccountManagement;

using BrariVan.Core.Configuration;
using BrariVan.Core.Metadata;
using BrariVan.Core.Security;
using BrariVan.Core.SessionManagement;
using BrariVan.Core.ClientSession;
using BrariVan.Core.Localization;
using BrariVan.Core.Licensing;
using BrariVan.Core.Credential;
using BrariVan.Core.ServiceManagement;

using BrariVan.Utility.Common;
using BrariVan.Utility.Common.Logging;
using BrariVan.Application.Framework.AOM;
using BrariVan.Application.Framework.WinForms;
using BrariVan.Business.Administration;
using BrariVan.Deployment.ClickOnce;
using BrariVan.Framework.ErrorHandling;
using BrariVan.Utility.Threading;

using BrariVan.Application.TechnicianClient.AddIn.Administration;

using BrariVan.Application.TechnicianClient.TechnicianClient.UI;

namespace BrariVan.Application.TechnicianClient.TechnicianClient
{
    public static partial class TechnicianClient
    {
        /// <summary>
        /// Name under which the client is licensed; passed to TDE.Initialize both in normal startup
        /// and for the -validate command-line check.
        /// </summary>
        public const string LicensedApplicationName = "TechnicianClient";

        #region Member Fields

        /// <summary>
        /// Created on first read of the TechnicianClientConfiguration property and reused
        /// afterwards; supplies the auto-login, pass-through and version-skip settings.
        /// </summary>
        private static TechnicianClientConfiguration _technicianClientConfiguration = null;

        /// <summary>
        /// Passed as the application name into the technician login info and used as the caption of
        /// the usage help dialog.
        /// </summary>
        private static readonly string _applicationName = "BrariVan! Technician Client";

        /// <summary>
        /// Set from the user argument, then from the registry's last sign-in only if still empty;
        /// later overwritten by the login dialog text and, when a Windows account maps to a
        /// technician, by the login found for its SID.
        /// </summary>
        private static string _loginId = String.Empty;
        /// <summary>
        /// Taken from the password argument or the login dialog; passed into the login info and
        /// also used to validate pass-through domain credentials.
        /// </summary>
        private static string _loginPassword = String.Empty;
        /// <summary>
        /// Domain account of the technician, filled by the SID lookups in
        /// CanCurrentUserLoginWithWindowsAuthentication or
        /// TryGetWindowsAuthCredentialsFromLoginScreen and sent with the login info; plain logins
        /// leave it as it is.
        /// </summary>
        private static string _domainUser = String.Empty;
        /// <summary>
        /// Set by ExitApplication; read by Main after the message loop ends to decide whether
        /// TDE.Restart is called.
        /// </summary>
        private static bool _restart = false;
        /// <summary>
        /// Reset at the start of each login attempt and set by LoginUser when credentials are
        /// rejected; the login handlers read it to turn on the demo tooltip timer.
        /// </summary>
        private static bool _enteredInvalidLoginInformation = false;
        /// <summary>
        /// True only when both user and password arguments were given; makes ShowLoginDialog start
        /// a login at once instead of waiting for input.
        /// </summary>
        private static bool _doDirectLogin = false;

        /// <summary>
        /// Created by ShowLoginDialog and closed by CleanUpLoginDialogs; OpenUserSession brings it
        /// to the front after the already-logged-in prompt when it exists.
        /// </summary>
        private static LoginDialog _loginDialog = null;
        private static CommandArgumentsDictionary _programArguments = null;
        /// <summary>
        /// Worker that preloads add-ins; its finished handler clears this field, so
        /// TDE_ApplicationExited terminates it only while it is still running.
        /// </summary>
        private static ThreadWorker _assemblyPreLoadWorker = null;
        /// <summary>
        /// Lets the preload start at most once, even when the Windows login path starts it and then
        /// falls back to ShowLoginDialog, which asks again. It is never reset.
        /// </summary>
        private static bool _isBackgroundLoaderStarted = false;

        /// <summary>
        /// Cleared by -noservices; when false, VerifyApplicationVersion contacts no service and
        /// reports success.
        /// </summary>
        private static bool _doVerifyServicesAccessibility = true;
        private static bool _suppressSplashScreen = false;
        private static BrariVanSplash _splashForm = null;

        /// <summary>
        /// Backing fields for the localized texts below; null means not yet looked up, so each
        /// label is fetched at most once per run.
        /// </summary>
        private static string _authenticatingMessage = null;
        private static string _loadingMessage = null;

        private static string _invalidLoginTitle = null;
        private static string _invalidLoginErrorMessage = null;
        private static string _alreadyLoggedInTitle = null;
        private static string _alreadyLoggedInMessage = null;
        private static string _invalidLicenseFileTitle = null;

        private static string _exceededConcurrentLicensesMessage = null;
        private static string _exceededConcurrentLicensesTitle = null;

        private static string _exceededNamedLicensesMessage = null;
        private static string _exceededNamedLicensesTitle = null;

        private static string _exceededNamedLicensesByAdminMessage = null;
        private static string _exceededNamedLicensesByAdminTitle = null;

        private static bool _startWizard = false;

        /// <summary>
        /// Null until the security configuration has been read once by
        /// IsWindowsAuthenticationEnabled, then holds the result for the rest of the run.
        /// </summary>
        private static bool? _isWindowsAuthenticationEnabled = null;

        #endregion Member Fields

        #region Constants

        //
        // Command arguments
        //

        private const string UserCommandParameter = "user";
        private const string PasswordCommandParameter = "password";
        private const string LoggingCommandParameter = "logging";
        /// <summary>
        /// Environment variable parsed like the logging argument; it is read after the logging and
        /// assemblies arguments, so it can only add levels, and those levels get no assembly
        /// filters.
        /// </summary>
        private const string LoggingEnvironmentVariableName = "TILogging";
        /// <summary>
        /// Comma-separated assembly names; filters are registered only for levels already enabled
        /// when this argument is processed.
        /// </summary>
        private const string AssembliesCommandParameter = "assemblies";
        private const string RefreshMetadataCommandParameter = "-refreshMetadata";
        private const string ValidateLicenseCommandParameter = "-validate";
        private const string HelpCommandParameter = "-help";
        private const string StartDebuggerCommandParameter = "-debug";
        private const string StartNHProfilerCommandParameter = "-nhprofiler";
        private const string WizardStartupCommandParameter = "-wizard";
        private const string NoServicesCheckCommandParameter = "-noservices";
        private const string NoSplashScreenCommandParameter = "-nosplash";
        /// <summary>
        /// Security configuration subsection and parameter read by IsWindowsAuthenticationEnabled.
        /// </summary>
        private const string TechnicianWindowsAuthenticationConfigSectionName = "TechnicianWindowsAuthentication";
        private const string WindowsAuthenticationEnabledConfigParam = "windowsAuthenticationEnabled";
        /// <summary>
        /// The value of this argument is copied to TDE.ClickOnceUpdateLocation.
        /// </summary>
        private const string ClickOnceUpdateLocationCommandParameter = "ClickOnceUpdateLocation";

        //
        // Message Metadata IDs for Localization
        //

        private const int AuthenticationMessageMetadataId = 2050;
        private const int LoadingMessageMetadataId = 2051;

        private const int AlreadyLoggedInTitleMetadataId = 2053;
        private const int AlreadyLoggedInMessageMetadataId = 2054;

        private const int InvalidLoginTitleMessageMetadataId = 2055;
        private const int InvalidLoginMessageMetadataId = 2056;

        private const int InvalidLicenseFileTitleMessageMetadataId = 3498;

        private const int ExceededConcurrentLicensesMessageMetadataId = 3500;
        /// <summary>
        /// These title ids all equal InvalidLicenseFileTitleMessageMetadataId, so every license
        /// violation dialog uses the same title label as the invalid license dialog.
        /// </summary>
        private const int ExceededConcurrentLicensesTitleMessageMetadataId = 3498;
        private const int ExceededNamedLicensesMessageMetadataId = 3501;
        private const int ExceededNamedLicensesTitleMessageMetadataId = 3498;
        private const int ExceededNamedLicensesByAdminMessageMetadataId = 7267;
        private const int ExceededNamedLicensesByAdminTitleMetadataId = 3498;
        private const int InconsistentLicenseInformationMetadataId = 6400;

        private const int NotLicensedTitleMetadataId = 7143;
        private const int NotLicensedMessageMetadataId = 7142;

        private const string StartupErrorDialogDefaultCaption = "BrariVan! Error";
        /// <summary>
        /// Key prefixes are completed with the current culture name, e.g. culture fr-FR gives
        /// TechConsole.StartupErrorDialog.Caption.fr-FR; the default texts apply when that lookup
        /// yields nothing.
        /// </summary>
        private const string StartupErrorDialogCaptionKeyPrefix = "TechConsole.StartupErrorDialog.Caption.";
        private const string StartupErrorDialogDefaultServicesText = "Could not connect to BrariVan! Services. Please contact your BrariVan! Administrator.";
        private const string StartupErrorDialogServicesTextKeyPrefix = "TechConsole.StartupErrorDialog.Text.Services.";
        private const string StartupErrorDialogDefaultLicenseText = "The BrariVan! license appears to be invalid.";

        #endregion Constants

        #region Main Execution Method

        /// <summary>
        /// STA is required by Windows Forms. Any exception escaping the startup sequence is
        /// reported in the catch and ends the process with exit code -1; every other path,
        /// including the early returns after a failed version or license check, reaches Exit(0).
        /// The message loop below runs without a main form and ends only when Application.Exit is
        /// called by LoginDialog_FormClosing or TDE_ApplicationExited.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            try
            {
                System.Windows.Forms.Application.EnableVisualStyles();
                // Error hooks go in first so that failures in every later step reach
                // ThreadException_Handler or UnhandledException_Handler.
                SetUpErrorHandling();

                // Fixed file and warning logging is used until arguments are parsed and services
                // answered, because the configured logging is read only after those steps.
                PreInitializeLogging();

                // Parsed before the version check so -noservices, -help and -debug take effect
                // before any service is contacted.
                ProcessCommandLineArguments(args);

                // Returns false when versions differ or the configuration service cannot be
                // reached; the user has already seen a dialog, so Main only stops.
                if (!VerifyApplicationVersion())
                {
                    return;
                }

                // Replaces the provisional logging with the configured settings; logging arguments
                // processed afterwards only add levels on top.
                ReInitializeLogging();

                InitializeErrorMessagesLocalization();

                // validate license information

                if (!IsLicenseInformationConsistent())
                {
                    return;
                }

                // Runs after the service checks; when -validate is present it initializes TDE and
                // ends the process with 0 or -1 before anything below runs.
                ProcessCommandLineArgumentsThatRequireServicesSupport();


                //
                // Determine if there have been any changes to the Prerequisites file
                //

                if (ClickOncePrerequisiteUpdater.CheckForUpdates() == true)
                {
                    return; // Restarting because click once is updating.
                }


                //
                // Show splash screen
                //

                if (SuppressSplashScreen == false)
                {
                    ShowBrariVanSplash();
                }


                // Runs after argument parsing, so a user argument wins over the stored last
                // sign-in, and the stored wizard flag can still turn StartWizard on.
                ProcessRegistrySettings();


                //
                // Start environment
                //

                InitializeAOM();

                // The silent path needs Windows authentication enabled in the security
                // configuration, auto-login enabled in the client configuration and no
                // -bypassWindowsAuthentication argument; any missing condition shows the dialog.
                if (IsWindowsAuthenticationEnabled && TechnicianClientConfiguration.IsAutoLoginEnabled && !BypassWindowsAuthentication)
                {
                    LoginWithWindowsAuthentication();
                }
                else
                {
                    ShowLoginDialog();
                }

                //
                // Start the application main loop
                //

                if (TDE.IsExiting == false)
                {
                    //
                    // Determine if subscription is about to expire
                    //

                    using (License license = TDE.Licensing.GetLicense())
                    {
                        // Only subscriptions with a real expiry date are checked;
                        // ShowSubscriptionMessage itself decides whether the date is close enough
                        // to warn.
                        if (license.LicenseType == LicenseType.Subscription &&
                            license.ValidToDateDefined &&
                            license.ValidToDate != LicenseConstants.DoesNotExpire)
                        {
                            ShowSubscriptionMessage(license);
                        }
                    }


                    //
                    // Run application
                    //
                    System.Windows.Forms.Application.Run();
                }


                //
                // Cleanup environment
                //

                BrariVanSettingsProvider.PersistSettings();


                //
                // Restart
                //

                if (_restart)
                {
                    // _restart is set through ExitApplication, e.g. after the wizard or
                    // administration panel has run or when a technician has no login name.
                    TDE.Restart();
                }
            }
            catch (Exception ex)
            {
                // The splash form is closed first so the error dialog appears without it still
                // open.
                HideBrariVanSplash();

                TDE.ShowErrorDialog(ex);
                System.Windows.Forms.Application.Exit();
                // Exit ends the process here, so the Exit(0) below is reached only when the try
                // block completes or returns early.
                System.Environment.Exit(-1);
            }

            System.Environment.Exit(0);
        }

        /// <summary>
        /// Logon the user with windows authentication.
        /// </summary>
        private static void LoginWithWindowsAuthentication()
        {
            // The SID lookup also fills _loginId and _domainUser for LoginUser; it throws when the
            // account maps to a technician without a login name, and because the call sits outside
            // the try, that exception goes straight to Main's catch.
            if (CanCurrentUserLoginWithWindowsAuthentication())
            {
                try
                {
                    // Load the assemblies in a background thread.
                    StartApplicationConsoleBackgroundLoader();

                    //
                    // Attempt to Login
                    //
                    if (LoginUser(isTrustedAuthentication: true))
                    {
                        // Success closes the splash and hands control to TDE; a rejected or
                        // declined trusted login falls back to the dialog, prefilled with the
                        // login found by SID.
                        HideBrariVanSplash();
                        RunApplication();
                    }
                    else
                    {
                        ShowLoginDialog();
                    }
                }
                catch (Exception)
                {
                    // The dialog is shown before rethrowing, yet the exception still reaches
                    // Main's catch, which reports it and exits the process.
                    ShowLoginDialog();
                    throw;
                }
            }
            else
            {
                ShowLoginDialog();
            }

        }

        #endregion Main Execution Method

        #region Logging Helper Methods


        /// <summary>
        /// Since we are logging before processing the command line parameters for
        /// logging we want to be sure that an empty log file is not created if
        /// logging is not enabled.
        /// </summary>
        private static void PreInitializeLogging()
        {
            // The file name is the default root, a hyphen and the process name, e.g. a process
            // named TechnicianClient gives the root followed by -TechnicianClient.
            string logFileName = LoggingConstants.DefaultLogFileRootName + "-" + Process.GetCurrentProcess().ProcessName;

            LoggingConfiguration logConfiguration = new LoggingConfiguration();
            logConfiguration.LogFileRootName = logFileName;
            logConfiguration.EnableFileLogging = true;
            logConfiguration.EnableWarnLogging = true;

            Log.Initialize(logConfiguration);
        }

        /// <summary>
        /// Once we have a chance to process the command line and check for services, we can
        /// initialize the logging to check for logging setting.
        /// </summary>
        private static void ReInitializeLogging()
        {
            LoggingConfiguration logConfiguration = RampComponentConfiguration.GetLoggingConfiguration();
            Log.Initialize(logConfiguration);
        }

        /// <summary>
        /// Created on first use; Main, VerifyApplicationVersion and the pass-through check all read
        /// this same instance.
        /// </summary>
        private static TechnicianClientConfiguration TechnicianClientConfiguration
        {
            get
            {
                if (_technicianClientConfiguration == null)
                {
                    _technicianClientConfiguration = new TechnicianClientConfiguration();
                }

                return _technicianClientConfiguration;
            }
        }

        /// <summary>
        /// Show a message to the user if the license is about to expire
        /// </summary>
        private static void ShowSubscriptionMessage(License license)
        {
            // Days counts whole days until expiry, e.g. an expiry three days ahead gives 3 and
            // shows the warning; a date already passed gives a negative count and also warns,
            // while seven or more days shows nothing.
            TimeSpan timeRemainingOnLicense = license.ValidToDate - DateTime.Today;

            if (timeRemainingOnLicense.Days < 7)
            {
                ILocalizer loc = Localization.GetDefaultLocalizer();

                // The format label receives the day count as {0} and the expiry date string as
                // {1}; the second label is appended after a blank line.
                string msgFormat = loc[9259];
                string msg = loc[9260];
                string title = loc[9258];

                MessageBox.Show(string.Format(msgFormat, timeRemainingOnLicense.Days, license.ValidToDateAsString) +
                    Environment.NewLine + Environment.NewLine + msg, title,
                    MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
        }
        #endregion Logging Helper Methods

        #region Public Properties

        public static string ApplicationName
        {
            get { return _applicationName; }
        }

        /// <summary>
        /// Set by ProcessCommandLineArguments and read again by
        /// ProcessCommandLineArgumentsThatRequireServicesSupport, so it is null until the arguments
        /// have been parsed.
        /// </summary>
        public static CommandArgumentsDictionary ProgramArguments
        {
            get { return _programArguments; }
            set { _programArguments = value; }
        }

        #endregion Public Properties

        #region Property Helper Methods

        /// <summary>
        /// Each localized-text property below follows one pattern: fetch the label once, treat any
        /// result containing Undefined as missing and substitute the starred English text, then
        /// return the cached value on every later call.
        /// </summary>
        private static string AuthenticatingMessage
        {
            get
            {
                if (_authenticatingMessage == null)
                {
                    _authenticatingMessage = Localization.GetDefaultLocalizer().GetLabelLocalized(AuthenticationMessageMetadataId);

                    if (_authenticatingMessage.Contains("Undefined"))
                    {
                        _authenticatingMessage = "*Authenticating user...";
                    }
                }

                return _authenticatingMessage;
            }
        }

        private static string LoadingMessage
        {
            get
            {
                if (_loadingMessage == null)
                {
                    _loadingMessage = Localization.GetDefaultLocalizer().GetLabelLocalized(LoadingMessageMetadataId);

                    if (_loadingMessage.Contains("Undefined"))
                    {
                        _loadingMessage = "*Loading application, please wait...";
                    }
                }

                return _loadingMessage;
            }
        }

        private static string InvalidLoginTitle
        {
            get
            {
                if (_invalidLoginTitle == null)
                {
                    _invalidLoginTitle = Localization.GetDefaultLocalizer().GetLabelLocalized(InvalidLoginTitleMessageMetadataId);

                    if (_invalidLoginTitle.Contains("Undefined"))
                    {
                        _invalidLoginTitle = "*Invalid Login";
                    }
                }

                return _invalidLoginTitle;
            }
        }

        private static string InvalidLoginErrorMessage
        {
            get
            {
                if (_invalidLoginErrorMessage == null)
                {
                    _invalidLoginErrorMessage = Localization.GetDefaultLocalizer().GetLabelLocalized(InvalidLoginMessageMetadataId);

                    if (_invalidLoginErrorMessage.Contains("Undefined"))
                    {
                        _invalidLoginErrorMessage = "*Invalid login information specified.";
                    }
                }

                return _invalidLoginErrorMessage;
            }
        }

        private static string AlreadyLoggedInTitle
        {
            get
            {
                if (_alreadyLoggedInTitle == null)
                {
                    _alreadyLoggedInTitle = Localization.GetDefaultLocalizer().GetLabelLocalized(AlreadyLoggedInTitleMetadataId);

                    if (_alreadyLoggedInTitle.Contains("Undefined"))
                    {
                        _alreadyLoggedInTitle = "*User already logged in";
                    }
                }

                return _alreadyLoggedInTitle;
            }
        }

        private static string AlreadyLoggedInMessage
        {
            get
            {
                if (_alreadyLoggedInMessage == null)
                {
                    _alreadyLoggedInMessage = Localization.GetDefaultLocalizer().GetLabelLocalized(AlreadyLoggedInMessageMetadataId);

                    if (_alreadyLoggedInMessage.Contains("Undefined"))
                    {
                        // {0} receives the login name and {1} the computer holding the open
                        // session, as formatted in OpenUserSession.
                        _alreadyLoggedInMessage = "*User '{0}' is logged in on computer '{1}'. Would you like to close the user session?";
                    }
                }

                return _alreadyLoggedInMessage;
            }
        }

        private static string InvalidLicenseFileTitle
        {
            get
            {
                if (_invalidLicenseFileTitle == null)
                {
                    _invalidLicenseFileTitle = Localization.GetDefaultLocalizer().GetLabelLocalized(InvalidLicenseFileTitleMessageMetadataId);

                    if (_invalidLicenseFileTitle.Contains("Undefined"))
                    {
                        _invalidLicenseFileTitle = "*Invalid license";
                    }
                }

                return _invalidLicenseFileTitle;
            }
        }

        private static string ExceededConcurrentLicensesMessage
        {
            get
            {
                if (_exceededConcurrentLicensesMessage == null)
                {
                    _exceededConcurrentLicensesMessage = Localization.GetDefaultLocalizer().GetLabelLocalized(ExceededConcurrentLicensesMessageMetadataId);

                    if (_exceededConcurrentLicensesMessage.Contains("Undefined"))
                    {
                        _exceededConcurrentLicensesMessage = "*Exceeded number of concurrent licenses";
                    }
                }

                return _exceededConcurrentLicensesMessage;
            }
        }

        private static string ExceededConcurrentLicensesTitle
        {
            get
            {
                if (_exceededConcurrentLicensesTitle == null)
                {
                    _exceededConcurrentLicensesTitle = Localization.GetDefaultLocalizer().GetLabelLocalized(ExceededConcurrentLicensesTitleMessageMetadataId);

                    if (_exceededConcurrentLicensesTitle.Contains("Undefined"))
                    {
                        _exceededConcurrentLicensesTitle = "*License violation";
                    }
                }

                return _exceededConcurrentLicensesTitle;
            }
        }

        private static string ExceededNamedLicensesMessage
        {
            get
            {
                if (_exceededNamedLicensesMessage == null)
                {
                    _exceededNamedLicensesMessage = Localization.GetDefaultLocalizer().GetLabelLocalized(ExceededNamedLicensesMessageMetadataId);

                    if (_exceededNamedLicensesMessage.Contains("Undefined"))
                    {
                        _exceededNamedLicensesMessage = "*Exceeded number of named licenses";
                    }
                }

                return _exceededNamedLicensesMessage;
            }
        }

        private static string ExceededNamedLicensesTitle
        {
            get
            {
                if (_exceededNamedLicensesTitle == null)
                {
                    _exceededNamedLicensesTitle = Localization.GetDefaultLocalizer().GetLabelLocalized(ExceededNamedLicensesTitleMessageMetadataId);

                    if (_exceededNamedLicensesTitle.Contains("Undefined"))
                    {
                        _exceededNamedLicensesTitle = "*License violation";
                    }
                }

                return _exceededNamedLicensesTitle;
            }
        }

        private static string ExceededNamedLicensesByAdminMessage
        {
            get
            {
                if (_exceededNamedLicensesByAdminMessage == null)
                {
                    _exceededNamedLicensesByAdminMessage = Localization.GetDefaultLocalizer().GetLabelLocalized(ExceededNamedLicensesByAdminMessageMetadataId);

                    if (_exceededNamedLicensesByAdminMessage.Contains("Undefined"))
                    {
                        _exceededNamedLicensesByAdminMessage = "*Exceeded number of named licenses";
                    }
                }

                return _exceededNamedLicensesByAdminMessage;
            }
        }

        private static string ExceededNamedLicensesByAdminTitle
        {
            get
            {
                if (_exceededNamedLicensesByAdminTitle == null)
                {
                    _exceededNamedLicensesByAdminTitle = Localization.GetDefaultLocalizer().GetLabelLocalized(ExceededNamedLicensesByAdminTitleMetadataId);

                    if (_exceededNamedLicensesByAdminTitle.Contains("Undefined"))
                    {
                        _exceededNamedLicensesByAdminTitle = "*License violation";
                    }
                }

                return _exceededNamedLicensesByAdminTitle;
            }
        }

        /// <summary>
        /// Set by -wizard or by the registry wizard flag for non-demo licenses;
        /// TDE_ApplicationRunning then opens the configuration wizard instead of the console,
        /// unless the session is a PamUserConnection.
        /// </summary>
        private static bool StartWizard
        {
            get { return _startWizard; }
            set { _startWizard = value;}
        }

        /// <summary>
        /// When false, VerifyApplicationVersion checks nothing and returns true.
        /// </summary>
        private static bool DoVerifyServicesAccessibility
        {
            get { return _doVerifyServicesAccessibility; }
            set { _doVerifyServicesAccessibility = value; }
        }

        /// <summary>
        /// Checked once in Main before the splash form is created.
        /// </summary>
        private static bool SuppressSplashScreen
        {
            get { return _suppressSplashScreen; }
            set { _suppressSplashScreen = value; }
        }

        /// <summary>
        /// Get if Windows Authentication for login is enabled via
        /// the security configuration
        /// </summary>
        public static bool IsWindowsAuthenticationEnabled
        {
            // The comparison ignores case, so True or TRUE enable it; a missing parameter or any
            // other value, such as yes, gives false. The result is cached after the first read.
            get
            {
                if (_isWindowsAuthenticationEnabled.HasValue == false)
                {
                    ConfigurationSection mySection = Security.Configuration.GetSubsection(TechnicianWindowsAuthenticationConfigSectionName);
                    StringConfigurationParameter stringParam = mySection.GetStringParameter(WindowsAuthenticationEnabledConfigParam);
                    _isWindowsAuthenticationEnabled = (stringParam != null) && (String.Compare(stringParam.Value, "true", true) == 0);
                }

                return _isWindowsAuthenticationEnabled.Value;
            }
        }

        /// <summary>
        /// Get/Set if the technician client instance should bypass windows authentication. This is a temporary fix that is meant to
        /// override the windows authentication behavior when started in a windows auth enabled environment.
        /// </summary>
        private static bool BypassWindowsAuthentication { get; set; }

        #endregion Property Helper Methods


        #region Command Line Helper Methods
        /// <summary>
        /// Reads every startup switch that needs no services. Lookups use the constants exactly as
        /// spelled, some with a leading hyphen and some without; most switches only need to be
        /// present, while user, password and ClickOnceUpdateLocation use their values.
        /// </summary>
        private static void ProcessCommandLineArguments(String[] args)
        {
            bool usernameArgExists = false;
            bool passwordArgExists = false;

            ProgramArguments = CommandArguments.Parse(args);

            // ShowUsageHelp ends the process with exit code 0, so no argument after this point is
            // handled when -help is given.
            if (ProgramArguments[HelpCommandParameter] != null)
            {
                ShowUsageHelp();
            }

            if (ProgramArguments[UserCommandParameter] != null)
            {
                _loginId = ProgramArguments[UserCommandParameter];
                usernameArgExists = true;
            }

            if (ProgramArguments[PasswordCommandParameter] != null)
            {
                _loginPassword = ProgramArguments[PasswordCommandParameter];
                passwordArgExists = true;
            }

            //Determine if both username and password exist - do a direct login
            if (usernameArgExists)
            {
                // Only the pair triggers a direct login; a user argument alone just prefills the
                // dialog.
                if (passwordArgExists)
                {
                    _doDirectLogin = true;
                }
            }

            if (ProgramArguments[WizardStartupCommandParameter] != null)
            {
                StartWizard = true;
            }

            if (ProgramArguments[StartDebuggerCommandParameter] != null)
            {
                // Offers to attach a debugger before any further startup work runs.
                Debugger.Launch();
            }

            if(ProgramArguments[RefreshMetadataCommandParameter] != null)
            {
                // A failure to delete the metadata cache is shown to the user, but startup
                // continues.
                try
                {
                    if (System.IO.File.Exists(MetadataConstants.MetadataCacheFilePath))
                    {
                        System.IO.File.Delete(MetadataConstants.MetadataCacheFilePath);
                        Console.WriteLine("\n***** Local metadata cache removed.\n");
                    }
                }
                catch (Exception ex)
                {
                    TDE.ShowErrorDialog(ex);
                }
            }

            if (ProgramArguments[NoServicesCheckCommandParameter] != null)
            {
                DoVerifyServicesAccessibility = false;
            }

            if (ProgramArguments[NoSplashScreenCommandParameter] != null)
            {
                SuppressSplashScreen = true;
            }

            // Forces the login dialog in Main even when the silent Windows login would otherwise
            // run.
            if (ProgramArguments["-bypassWindowsAuthentication"] != null)
            {
                BypassWindowsAuthentication = true;
            }

            if (ProgramArguments[ClickOnceUpdateLocationCommandParameter] != null)
            {
                TDE.ClickOnceUpdateLocation = ProgramArguments[ClickOnceUpdateLocationCommandParameter];
            }

            if (ProgramArguments[StartNHProfilerCommandParameter] != null)
            {
                // Look for existance of HibernatingRhinos.NHibernate.Profiler.Appender.v4.0.dll in local path.
                string nhprof = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, "HibernatingRhinos.Profiler.Appender.v4.0.dll");
                // The profiler assembly is looked for only in the startup folder; when present,
                // its profiler type's static Initialize method is invoked by reflection, and when
                // absent the switch does nothing.
                if (System.IO.File.Exists(nhprof))
                {
                    // Invoke it's assembly to get it running.
                    System.Reflection.Assembly asm = System.Reflection.Assembly.LoadFile(nhprof);
                    if (asm != null)
                    {
                        asm.GetType("HibernatingRhinos.Profiler.Appender.NHibernate.NHibernateProfiler")
                            .InvokeMember("Initialize", System.Reflection.BindingFlags.InvokeMethod, System.Type.DefaultBinder, "", null);
                    }
                }
            }
        }

        private static void ProcessCommandLineArgumentsThatRequireServicesSupport()
        {
            if (ProgramArguments[ValidateLicenseCommandParameter] != null)
            {
                // Starts at -1 so any initialization failure leaves the failure code; the process
                // exits here either way and the rest of startup never runs.
                int exitCode = -1;

                try
                {
                    TDE.Initialize(TechnicianClient.LicensedApplicationName);
                    exitCode = 0;
                }
                catch (Exception)
                {
                    // Nothing to do, exit code will indicate an error
                }

                System.Environment.Exit(exitCode);
            }

            // Levels are enabled before the assemblies argument is read, because assembly filters
            // are registered only for levels already on.
            if (ProgramArguments[LoggingCommandParameter] != null)
            {
                ProcessLoggingLevelParameter(ProgramArguments[LoggingCommandParameter]);
            }

            if (ProgramArguments[AssembliesCommandParameter] != null)
            {
                ProcessLoggingAssemblyParameter(ProgramArguments[AssembliesCommandParameter]);
            }

            // Check for overriding use of Environment Variable

            string environmentLoggingValue = System.Environment.GetEnvironmentVariable(LoggingEnvironmentVariableName);
        
            // Applied last, so it can add levels, but the assembly filters registered just above
            // do not cover the levels it enables.
            if (ValueUtility.IsNotEmptyOrNullString(environmentLoggingValue))
            {
                ProcessLoggingLevelParameter(environmentLoggingValue);
            }
        }

        private static void ProcessRegistrySettings()
        {
            // check wizard startup
            RegistryKey registry = Registry.CurrentUser.OpenSubKey("SOFTWARE\\DORVIMEX Software\\BrariVan!", true);
            // A missing key means neither setting applies; the key is opened writable so the
            // wizard flag can be deleted.
            if (registry != null)
            {
                object wsValue = registry.GetValue(ConfigurationConstants.WizardStartupRegistryValueName);
                if (wsValue != null)
                {
                    // A non-numeric stored value makes int.Parse throw; that exception is not
                    // caught here and ends startup through Main's catch.
                    int wsEnabled = int.Parse(wsValue.ToString());
                    
                    if (wsEnabled != 0)
                    {
                        using (Licensing licensing = LicensingFactory.GetInstance())
                        {
                            License license = licensing.GetLicense();
                            // Demo licenses never start the wizard. The value is removed once
                            // acted on, so the request applies to a single launch; a zero value is
                            // left in place.
                            StartWizard = !license.IsDemo;

                            registry.DeleteValue(ConfigurationConstants.WizardStartupRegistryValueName);
                        }
                    }

                }

                //Get last login from HKEY Local Registry
                try
                {
                    object lastSignInValue = registry.GetValue(ConfigurationConstants.LastSignInRegistryValueName);
                    if (lastSignInValue == null)
                    {
                        // Falls back to an older versioned subkey, opened read-only, when the
                        // current key holds no last sign-in.
                        RegistryKey oldProduct = Registry.CurrentUser.OpenSubKey("SOFTWARE\\DORVIMEX Software\\BrariVan!\\8.0", false);
                        if (oldProduct != null)
                        {
                            lastSignInValue = oldProduct.GetValue(ConfigurationConstants.LastSignInRegistryValueName);
                            oldProduct.Close();
                        }
                    }
                  
                    // A login name from the command line is kept; the registry only fills an empty
                    // one.
                    if (lastSignInValue != null && ValueUtility.IsEmptyOrNullString(_loginId))
                    {
                        _loginId = lastSignInValue.ToString();
                    }
                }
                catch (Exception ex)
                {
                    // A failure to read the last sign-in is logged and startup continues with the
                    // current login name.
                    Log.Error(ex, "A problem occured while trying to read the last login from the registry.");
                }

                registry.Close();
            }
        }

        private static void ShowUsageHelp()
        {
            // Each option gets an indented line with its syntax and a further-indented
            // description; the process ends once the dialog call returns.
            StringBuilder helpMessage = new StringBuilder();

            helpMessage.Append("Program options:").AppendLine().AppendLine();
            helpMessage.Append("    ").Append(UserCommandParameter).AppendLine("=login_name");
            helpMessage.Append("          ").Append("The default login name").AppendLine();

            helpMessage.Append("    ").Append(PasswordCommandParameter).Append("=login_password").AppendLine();
            helpMessage.Append("          ").Append("The default login password").AppendLine();

            helpMessage.Append("    ").Append(LoggingCommandParameter).Append("=trace,info,debug,warn,timing").AppendLine();
            helpMessage.Append("          ").Append("Enables the specified logging levels").AppendLine();

            helpMessage.Append("    ").Append(AssembliesCommandParameter).Append("=assembly_names").AppendLine();
            helpMessage.Append("          ").Append("Enables logging for only the csv specified assemblies").AppendLine();

            helpMessage.Append("    ").Append(RefreshMetadataCommandParameter).Append("").AppendLine();
            helpMessage.Append("          ").Append("Forces refreshing of local metadata cache").AppendLine();

            helpMessage.Append("    ").Append(ValidateLicenseCommandParameter).Append("").AppendLine();
            helpMessage.Append("          ").Append("Validates the application license. Produces a negative exit code if license is invalid.").AppendLine();

            helpMessage.Append("    ").Append(WizardStartupCommandParameter).Append("").AppendLine();
            helpMessage.Append("          ").Append("Starts the configuration wizard").AppendLine();

            helpMessage.Append("    ").Append(StartDebuggerCommandParameter).Append("").AppendLine();
            helpMessage.Append("          ").Append("Starts a debugging session").AppendLine();

            helpMessage.Append("    ").Append(StartNHProfilerCommandParameter).Append("").AppendLine();
            helpMessage.Append("          ").Append("Starts a NHibernate Profiler session").AppendLine();

            helpMessage.Append("    ").Append(NoServicesCheckCommandParameter).Append("").AppendLine();
            helpMessage.Append("          ").Append("Disables checking for services availability at startup").AppendLine();

            helpMessage.Append("    ").Append(NoSplashScreenCommandParameter).Append("").AppendLine();
            helpMessage.Append("          ").Append("Suppresses showing the splash screen at startup").AppendLine();

            TDE.ShowDialog(helpMessage.ToString(), TechnicianClient.ApplicationName);

            System.Environment.Exit(0);
        }
        
        private static void ProcessLoggingLevelParameter(string parameterValue)
        {
            if (ValueUtility.IsEmptyOrNullString(parameterValue))
            {
                return;
            }

            // Tokens are lower-cased and empty ones dropped, e.g. Debug,,TIMING,verbose enables
            // debug and timing and ignores verbose. Levels are only switched on, never off.
            string[] logLevels = parameterValue.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            foreach (string token in logLevels)
            {
                string temp = token.ToLower();

                if ("trace".Equals(temp))
                {
                    Log.EnableTraceLogging = true;
                }
                else if ("info".Equals(temp))
                {
                    Log.EnableInfoLogging = true;
                }
                else if ("debug".Equals(temp))
                {
                    Log.EnableDebugLogging = true;
                }
                else if ("warn".Equals(temp))
                {
                    Log.EnableWarnLogging = true;
                }
                else if ("timing".Equals(temp))
                {
                    Log.EnableTimingLogging = true;
                }
            }
        }

        private static void ProcessLoggingAssemblyParameter(string parameterValue)
        {
            if (ValueUtility.IsEmptyOrNullString(parameterValue))
            {
                return;
            }

            // Each name is registered for every level enabled at this moment, e.g. with info and
            // debug on, the value a,b adds four filters.
            string[] assemblyTokens = parameterValue.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            foreach (string token in assemblyTokens)
            {
                if (Log.IsInfoLoggingEnabled)
                {
                    Log.EnableAssemblyFiltering(LoggingLevel.Info, token);
                }
                if (Log.IsTraceLoggingEnabled)
                {
                    Log.EnableAssemblyFiltering(LoggingLevel.Trace, token);
                }
                if (Log.IsDebugLoggingEnabled)
                {
                    Log.EnableAssemblyFiltering(LoggingLevel.Debug, token);
                }
                if (Log.IsWarnLoggingEnabled)
                {
                    Log.EnableAssemblyFiltering(LoggingLevel.Warn, token);
                }
                if (Log.IsTimingLoggingEnabled)
                {
                    Log.EnableAssemblyFiltering(LoggingLevel.Timing, token);
                }
            }
        }

        #endregion Command Line Helper Methods

        #region AOM Methods

        private static void ShowBrariVanSplash()
        {
            // The form is created once and reused if shown again before being hidden.
            if (_splashForm == null)
            {
                _splashForm = new BrariVanSplash();
            }

            _splashForm.Show();
        }

        private static void HideBrariVanSplash()
        {
            // Closing, disposing and clearing the field make later calls do nothing until the
            // splash is shown again.
            if (_splashForm != null)
            {
                _splashForm.Close();
                _splashForm.Dispose();
                _splashForm = null;
            }
        }

        /// <summary>
        /// Validation of license file to determine if license info is consistant with the BrariVan! services
        /// </summary>
        private static bool IsLicenseInformationConsistent()
        {
            using (Licensing licensing = LicensingFactory.GetInstance())
            {
                License license = licensing.GetLicense();

                // Only enterprise and demo licenses are checked; one of those lacking the
                // TieredTypes item counts as inconsistent, and any other product type passes.
                if (license.ProductType == ProductType.Enterprise || license.ProductType == ProductType.Demo)
                {
                    if (license.IsItemLicensed(LicenseItemName.TieredTypes) == false)
                    {
                        //
                        // License appears to be out of date. Notify client of error, delete remote and local caches.
                        //

                        ConfigurationLog.Error("The license information appears to be invalid. Please ask your BrariVan! Administrator to restart the BrariVan! Configuration Service.");
                        ConfigurationLog.Error(String.Format("Only {0} license items in license file.{1}{2}", license.LicenseItemsNames.Count, Environment.NewLine, license.ToString()));

                        // Falls back to the default license text when the label is empty or its
                        // lookup throws.
                        string message = GetStartupLicenseErrorDialogText(InconsistentLicenseInformationMetadataId);

                        //
                        // Delete Remote Cache
                        // 

                        try
                        {
                            // Resets the checksum and deletes the client cache for the system
                            // License locator; a failure here is only logged and the method still
                            // returns false.
                            using (Configuration configurationBL = ConfigurationFactory.GetInstance())
                            {
                                ConfigurationLocator systemLocator = ConfigurationLocatorFactory.GetSystemConfigurationLocator("License");
                                configurationBL.ResetClientCacheChecksum(systemLocator);
                                configurationBL.DeleteClientCache(systemLocator);
                            }
                        }
                        catch (Exception ex)
                        {
                            ConfigurationLog.Error(ex, "Could not delete cached copy of license file.");
                        }

                        TDE.ShowDialog(message, GetStartupErrorDialogCaption(), MessageBoxButtons.OK, MessageBoxIcon.Error);

                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Looks up a resource string keyed by the caption prefix plus the current culture name,
        /// e.g. de-DE; an exception or an empty result gives the built-in English caption.
        /// </summary>
        private static string GetStartupErrorDialogCaption()
        {
            try
            {
                string culture = System.Threading.Thread.CurrentThread.CurrentCulture.Name;
                string key = StartupErrorDialogCaptionKeyPrefix + culture;
                string localizedMessage = ErrorManager.GetResourceAssemblyString(key);

                if (ValueUtility.IsNotEmptyOrNullString(localizedMessage))
                {
                    return localizedMessage;
                }
            }
            catch (Exception)
            {
            }

            return StartupErrorDialogDefaultCaption;
        }

        /// <summary>
        /// Same lookup as the caption, using the services text prefix and its English default.
        /// </summary>
        private static string GetStartupServicesErrorDialogText()
        {
            try
            {
                string culture = System.Threading.Thread.CurrentThread.CurrentCulture.Name;
                string key = StartupErrorDialogServicesTextKeyPrefix + culture;
                string localizedMessage = ErrorManager.GetResourceAssemblyString(key);

                if (ValueUtility.IsNotEmptyOrNullString(localizedMessage))
                {
                    return localizedMessage;
                }
            }
            catch (Exception)
            {
            }

            return StartupErrorDialogDefaultServicesText;
        }

        /// <summary>
        /// Unlike the cached properties it does not check for Undefined; only an empty result or an
        /// exception selects the default license text.
        /// </summary>
        private static string GetStartupLicenseErrorDialogText(int metadataId) 
        {
            try
            {
                string localizedMessage = Localization.GetDefaultLocalizer().GetLabelLocalized(metadataId);

                if (ValueUtility.IsNotEmptyOrNullString(localizedMessage))
                {
                    return localizedMessage;
                }
            }
            catch (Exception)
            {
            }

            return StartupErrorDialogDefaultLicenseText;
        }

        /// <summary>
        /// Verify that the client version matches the services versions.
        /// A new installation of the client must be installed when updating the services
        /// so that the new client version can be validated against the previous services version.
        /// This way the version check will fail and prompt the user to install the newly created client MSI.
        /// </summary>
        /// <returns></returns>
        private static bool VerifyApplicationVersion()
        {
            try
            {
                // With -noservices or SkipVersionVerification nothing is compared and the method
                // returns true.
                if (DoVerifyServicesAccessibility && !TechnicianClientConfiguration.SkipVersionVerification)
                {
                    string serviceVersion;
                    using (Configuration configuration = ConfigurationFactory.GetInstance())
                    {
                        serviceVersion = configuration.GetServiceVersion().ToString();
                    }

                    string clientVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
                    string releaseVersion = ProductVersion.Instance.ToString();

                    bool isVersionValid = (clientVersion == releaseVersion) && (releaseVersion == serviceVersion);

                    if (!isVersionValid)
                    {
                        new VersionMismatchMessageBox(GetStartupErrorDialogCaption(), clientVersion, serviceVersion, releaseVersion).ShowDialog();
                        return false;
                    }
                }
            }
            catch (Exception)
            {
                //Failed to reach the configuration service

                string message = String.Format("{0} [{1}]", GetStartupServicesErrorDialogText(), ServicesNames.Configuration);
                // Any exception in the try block, including one while reading the local versions,
                // is reported as the configuration service being unreachable.
                TDE.ShowDialog(message, GetStartupErrorDialogCaption(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            return true;
        }

        private static void InitializeAOM()
        {
            // Handlers are attached before Initialize so they are in place from the start of TDE's
            // lifetime.
            TDE.ApplicationRunning += TDE_ApplicationRunning;
            TDE.ApplicationExited += TDE_ApplicationExited;

            TDE.Initialize(LicensedApplicationName);
        }

        private static void ApplicationConsole_Shown(object sender, EventArgs e)
        {
            // Unsubscribes itself, so the login dialog cleanup runs only on the first Shown event.
            ApplicationConsole.Shown -= ApplicationConsole_Shown;

            CleanUpLoginDialogs();
        }

        private static void CleanUpLoginDialogs()
        {
            
            // Called when the console first appears and when TDE exits; after a successful login
            // the closing handler that calls Application.Exit has already been detached.
            if (_loginDialog != null)
            {
                _loginDialog.Close();
                _loginDialog.Dispose();
            }
        }

        private static void ShowLoginDialog()
        {
            // A new dialog is created on each call, prefilled with whatever login name and
            // password earlier steps have set.
            _loginDialog = new LoginDialog();

            _loginDialog.LoginName = _loginId;
            _loginDialog.UserPassword = _loginPassword;
            _loginDialog.Shown += LoginDialog_Shown;
            _loginDialog.DoLogin += DoNormalLogin;
            _loginDialog.DoWindowsAuthLogin += DoWindowsAuthenticatedLogin;
            _loginDialog.FormClosing += LoginDialog_FormClosing;
            if (_doDirectLogin)
            {
                _loginDialog.StatusMessage = AuthenticatingMessage;
            }

            // Show is modeless and returns at once; Main's message loop drives the dialog, and its
            // DoLogin and DoWindowsAuthLogin handlers perform the login.
            _loginDialog.Show();

            //
            // Load the assemblies in a background thread.
            //

            StartApplicationConsoleBackgroundLoader();

            //Hide login dialog if both username and password are supplied via command line
            if (_doDirectLogin)
            {
                //Disable controls and Login
                _loginDialog.SetControlsStateToLogin();
                // Refresh repaints the disabled controls before the synchronous login occupies the
                // UI thread.
                _loginDialog.Refresh();
                DoNormalLogin(null, EventArgs.Empty);
            }
        }

        private static void DoNormalLogin(object sender, EventArgs e)
        {
            // DoEvents lets pending messages run so the dialog repaints before the login work
            // starts.
            System.Windows.Forms.Application.DoEvents();

            _loginDialog.StatusMessage = AuthenticatingMessage;

            _loginId = _loginDialog.LoginName;
            _loginPassword = _loginDialog.UserPassword;

            _enteredInvalidLoginInformation = false;

            try
            {
                // With pass-through on and either a DOMAIN\name entry or a default domain
                // configured, valid domain credentials make this a trusted login and may replace
                // _loginId and set _domainUser; otherwise a normal login with the typed
                // credentials follows.
                bool canLoginUsingWindowsAuth = TryGetWindowsAuthCredentialsFromLoginScreen(ref _loginId, _loginPassword, ref _domainUser);

                if (LoginUser(canLoginUsingWindowsAuth))
                {
                    _loginDialog.StatusMessage = LoadingMessage;

                    // Form.Close reports UserClosing, so without this removal closing the dialog
                    // once the console appears would call Application.Exit through
                    // LoginDialog_FormClosing.
                    _loginDialog.FormClosing -= LoginDialog_FormClosing;
                    RunApplication();
                }
                else
                {
                    // On failure the dialog is re-enabled with its text selected for another
                    // attempt; demo installs also get a tooltip after rejected credentials.
                    _loginDialog.ReEnableWithTextSelect();

                    if (_enteredInvalidLoginInformation && _loginDialog.IsDemo())
                    {
                        _loginDialog.timerShowToolTip.Enabled = true;
                    }
                }
            }
            catch (TechnicianClientException ex)
            {
                // A Windows account mapped to a technician without a login name shows the error,
                // quits TDE and flags a restart; any other client error propagates.
                if (ex.ErrorCode == TechnicianClientErrorCode.TechnicianDoesNotHaveUserName)
                {
                    TDE.ShowErrorDialog(ex);
                    ExitApplication(true);
                }
                else
                {
                    throw;
                }
            }
            catch (Exception)
            {
                // Controls are re-enabled before rethrowing, so the dialog is usable again if the
                // global handler keeps the application running.
                _loginDialog.ReEnable();
                throw;
            }
        }

        private static void DoWindowsAuthenticatedLogin(object sender, EventArgs e)
        {
            System.Windows.Forms.Application.DoEvents();

            _loginDialog.StatusMessage = AuthenticatingMessage;

            _enteredInvalidLoginInformation = false;

            try
            {
                // Uses the current Windows identity instead of the typed fields; the SID lookup
                // overwrites _loginId and _domainUser, and LoginUser runs only when a technician
                // matches. An account without a login name throws, which here only re-enables the
                // dialog and rethrows.
                bool canLoginUsingWindowsAuth = CanCurrentUserLoginWithWindowsAuthentication();

                if (canLoginUsingWindowsAuth && LoginUser(canLoginUsingWindowsAuth))
                {
                    _loginDialog.StatusMessage = LoadingMessage;

                    _loginDialog.FormClosing -= LoginDialog_FormClosing;
                    RunApplication();
                }
                else
                {
                    _loginDialog.ReEnableWithTextSelect();

                    if (_enteredInvalidLoginInformation && _loginDialog.IsDemo())
                    {
                        _loginDialog.timerShowToolTip.Enabled = true;
                    }
                }

            }
            catch (Exception)
            {
                _loginDialog.ReEnable();
                throw;
            }
        }

        /// <summary>
        /// Check if the current user can login with windows authentication
        /// 
        /// 0. Forcing Windows Authentication = false, flag == false.
        /// 0. Forcing Windows Authentication = true
        ///    1. Windows User == BrariVan User, flag = true
        ///    2. Windows User != BrariVan User, flag = false
        /// </summary>
        /// <returns></returns>
        private static bool CanCurrentUserLoginWithWindowsAuthentication()
        {
            bool canLoginWithWindowsAuth = false;

            WindowsIdentity user = WindowsIdentity.GetCurrent();
            WindowsPrincipal wp = new WindowsPrincipal(user);
            string account = user.Name;
            // Both lookups below use the SID string of the account running the process; its name
            // appears only in the warning.
            string sid = user.User.ToString();

            using (Administration administrationBL = AdministrationFactory.GetInstance())
            {
                //technician's windowsLoginAccount name and domain must be the same as the user name logged into windows
                if (administrationBL.TryGetTechnicianDomainUserBySid(sid, ref _domainUser))
                {
                    //_loginId is set from return result
                    if (administrationBL.TryGetTechnicianLoginBySid(sid, ref _loginId))
                    {
                        canLoginWithWindowsAuth = true;
                    }
                    else
                    {
                        throw new TechnicianClientException(TechnicianClientErrorCode.TechnicianDoesNotHaveUserName);
                    }
                }
                else
                {
                    Log.Warn("Windows authenticated technician with windows account name {0} could not be found by SID {1}.", account, sid);
                }
            }

            return canLoginWithWindowsAuth;
        }

        private static bool TryGetWindowsAuthCredentialsFromLoginScreen(ref string userName, string password, ref string domainUser)
        {
            // Returns true only when the domain accepted the password; the SID and database
            // lookups after that only refine userName and domainUser and never change the result.
            bool result = false;

            if (IsWindowsAuthenticationEnabled && TechnicianClientConfiguration.IsPassThroughEnabled)
            {
                // Needs either a configured default domain or a DOMAIN\name entry; a bare name
                // with no default domain skips pass-through and leaves both ref values untouched.
                if (!String.IsNullOrEmpty(TechnicianClientConfiguration.PassThroughDomain) || userName.Contains("\\"))
                {
                    string windowsUser = null;
                    string domain = null;
                    string windowsUserName = null;
                    string sid = null;
                    string returnedUserName = null;

                    if (userName.Contains("\\"))
                    {
                        windowsUser = userName;
                        // Only the first two parts are used, e.g. CORP\jdoe gives domain CORP and
                        // user jdoe; a bare jdoe with default domain CORP is rebuilt as CORP\jdoe.
                        string[] parsedUser = windowsUser.Split('\\');
                        domain = parsedUser[0];
                        windowsUserName = parsedUser[1];
                    }
                    else
                    {
                        domain = TechnicianClientConfiguration.PassThroughDomain;
                        windowsUserName = userName;
                        windowsUser = String.Format("{0}\\{1}", domain, windowsUserName);
                    }

                    if (AreWindowsPassThroughCredentialsValid(domain, windowsUserName, password))
                    {
                        result = true;

                        if (TryGetSidFromPassThroughWindowsAuthCredentials(domain, windowsUserName, password, out sid))
                        {
                            using (Administration administrationBL = AdministrationFactory.GetInstance())
                            {
                                //get the domain for windows pass through
                                //domainUser is an output parameter, sid is an input parameter
                                if (administrationBL.TryGetTechnicianDomainUserBySid(sid, ref domainUser) == false)
                                {
                                    Log.Warn("The domain name for Technician with windows account name {0} could not be found by SID {1}.", windowsUser, sid);
                                    // Without a stored domain user for the SID, the typed or
                                    // rebuilt DOMAIN\name is sent instead.
                                    domainUser = windowsUser;
                                 }

                                if (administrationBL.TryGetTechnicianLoginBySid(sid, ref returnedUserName))
                                {
                                    //set the userName that we attempt to login with to the user from the database.
                                    userName = returnedUserName;
                                }
                                else
                                {
                                    // userName keeps the typed value, domain part included, when
                                    // no technician login exists for the SID.
                                    Log.Warn("The login for Technician with windows account name {0} could not be found by SID {1}.", windowsUser, sid);
                                }
                            }
                        }
                        else
                        {
                            Log.Warn("Unable to get the SID for windows account name {0}", userName);
                            // When no SID is found the DOMAIN\name form still becomes the domain
                            // user, and userName stays as typed.
                            domainUser = windowsUser;
                        }
                    }
                }
            }

            return result;
        }

        private static bool AreWindowsPassThroughCredentialsValid(string domainName, string windowsUserName, string password)
        {
            bool areCredentialsValid = false;
            try
            {
                // Binds to the named domain and checks the password; any exception, such as an
                // unreachable domain, counts as invalid credentials.
                using (var pContext = new DirAcct.PrincipalContext(DirAcct.ContextType.Domain, domainName))
                {
                    areCredentialsValid = pContext.ValidateCredentials(windowsUserName, password);
                }
            }
            catch (Exception)
            {
                // do nothing, we couldn't validate the credentials, so they are not valid, it's that simple.
            }

            return areCredentialsValid;
        }

        private static bool TryGetSidFromPassThroughWindowsAuthCredentials(string domainName, string windowsUserName, string password, out string sid)
        {
            sid = null;
            try
            {
                // Connects with the user's own credentials and finds the account by SAM account
                // name; no match or an exception leaves sid null.
                using (var pContext = new DirAcct.PrincipalContext(DirAcct.ContextType.Domain, domainName, windowsUserName, password))
                {
                    DirAcct.UserPrincipal userPrinciple = DirAcct.UserPrincipal.FindByIdentity(pContext, DirAcct.IdentityType.SamAccountName, windowsUserName);
                    if (userPrinciple != null)
                    {
                        sid = userPrinciple.Sid.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Warn(ex, "Failed to find user {0} by identity", windowsUserName);
            }
            // True exactly when a SID was found.
            return (sid == null) == false;
        }

        private static void TDE_ApplicationRunning(object sender, EventArgs e)
        {
            // A PamUserConnection session always goes to the staff administration panel, even when
            // the wizard was requested; otherwise the wizard flag chooses between wizard and
            // console.
            if (TDE.Session.SessionType == SessionType.PamUserConnection)
            {
                ShowTechnicians();
            }
            else if (StartWizard)
            {
                ShowConfigurationWizard();
            }
            else
            {
                ShowTechnicianClient();
            }
        }

        private static void ShowTechnicians()
        {
            HideBrariVanSplash();

            // The command is looked up by name in the administration module and pointed at the
            // staff configuration panel before it runs.
            DisplayAdministrationConsole displayAdministrationConsoleCommand = (DisplayAdministrationConsole)AdministrationAddIn.Instance.AdministrationModule.Commands["DisplayAdministrationConsole"];

            displayAdministrationConsoleCommand.PanelToOpenName = "StaffBaseDataConfigurationPanel";
            displayAdministrationConsoleCommand.Execute(null);

            // Afterwards the client quits and is flagged to restart.
            ExitApplication(true);
        }

        private static void ShowConfigurationWizard()
        {
            HideBrariVanSplash();

            DisplayConfigurationWizardCommand displayConfigurationWizardCommand = (DisplayConfigurationWizardCommand)AdministrationAddIn.Instance.AdministrationModule.Commands["DisplayConfigurationWizard"];

            // The Shown handler is attached only around Execute, so ApplicationConsole is notified
            // when the wizard appears; the client then quits with restart set.
            displayConfigurationWizardCommand.Shown += ConfigurationWizard_Shown;

            displayConfigurationWizardCommand.Execute(null);

            displayConfigurationWizardCommand.Shown -= ConfigurationWizard_Shown;

            ExitApplication(true);
        }
        public static void ShowTechnicianClient()
        {
            // Opens the main console window; its first Shown event closes the login dialog through
            // ApplicationConsole_Shown.
            ApplicationConsole applicationConsole = ApplicationConsole.CreateInstance(null);
            applicationConsole.Show();
        }
        #endregion AOM Methods

        #region Startup Event Handlers
        private static void ConfigurationWizard_Shown(object sender, System.EventArgs e)
        {
            ApplicationConsole.NotifyApplicationShown();
        }

        private static void LoginDialog_Shown(object sender, EventArgs e)
        {
            // The splash stays visible until the login dialog has been shown.
            HideBrariVanSplash();
        }

        private static void LoginDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only a user close of the dialog ends the message loop; the handler is detached after
            // a successful login.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                System.Windows.Forms.Application.Exit();
            }
        }

        private static bool LoginUser(bool isTrustedAuthentication = false)
        {
            // Returns true for an opened session and false for every handled refusal after showing
            // its dialog; unrecognized error codes are rethrown.
            try
            {
                if (OpenUserSession(isTrustedAuthentication))
                {
                    // PamUserConnection sessions still count as success; the user is told about
                    // the named license limit and TDE_ApplicationRunning later routes to the
                    // administration panel.
                    if (TDE.Session.SessionType == SessionType.PamUserConnection)
                    {
                        // Informative message about exceeding named technician licenses
                        TDE.ShowDialog(ExceededNamedLicensesByAdminMessage, ExceededNamedLicensesByAdminTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (AuthenticationException ex)
            {
                if (ex.ErrorCode == SecurityErrorCode.InvalidLoginInformation)
                {
                    // Trusted logins show no message for rejected credentials; the invalid flag is
                    // set in both cases.
                    if (!isTrustedAuthentication)
                    {
                        ShowLoginErrorMessage(InvalidLoginErrorMessage, InvalidLoginTitle);
                    }
                    _enteredInvalidLoginInformation = true;
                    return false;
                }
                else
                {
                    throw;
                }
            }
            catch (SessionManagementException ex)
            {
                if (ex.ErrorCode == SessionManagementErrorCode.InvalidLoginInformation)
                {
                    // Session-management refusals show their message whichever authentication type
                    // was used.
                    ShowLoginErrorMessage(InvalidLoginErrorMessage, InvalidLoginTitle);
                    _enteredInvalidLoginInformation = true;
                    return false;
                }
                else if (ex.ErrorCode == SessionManagementErrorCode.ExceededConcurrentLicenses)
                {
                    ShowLoginErrorMessage(ExceededConcurrentLicensesMessage, ExceededConcurrentLicensesTitle);
                    return false;
                }
                else if (ex.ErrorCode == SessionManagementErrorCode.ExceededNamedLicensesByAdmin)
                {
                    ShowLoginErrorMessage(ExceededNamedLicensesMessage, ExceededNamedLicensesTitle);
                    return false;
                }
                else if (ex.ErrorCode == SessionManagementErrorCode.ExceededNamedLicenses)
                {
                    ShowLoginErrorMessage(ExceededNamedLicensesMessage, ExceededNamedLicensesTitle);
                    return false;
                }
                else if (ex.ErrorCode == SessionManagementErrorCode.NotLicensed)
                {
                    ILocalizer localizer = Localization.GetDefaultLocalizer();
                    ShowLoginErrorMessage(localizer.GetLabelLocalized(NotLicensedMessageMetadataId), localizer.GetLabelLocalized(NotLicensedTitleMetadataId));
                    return false;
                }
                else
                {
                    throw;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Open a session for the current user
        /// </summary>
        /// <returns></returns>
        private static bool OpenUserSession(bool isTrustedAuthentication = false)
        {
            BrariVan.Utility.Common.Stopwatch timer = BrariVan.Utility.Common.Stopwatch.Instance;

            // The login info carries the login name, password and domain user exactly as the
            // earlier steps left them.
            AuthenticationType authenticationType = isTrustedAuthentication ? AuthenticationType.Trusted : AuthenticationType.Normal;

            LoginInfo loginInfo = LoginInfoFactory.GetInstance().CreateTechnicianLoginInfo(_applicationName, _loginId, _loginPassword, _domainUser, authenticationType);

            try
            {
                // Opens with false first; if the session is reported open elsewhere the user is
                // asked, and only Yes repeats the call with true, while No returns false without
                // reading preferences or writing the registry.
                TDE.Session.Open(loginInfo, false);
            }
            catch (ClientSessionAlreadyOpenedException ex)
            {
                string question = String.Format(AlreadyLoggedInMessage, _loginId, ex.ComputerName);

                DialogResult result = TDE.ShowDialog(question, AlreadyLoggedInTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (_loginDialog != null)
                {
                    _loginDialog.ToFront();
                }

                if (result == DialogResult.Yes)
                {
                    TDE.Session.Open(loginInfo, true);
                }
                else
                {
                    return false;
                }
            }

            // Get Technician Preferences

            TechnicianPreferencesConfiguration technicianPreferencesConfiguration = Administration.ConfigurationManager.GetTechnicianPreferencesConfiguration(_loginId);
            // Preferences are read for the final login name and set TDE's startup module.
            TDE.StartupModuleName = technicianPreferencesConfiguration.StartupModuleName;

            // Write login to registry
            try
            {
                RegistryKey registry = Registry.CurrentUser.OpenSubKey("SOFTWARE\\DORVIMEX Software\\BrariVan!", true);
                if (registry == null)
                {
                    // The key is created when missing so the last sign-in can be stored;
                    // ProcessRegistrySettings reads it on the next start.
                    registry = Registry.CurrentUser.CreateSubKey("SOFTWARE\\DORVIMEX Software\\BrariVan!");
                }
                registry.SetValue(ConfigurationConstants.LastSignInRegistryValueName, _loginId);
                registry.Close();
            }
            catch (Exception ex)
            {
                Log.Error(ex, "A problem occured while trying to save the last login name to the registry.");
            }

            // A registry failure above is only logged and does not fail the login.
            Log.Timing(timer.Stop(), "User authentication complete.");
            return true;
        }

        private static void RunApplication()
        {
            // The Shown handler is attached before TDE.Run so the login dialog closes when the
            // console appears; user settings loading starts in the background first.
            ApplicationConsole.Shown += ApplicationConsole_Shown;

            StartUserSettingsInitialization();

            TDE.Run();
        }

        private static void TDE_ApplicationExited(object sender, EventArgs e)
        {
            // Terminates the preload worker only if it has not finished, then closes the login
            // dialog and ends Main's message loop.
            if (_assemblyPreLoadWorker != null)
            {
                _assemblyPreLoadWorker.Terminate();
            }

            CleanUpLoginDialogs();

            System.Windows.Forms.Application.Exit();
        }

        public static void ExitApplication(bool restart)
        {
            // Only records the restart request; Main performs the restart after the message loop
            // returns.
            TDE.Quit();
            _restart = restart;
        }

        private static void StartUserSettingsInitialization()
        {
            // Identifiers are assigned before the worker starts, so the loader runs with this
            // application's name and this session's client identifier.
            BrariVanSettingsProviderBase.ApplicationIdentifier = TDE.ApplicationName;
            BrariVanSettingsProvider.ClientIdentifier = TDE.Session.ClientIdentifier.ToString();

            ApplicationBackgroundLoader bgLoader = new ApplicationBackgroundLoader();
            bgLoader.LoadUserSettings = true;

            // Unlike the preload worker this one is not kept in a field, so TDE_ApplicationExited
            // does not terminate it.
            ThreadWorker worker = new ThreadWorker("Background User/Global Settings Loader", bgLoader);

            worker.StartPooledThread();
        }

        private static void StartApplicationConsoleBackgroundLoader()
        {
            if (_isBackgroundLoaderStarted)
            {
                return;
            }
            else
            {
                // The flag is set before the worker starts, so any later caller returns
                // immediately.
                _isBackgroundLoaderStarted = true;

                ApplicationBackgroundLoader bgLoader = new ApplicationBackgroundLoader();
                bgLoader.LoadAddIns = true;

                _assemblyPreLoadWorker = new ThreadWorker("Background Pre-Login Loader", bgLoader);
                // The finished handler clears _assemblyPreLoadWorker, telling
                // TDE_ApplicationExited the worker is done.
                _assemblyPreLoadWorker.WorkerThreadFinishedEvent += new EventHandler<ThreadFinishedEventArgs>(_assemblyPreLoadWorker_WorkerThreadFinishedEvent);
                _assemblyPreLoadWorker.StartPooledThread();
            }
        }

        private static void _assemblyPreLoadWorker_WorkerThreadFinishedEvent(object sender, ThreadFinishedEventArgs e)
        {
            _assemblyPreLoadWorker = null;
        }

        private static void ShowLoginErrorMessage(string localizedMessage, string localizedDialogTitle)
        {
            TDE.ShowDialog(localizedMessage, localizedDialogTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        #endregion Startup Event Handlers

        #region Error Handling Methods
        /// <summary>
        /// CatchException routes exceptions on Windows Forms threads to ThreadException_Handler,
        /// while exceptions on other threads reach UnhandledException_Handler through the AppDomain
        /// event. The attribute demands ControlAppDomain permission from callers.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, Flags = SecurityPermissionFlag.ControlAppDomain)]
        static void SetUpErrorHandling()
        {
            System.Windows.Forms.Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(ThreadException_Handler);
            System.Windows.Forms.Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(UnhandledException_Handler);
        }

        private static void ThreadException_Handler(object sender, System.Threading.ThreadExceptionEventArgs args)
        {
            // Closes the splash and shows the error; the application keeps running while TDE is
            // running and not exiting, otherwise the process ends with -1.
            HideBrariVanSplash();

            TechnicianClientException wrappedException = new TechnicianClientException(args.Exception, TechnicianClientErrorCode.ThreadingExceptionError, args.Exception.Message);
            TDE.ShowErrorDialog(args.Exception);

            // e.g. an exception during startup, before TDE runs, exits with -1, while one after
            // TDE.Run has started leaves the client open.
            if (TDE.IsExiting || !TDE.IsRunning)
            {
                System.Windows.Forms.Application.Exit();
                System.Environment.Exit(-1);
            }
        }

        private static void UnhandledException_Handler(object sender, UnhandledExceptionEventArgs args)
        {
            HideBrariVanSplash();

            // The event supplies an object, which is cast to Exception and wrapped with
            // UnhandledExceptionError before display.
            Exception unhandledException = (Exception)args.ExceptionObject;

            TechnicianClientException wrappedException = new TechnicianClientException(unhandledException, TechnicianClientErrorCode.UnhandledExceptionError, unhandledException.Message);
            TDE.ShowErrorDialog(wrappedException);

            // Same exit rule as ThreadException_Handler: the process ends with -1 only while TDE
            // is exiting or not running.
            if (TDE.IsExiting || !TDE.IsRunning)
            {
                System.Windows.Forms.Application.Exit();
                System.Environment.Exit(-1);
            }
        }
        #endregion
    }
}
