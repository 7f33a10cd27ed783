/*
 * Holds the process-wide state of the desktop program in static members: its name and run state,
 * the client session, the security helper, explorers, editors, the active explorer, and the
 * add-ins with their modules. The life cycle runs Initialize, which refuses an expired license,
 * then Run, which raises ApplicationRunning, then Quit, which closes the session once and raises
 * ApplicationExited. Add-ins are read lazily from the AddIns application setting under a lock, the
 * first time Modules or AddIns is read. Status text and message boxes go through here, so a common
 * text prefix and error logging apply everywhere.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using BrariVan.Core.ClientSession;
using BrariVan.Core.Configuration;
using BrariVan.Core.Licensing;
using BrariVan.Core.Security;
using BrariVan.Core.ServiceManagement;
using BrariVan.Framework.ErrorHandling;
using BrariVan.Utility.Common.Logging;
using License = BrariVan.Core.Licensing.License;

namespace BrariVan.Application.Framework.AOM
{
    /// <summary>
    /// The technician desktop environment: the static run-time state of the program, its add-ins, explorers
    /// and editors, and its dialogs.
    /// </summary>
    public static class TDE
    {
        #region Constants

        public const string AddInsConfigParam = "AddIns";
        private const string ErrorDialogCaption = "BrariVan! Error";

        #endregion

        #region Fields

        /// <summary>
        /// Guards the one-time add-in load, so two threads reading Modules or AddIns at once still
        /// create the add-ins only once.
        /// </summary>
        private static readonly object _addInsLock = new object();
        /// <summary>
        /// Null means not yet loaded. LoadAddIns sets it last, after the modules, so a non-null
        /// value means both are ready.
        /// </summary>
        private static List<ApplicationAddIn> _addIns;
        private static Dictionary<string, ApplicationModule> _modules;
        private static IExplorer _activeExplorer;
        /// <summary>
        /// Created when the class is first used and kept for the life of the process. Quit closes
        /// it but never replaces it.
        /// </summary>
        private static readonly ClientSession _session = new ClientSession();
        private static readonly ApplicationSecurity _security = new ApplicationSecurity();
        private static readonly ExplorerCollection _explorers = new ExplorerCollection();
        private static readonly EditorCollection _editors = new EditorCollection();

        #endregion

        #region Events

        public static event EventHandler ApplicationRunning;
        public static event EventHandler ApplicationExited;
        public static event CancelEventHandler Closing;
        public static event EventHandler<ExplorerEventArgs> ActiveExplorerChanged;
        public static event EventHandler<StatusMessageEventArgs> StatusMessageChanged;

        #endregion

        #region Properties

        public static string ApplicationName { get; private set; }
        public static bool IsRunning { get; private set; }
        public static bool IsExiting { get; private set; }
        public static string StartupModuleName { get; set; }
        public static string ClickOnceUpdateLocation { get; set; }
        public static string MessageDialogTextPrefix { get; set; }
        public static IApplicationConsole ActiveApplicationConsole { get; set; }

        public static ClientSession Session
        {
            get { return _session; }
        }

        public static ApplicationSecurity Security
        {
            get { return _security; }
        }

        /// <summary>
        /// The licensing service.
        /// </summary>
        public static Licensing Licensing
        {
            get { return LicensingFactory.GetInstance(); }
        }

        public static ExplorerCollection Explorers
        {
            get { return _explorers; }
        }

        public static EditorCollection Editors
        {
            get { return _editors; }
        }

        public static ProductDeploymentValues ProductDeploymentValues
        {
            get { return ProductDeploymentValues.Instance; }
        }

        public static Version ProductVersion
        {
            get { return BrariVan.Core.Configuration.ProductVersion.Instance; }
        }

        /// <summary>
        /// The explorer the technician works in; setting another one raises <see cref="ActiveExplorerChanged"/>.
        /// </summary>
        public static IExplorer ActiveExplorer
        {
            get { return _activeExplorer; }
            set
            {
                // Interfaces cannot overload operators, so this compares references: setting the
                // same explorer again does nothing.
                if (_activeExplorer != value)
                {
                    _activeExplorer = value;
                    // Clearing the active explorer with null updates the field without raising the
                    // event. The sender is null because the class is static.
                    if (value != null && ActiveExplorerChanged != null)
                    {
                        ActiveExplorerChanged(null, new ExplorerEventArgs(value));
                    }
                }
            }
        }

        /// <summary>
        /// True when the BrariVan! Services run on this machine.
        /// </summary>
        public static bool IsClientRunningOnServerHost
        {
            get
            {
                string host = ServiceLocator.ServicesHost;
                IPAddress address;
                return String.Equals(host, "localhost", StringComparison.OrdinalIgnoreCase) ||
                    String.Equals(host, Environment.MachineName, StringComparison.OrdinalIgnoreCase) ||
                    (IPAddress.TryParse(host, out address) && IPAddress.IsLoopback(address));
            }
        }

        /// <summary>
        /// The modules of the loaded add-ins by name.
        /// </summary>
        public static Dictionary<string, ApplicationModule> Modules
        {
            get
            {
                // Each read triggers the lazy load and then returns the same dictionary instance,
                // so changes a caller makes are seen by every other caller.
                LoadAddIns();
                return _modules;
            }
        }

        public static IList<ApplicationAddIn> AddIns
        {
            get
            {
                LoadAddIns();
                return _addIns;
            }
        }

        #endregion

        #region Life Cycle

        /// <summary>
        /// Starts the environment of the licensed application: its license must be valid.
        /// </summary>
        public static void Initialize(string applicationName)
        {
            // Both the licensing service and the license are disposed when the check ends, whether
            // it passes or throws.
            using (Licensing licensing = LicensingFactory.GetInstance())
            using (License license = licensing.GetLicense())
            {
                if (license.IsExpired)
                {
                    // Thrown before any state is set, so after an expired license ApplicationName
                    // keeps its earlier value.
                    throw new LicensingException(LicensingErrorCode.LicenseExpired, license.ValidToDateAsString);
                }
            }

            ApplicationName = applicationName;
            // Reset so that a program initialized again after Quit can quit once more.
            IsExiting = false;
        }

        public static void Run()
        {
            IsRunning = true;
            if (ApplicationRunning != null)
            {
                ApplicationRunning(null, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Closes the session and ends the environment.
        /// </summary>
        public static void Quit()
        {
            // Makes Quit run only once: a second call, such as one from a handler during the
            // first, returns at once. IsExiting stays true until Initialize is called again.
            if (IsExiting)
            {
                return;
            }

            IsExiting = true;
            try
            {
                _session.Close();
            }
            catch (Exception ex)
            {
                // A failed close is only logged, so IsRunning is still cleared and
                // ApplicationExited is still raised.
                Log.Error(ex, "Could not close the session.");
            }

            IsRunning = false;
            if (ApplicationExited != null)
            {
                ApplicationExited(null, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Starts the program again with the same arguments.
        /// </summary>
        public static void Restart()
        {
            // Skips the first element, which is the program path, and wraps each remaining
            // argument in quotes so arguments containing spaces survive; for example, a and b c
            // become "a" "b c".
            string arguments = String.Join(" ", Environment.GetCommandLineArgs().Skip(1).Select(a => "\"" + a + "\""));
            string executable = System.Windows.Forms.Application.ExecutablePath;
            // Under Mono the executable is not started directly but passed as the first argument
            // to the mono runtime. In either case the new process starts while this one keeps
            // running.
            if (Type.GetType("Mono.Runtime") != null)
            {
                Process.Start("mono", "\"" + executable + "\" " + arguments);
            }
            else
            {
                Process.Start(executable, arguments);
            }
        }

        /// <summary>
        /// Asks the subscribers whether the program may close.
        /// </summary>
        public static void OnClosing(CancelEventArgs e)
        {
            // Every subscriber receives the same arguments, so any of them can set Cancel, and the
            // caller reads the combined result from e afterwards.
            if (Closing != null)
            {
                Closing(null, e);
            }
        }

        /// <summary>
        /// Creates, once, the add-ins that the configuration's <c>AddIns</c> lists by type name (separated by
        /// <c>;</c>) and collects their modules.
        /// </summary>
        public static void LoadAddIns()
        {
            lock (_addInsLock)
            {
                // After a successful load this returns at once. If creating an add-in throws,
                // nothing is stored, and the next call tries the whole list again.
                if (_addIns != null)
                {
                    return;
                }

                List<ApplicationAddIn> addIns = new List<ApplicationAddIn>();
                Dictionary<string, ApplicationModule> modules = new Dictionary<string, ApplicationModule>();
                // A missing setting is treated as empty, which yields no add-ins rather than an
                // error.
                string typeNames = ConfigurationManager.AppSettings[AddInsConfigParam] ?? String.Empty;

                // Empty entries, such as those from a doubled or trailing semicolon, are skipped;
                // for example, "A.One, A;;A.Two, A;" yields two type names.
                foreach (string typeName in typeNames.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    // With throwOnError set to true, GetType throws when a name cannot be
                    // resolved, and the cast throws when the type is not an ApplicationAddIn.
                    // Either one aborts the whole load.
                    ApplicationAddIn addIn = (ApplicationAddIn)Activator.CreateInstance(Type.GetType(typeName.Trim(), true));
                    addIns.Add(addIn);
                    foreach (ApplicationModule module in addIn.Modules.Values)
                    {
                        // Uses indexed assignment rather than Add, so when two add-ins share a
                        // module name, the later add-in's module wins instead of throwing.
                        modules[module.Name] = module;
                    }
                }

                // Modules are published before add-ins, so a non-null _addIns stays the sign that
                // both are set.
                _modules = modules;
                _addIns = addIns;
            }
        }

        #endregion

        #region Messages

        public static void ShowStatus(string message)
        {
            if (StatusMessageChanged != null)
            {
                // The event is static, so the sender is null. With no subscribers the message is
                // simply dropped.
                StatusMessageChanged(null, new StatusMessageEventArgs(message));
            }
        }

        public static DialogResult ShowDialog(string text, string caption)
        {
            return ShowDialog(text, caption, MessageBoxButtons.OK, MessageBoxIcon.None);
        }

        public static DialogResult ShowDialog(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            // A null prefix concatenates as an empty string, so the text is then shown unchanged.
            return MessageBox.Show(MessageDialogTextPrefix + text, caption, buttons, icon);
        }

        public static void ShowErrorDialog(Exception ex)
        {
            // Logs the full exception before showing only its message to the user.
            Log.Error(ex, "Error shown to the user.");
            ShowDialog(ex.Message, ErrorDialogCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        #endregion
    }

    /// <summary>
    /// The security of the logged in technician.
    /// </summary>
    public class ApplicationSecurity
    {
        public bool IsAdministrator()
        {
            // Each call takes a fresh security service from the factory and disposes it
            // afterwards. The login name comes from the shared session.
            using (BrariVan.Core.Security.Security security = SecurityFactory.GetInstance())
            {
                return security.IsAdministrator(TDE.Session.ClientLoginName);
            }
        }

        public SecurityRoleDictionary GetUserRoles()
        {
            using (BrariVan.Core.Security.Security security = SecurityFactory.GetInstance())
            {
                return security.GetUserRoles(TDE.Session.ClientLoginName);
            }
        }
    }

    /// <summary>
    /// An error of the application framework.
    /// </summary>
    [Serializable]
    public class ApplicationErrorException : BaseException
    {
        public ApplicationErrorException(Exception wrappedException, ErrorCode code, params object[] parameters)
            : base(wrappedException, code, parameters)
        {
        }

        /// <summary>
        /// Serialization constructor, which rebuilds the exception when it is deserialized, as the
        /// class is marked Serializable.
        /// </summary>
        protected ApplicationErrorException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
