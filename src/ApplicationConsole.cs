/*
 * Builds and runs one technician console window. A static constructor reads the status-bar
 * greeting and the message-dialog prefix from app settings. CreateInstance constructs a console
 * and calls Initialize, which creates the window and its builder, sets up the menu, tool,
 * navigation and status bars, hooks environment events, lets add-ins and modules add common menu
 * items and fills the navigation bar in display order. Show activates the startup module, shows
 * the window and may open the getting-started window and a survey prompt. Static counters track
 * open windows so that closing the last one exits the application.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using DevExpress.XtraNavBar;
using BrariVan.Application.Framework.AOM;
using BrariVan.Application.Framework.WinForms;
using BrariVan.Application.Framework.WinForms.Controls;
using BrariVan.Application.TechnicianClient.AddIn.Administration;
using BrariVan.Application.TechnicianClient.TechnicianClient.Properties;
using BrariVan.Business.Administration;
using BrariVan.Core.Credential;
using BrariVan.Core.DataAccess;
using BrariVan.Core.Licensing;
using BrariVan.Core.Localization;
using BrariVan.Core.Security;
using BrariVan.Core.ServiceManagement;
using BrariVan.Core.SessionManagement;
using BrariVan.Framework.ErrorHandling;
using BrariVan.Utility.Common;
using BrariVan.Utility.Common.Logging;
using License = BrariVan.Core.Licensing.License;
using MenuStrip=System.Windows.Forms.MenuStrip;
using StatusStrip=System.Windows.Forms.StatusStrip;
using ToolStrip=System.Windows.Forms.ToolStrip;
using ToolStripMenuItem=System.Windows.Forms.ToolStripMenuItem;

namespace BrariVan.Application.TechnicianClient.TechnicianClient
{
    /// <summary>
    /// Owns one console window and its command bars. Several instances can exist at once and share
    /// the static module order, greeting and window counters. Dispose releases everything the
    /// console created and is reached when its window closes.
    /// </summary>
    public class ApplicationConsole : IDisposable, IApplicationConsole
    {
        #region Constants

        /// <summary>
        /// App-settings key whose non-empty value replaces the localized default greeting shown on
        /// the status bar when a window is first shown.
        /// </summary>
        private const string StatusBarGreetingConfigParam = "StatusBarGreeting";
        /// <summary>
        /// Label id passed to the default localizer in the static constructor, giving the greeting
        /// used when the setting is absent or empty.
        /// </summary>
        private const int DefaultStatusBarGreetingMetadataId = 4952;  

        private const string StartupModuleConfigParam = "StartupModule";

        /// <summary>
        /// App-settings key whose non-empty value is copied into TDE.MessageDialogTextPrefix once,
        /// when the type is first used.
        /// </summary>
        private const string MessageDialogTextPrefixConfigParam = "MessageDialogTextPrefix";

        private const string DontShowGettingStartedParamName = "DontShowGettingStarted";

        /// <summary>
        /// Goes between a domain or field name and the names that follow it in the session report,
        /// e.g. a line reads "        D : A, B" for domain D with operations A and B.
        /// </summary>
        private const string RoleDomainNameSeparator = " : ";

        /// <summary>
        /// Localizer id for the service pack text; ServicePackLevel blanks the result when it
        /// contains "Undefined".
        /// </summary>
        private const int ServicePackLevelMetadataId = 7301;

        /// <summary>
        /// Two-part format for the label/value lines of the session report: the localized label, a
        /// space, then the value.
        /// </summary>
        private const string LicenseDetailsFormat = "{0} {1}";

        #endregion

        #region Fields

        /// <summary>
        /// Set on the first Dispose call, so the release work runs at most once.
        /// </summary>
        private bool _isDisposed;

        #endregion

        #region Events

        /// <summary>
        /// Static event raised by NotifyApplicationShown each time any console window is first
        /// shown. UnsetEvents assigns null to it, which drops every subscriber, whichever console
        /// is being disposed.
        /// </summary>
        public static event EventHandler Shown;

        #endregion

        #region Destructor

        /// <summary>
        /// The finalizer path calls Dispose(false), which releases no managed objects and only
        /// marks the instance as disposed.
        /// </summary>
        ~ApplicationConsole()
        {
            Dispose(false);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Releases the explorers, bars, builder and window, then suppresses finalization because
        /// nothing is left for the finalizer to do.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// ReleaseResources runs only on the first call and only when called from Dispose(), not
        /// from the finalizer, because the objects it touches are managed and may already have been
        /// finalized.
        /// </summary>
        private void Dispose(bool disposing)
        {

            if (_isDisposed == false)
            {
                if (disposing == true)
                {
                    ReleaseResources();
                }
            }
            _isDisposed = true;
        }
        
        /// <summary>
        /// UnsetEvents must run first because it reads ConsoleBuilder, ConsoleWindow and the bars,
        /// which are disposed and nulled below. Teardown then goes explorers, command bars, builder
        /// and finally the window, and each property is left null afterwards.
        /// </summary>
        private void ReleaseResources()
        {
            UnsetEvents();
            // Only the explorers this console recorded through the ActiveExplorer setter are taken
            // out of the shared TDE list and disposed; explorers owned by other windows stay.
            foreach (IExplorer explorer in Explorers)
            {
                TDE.Explorers.Remove(explorer);
                explorer.Dispose();
            }
            Explorers.Clear();
            Explorers = null;

            CommandBars.Dispose();
            CommandBars = null;

            ConsoleBuilder.Dispose();
            ConsoleBuilder = null;

            ConsoleWindow.Close();
            ConsoleWindow.Dispose();
            ConsoleWindow = null;

            StartupModule = null;
        }

        #endregion

        #region Static Fields

        /// <summary>
        /// Shared by all consoles: the localized default or the configured StatusBarGreeting value,
        /// shown on the status bar by ConsoleWindow_Shown.
        /// </summary>
        private static string _statusBarGreeting;

        /// <summary>
        /// Built once by ArrangeModulesInDisplayOrder; every later console reuses the same list
        /// unchanged.
        /// </summary>
        private static List<ApplicationModule> _modulesInDisplayOrder;

        /// <summary>
        /// Counts console windows currently shown. ConsoleWindow_Shown increments it, and
        /// ConsoleWindow_FormClosing decrements it unless the close is cancelled.
        /// ConsoleWindow_FormClosed exits the application when the count falls below one.
        /// </summary>
        private static int _activeConsoleWindowCount;

        /// <summary>
        /// Only ever increases. Each constructor takes the next value as its identifier, so the
        /// first console gets "1" and the second "2", and numbers are not reused after a window
        /// closes.
        /// </summary>
        private static int _consoleWindowCreationCount;

        #endregion

        #region Static Properties
        /// <summary>
        /// Built on first read and cached for the life of this console. For each role it writes the
        /// name, the public flag and the admin flag, then the operations grouped one line per
        /// domain, then one line per data permission.
        /// </summary>
        public string UserRolesInfo
        {
            get
            {
                if (_userRolesInfo == null)
                {
                    StringBuilder result = new StringBuilder();

                    // The user-wide administrator flag is read once and printed under every role,
                    // not per role.
                    bool isAdmin = TDE.Security.IsAdministrator();
                    SecurityRoleDictionary roles = TDE.Security.GetUserRoles();
                    foreach (SecurityRole role in roles.Values)
                    {
                        result.Append("    Role: ").AppendLine(role.Name);
                        result.Append("    Is Public: ").AppendLine(role.IsPublic.ToString());
                        result.Append("    Is Admin: ").AppendLine(isAdmin.ToString());
                        result.AppendLine(
                            "    Authorized Operations: ");

                        // Maps each domain to its growing text line, so all operations of one
                        // domain end up on one line. For example, operations A then B in domain D
                        // give "        D : A, B".
                        Dictionary<string, string> domainsAndItsOperations = new Dictionary<string, string>();

                        foreach (SecurableOperation securableOp in role.OperationsPermissions.Keys)
                        {
                            StringBuilder opPermissionStr = new StringBuilder();
                            string domainName = securableOp.Domain;

                            // A domain seen before continues its existing line after a comma; a
                            // new domain starts an indented line holding the domain name and the
                            // separator.
                            if (domainsAndItsOperations.ContainsKey(domainName))
                            {
                                opPermissionStr.Append(domainsAndItsOperations[domainName]).Append(", ");
                            }
                            else
                            {
                                opPermissionStr.Append("        ").Append(securableOp.Domain).Append(RoleDomainNameSeparator);
                            }

                            opPermissionStr.Append(securableOp.Name);
                            domainsAndItsOperations[domainName] = opPermissionStr.ToString();
                        }

                        // One line is written per domain, in the dictionary's enumeration order.
                        foreach (string domainOperations in domainsAndItsOperations.Values)
                        {
                            result.AppendLine(domainOperations);
                        }

                        result.AppendLine(
                            "    Data Permissions: ");

                        // Each data permission gets its own line: field, separator and name, then
                        // the permission value in brackets.
                        foreach (SecurableData securableData in role.DataPermissions.Keys)
                        {
                            SecurableDataPermission dataPermission = role.DataPermissions[securableData];

                            result.Append("        ").Append(securableData.Field).Append(RoleDomainNameSeparator).Append(securableData.Name);
                            result.Append(" [").Append(dataPermission.ToString()).AppendLine("]");
                        }
                    }
                    _userRolesInfo = result.ToString();
                }
                return _userRolesInfo;
            }
        }
        
        /// <summary>
        /// Cached after the first read. A localized value containing "Undefined" becomes an empty
        /// string, and the Trim in SessionInformation then removes the trailing space it would
        /// leave.
        /// </summary>
        public string ServicePackLevel
        {
            get
            {
                if (_servicePackLevel == null)
                {
                    _servicePackLevel = AdministrationAddIn.Instance.Localizer[ServicePackLevelMetadataId];
                    if (_servicePackLevel.Contains("Undefined"))
                    {
                        _servicePackLevel = string.Empty;
                    }
                }

                return _servicePackLevel;
            }
        }
        
        /// <summary>
        /// Each license count getter re-reads its quantity from the license on every call and keeps
        /// the last value in its field. When the license cannot be loaded, the getter returns the
        /// last value read, or 0 if none ever was.
        /// </summary>
        public int NamedTechnicianLicensesOwned
        {
            get
            {
                if (LicenseFile != null)
                {
                    _namedTechnicianLicensesOwned = LicenseFile.GetLicenseItem(LicenseItemName.NamedUsers).Quantity;
                }

                return _namedTechnicianLicensesOwned;
            }
        }

        /// <summary>
        /// Same pattern as NamedTechnicianLicensesOwned, for the concurrent-user license item.
        /// </summary>
        public int ConcurrentTechnicianLicensesOwned
        {
            get
            {
                if (LicenseFile != null)
                {
                    _concurrentTechnicianLicensesOwned =  LicenseFile.GetLicenseItem(LicenseItemName.ConcurrentUsers).Quantity;
                }

                return _concurrentTechnicianLicensesOwned;
            }
        }

        /// <summary>
        /// Same pattern, for the web end-user license item.
        /// </summary>
        public int WebEndUserLicensesOwned
        {
            get
            {
                if (LicenseFile != null)
                {
                    _webEndUserLicensesOwned = LicenseFile.GetLicenseItem(LicenseItemName.WebEndUsers).Quantity;
                }

                return _webEndUserLicensesOwned;
            }
        }

        /// <summary>
        /// Same pattern, for the audits license item.
        /// </summary>
        public int AuditLicensesOwned
        {
            get
            {
                if (LicenseFile != null)
                {
                    _auditLicensesOwned = LicenseFile.GetLicenseItem(LicenseItemName.Audits).Quantity;
                }

                return _auditLicensesOwned;
            }
        }

        /// <summary>
        /// Same pattern, for the Mac audits license item.
        /// </summary>
        public int MacAuditLicensesOwned
        {
            get
            {
                if (LicenseFile != null)
                {
                    _macAuditLicensesOwned = LicenseFile.GetLicenseItem(LicenseItemName.MacAudits).Quantity;
                }

                return _macAuditLicensesOwned;
            }
        }

        /// <summary>
        /// Same pattern, for the remote-control license item.
        /// </summary>
        public int RemoteControlLicensesOwned
        {
            get
            {
                if (LicenseFile != null)
                {
                    _remoteControlLicensesOwned = LicenseFile.GetLicenseItem(LicenseItemName.RemoteControl).Quantity;
                }

                return _remoteControlLicensesOwned;
            }
        }

        /// <summary>
        /// Loads the license through TDE.Licensing on first use. Any exception is caught and
        /// ignored, which leaves the field null, so the next read tries again. The license counts
        /// and the menu setup check this property for null.
        /// </summary>
        private License LicenseFile
        {
            get
            {
                if (_licenseFile == null
                    )
                {
                    try
                    {
                        _licenseFile = TDE.Licensing.GetLicense();
                    }
                    catch (Exception)
                    {
                    }
                }

                return _licenseFile;
            }
        }

        /// <summary>
        /// Builds the text for the session information dialog on first use and caches it. It holds
        /// the user and role report, the cache directory, the executable path and the database
        /// details, then a license section whose labels come from the administration localizer.
        /// </summary>
        private string SessionInformation
        {
            get
            {
                if (_sessionInformation == null)
                {
                    StringBuilder result = new StringBuilder();
                    result.AppendLine("Current User: ");
                    result.Append("    ").AppendLine(TDE.Session.ClientFullName);
                    result.AppendLine(UserRolesInfo);

                    result.AppendLine("Configuration Service:");
                    result.AppendLine();
                    
                    result.Append("Configuration Cache Path: ");
                    // A missing client cache directory is reported as "Not set!" in place of a
                    // path.
                    DirectoryInfo cacheDirectoryInfo = TDE.ProductDeploymentValues.ClientDataCacheDirectory;
                    if (cacheDirectoryInfo != null)
                    {
                        result.AppendLine(cacheDirectoryInfo.FullName);
                    }
                    else
                    {
                        result.AppendLine("Not set!");
                    }

                    result.AppendLine();
                    result.AppendFormat("Application executable path: {0}", System.Windows.Forms.Application.ExecutablePath); result.AppendLine();
                    result.AppendLine();
                    result.AppendLine( "Database:");
                    result.Append( "    ");
                    result.AppendLine(DataAccess.ConfigurationManager.ConnectionInformationConfiguration.Default.Server);
                    result.Append("    ");
                    result.AppendLine(DataAccess.ConfigurationManager.ConnectionInformationConfiguration.Default.Database);

                    ILocalizer localizer = AdministrationAddIn.Instance.Localizer;
                    result.AppendLine();
                    result.AppendLine();
                    result.AppendLine(string.Format(LicenseDetailsFormat, localizer[7236], TDE.Session.ClientLoginName));
                    result.AppendLine(string.Format(LicenseDetailsFormat, localizer[7237], LicenseFile.SerialNumber));
                    result.AppendLine();
                    // Trim drops the trailing space left when ServicePackLevel is empty, e.g.
                    // "label x.y " becomes "label x.y".
                    result.AppendLine(string.Format("{0} {1} {2}", localizer[7238], System.Windows.Forms.Application.ProductVersion, ServicePackLevel).Trim());
                    result.AppendLine(string.Format(LicenseDetailsFormat, localizer[7239], TDE.ProductVersion.ToString()));
                    result.AppendLine();
                    result.AppendLine(string.Format(LicenseDetailsFormat, localizer[7240], LicenseFile.CompanyName)); 
                    result.AppendLine(string.Format(LicenseDetailsFormat, localizer[7241], LicenseFile.ValidToDateAsString));
                    result.AppendLine();
                    result.AppendLine(string.Format("{0} ({1})", localizer[7242], AdministrationAddIn.Instance.Localizer[7249]));
                    
                    result.AppendLine(string.Format(LicenseDetailsFormat, localizer[7243], NamedTechnicianLicensesOwned));
                    result.AppendLine(string.Format(LicenseDetailsFormat, localizer[7244], ConcurrentTechnicianLicensesOwned));
                    result.AppendLine(string.Format(LicenseDetailsFormat, localizer[7245], WebEndUserLicensesOwned));
                    result.AppendLine(string.Format(LicenseDetailsFormat, localizer[7246], AuditLicensesOwned));
                    result.AppendLine(string.Format(LicenseDetailsFormat, localizer[7247], MacAuditLicensesOwned));
                    result.AppendLine(string.Format(LicenseDetailsFormat, localizer[7248], RemoteControlLicensesOwned));
                    result.AppendLine();

                    _sessionInformation = result.ToString();
                }
                
                return _sessionInformation;
            }
        }


        #endregion

        #region Static Constructors

        /// <summary>
        /// Runs once, before the first console is created. The localized greeting is loaded first
        /// so that a configured StatusBarGreeting, read next, can override it.
        /// </summary>
        static ApplicationConsole()
        {
            _statusBarGreeting = Localization.GetDefaultLocalizer().GetLabelLocalized(DefaultStatusBarGreetingMetadataId);
            ProcessConfigurationOptions();
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// Only non-empty settings take effect; absent or empty keys keep the localized greeting
        /// and the existing TDE prefix.
        /// </summary>
        private static void ProcessConfigurationOptions()
        {
            string greeting = ConfigurationManager.AppSettings[StatusBarGreetingConfigParam];
            if (ValueUtility.IsNotEmptyOrNullString(greeting))
            {
                _statusBarGreeting = greeting;
            }

            string textPrefix = ConfigurationManager.AppSettings[MessageDialogTextPrefixConfigParam];
            if (ValueUtility.IsNotEmptyOrNullString(textPrefix))
            {
                TDE.MessageDialogTextPrefix = textPrefix;
            }
        }

        /// <summary>
        /// Used for the first window and by Window &gt; New. It constructs the console, which
        /// assigns its identifier and command-bar collection, and runs Initialize before returning
        /// it. The window stays hidden until Show is called.
        /// </summary>
        public static ApplicationConsole CreateInstance(string startupModuleName)
        {
            ApplicationConsole console = new ApplicationConsole();
            console.Initialize(startupModuleName);
            return console;
        }

        #endregion

        #region Fields
      
        private string _userRolesInfo;
        private string _servicePackLevel;
        private int _namedTechnicianLicensesOwned;
        private int _concurrentTechnicianLicensesOwned;
        private int _webEndUserLicensesOwned;
        private int _auditLicensesOwned;
        private int _macAuditLicensesOwned;
        private int _remoteControlLicensesOwned;
        private License _licenseFile;
        private string _sessionInformation;

        #endregion

        #region Properties

        /// <summary>
        /// Creation number of this console as text, assigned in the constructor.
        /// </summary>
        public string Identifier
        {
            get { return _consoleIdentifier; }
        }

        /// <summary>
        /// Explorers this console has made active. The ActiveExplorer setter fills it and disposal
        /// empties it.
        /// </summary>
        private ExplorerCollection _explorers = new ExplorerCollection();

        public ConsoleWindow ConsoleWindow
        {
            get { return _consoleWindow; }
            set { _consoleWindow = value; }
        }

        /// <summary>
        /// The same window, exposed as a plain Form for callers that only need the WinForms type.
        /// </summary>
        public Form ConsoleWindowForm
        {
            get { return _consoleWindow; }
        }
        
        public ApplicationConsoleBuilder ConsoleBuilder
        {
            get { return _consoleBuilder; }
            set { _consoleBuilder = value; }
        }

        public CommandBarCollection CommandBars
        {
            get { return _commandBarCollection; }
            set { _commandBarCollection = value; }
        }

        public MainMenuBar MainMenuBar
        {
            get { return _mainMenuBar; }
            set { _mainMenuBar = value; }
        }

        public MainToolBar MainToolBar
        {
            get { return _mainToolBar; }
            set { _mainToolBar = value; }
        }

        public MainNavigationBar MainNavigationBar
        {
            get { return _mainNavigationBar; }
            set { _mainNavigationBar = value; }
        }

        public MainStatusBar MainStatusBar
        {
            get { return _mainStatusBar; }
            set { _mainStatusBar = value; }
        }

        public ExplorerCollection Explorers
        {
            get { return _explorers; }
            set { _explorers = value; }
        }

        /// <summary>
        /// Setting a non-null explorer also records it in Explorers once, so disposal can later
        /// remove and dispose it. Setting null clears the active explorer and leaves the list as it
        /// is.
        /// </summary>
        public IExplorer ActiveExplorer
        {
            get { return _activeExplorer; }
            set
            {
                if (value != null && (!Explorers.Contains(value)))
                {
                    Explorers.Add(value);
                }
                _activeExplorer = value;
            }
        }

        /// <summary>
        /// The module that Show activates. CreateNavigationBarItems chooses it, and it stays null
        /// when no visible module produced a navigation item.
        /// </summary>
        public ApplicationModule StartupModule
        {
            get { return _startupModule; }
            set { _startupModule = value; }
        }

        #endregion

        #region Construction

        /// <summary>
        /// The pre-increment makes identifiers start at "1". The command-bar collection is created
        /// here with a reference to this console, before Initialize adds the bars to it.
        /// </summary>
        public ApplicationConsole()
        {
            _consoleIdentifier = (++_consoleWindowCreationCount).ToString();
            _commandBarCollection = new CommandBarCollection(this);
        }

        /// <summary>
        /// The order matters. The window and its builder must exist before the bars, which hook
        /// builder handlers and reference window controls. Events are hooked after the bars.
        /// Navigation items come last because adding each one fires the handler that fills the Go
        /// menu.
        /// </summary>
        public void Initialize(string startupModuleName)
        {
            Stopwatch sw = new Stopwatch(), subWatch = new Stopwatch();
            
            CreateConsoleWindow();

            // Each stage's elapsed time is logged, then the sub-watch restarts for the next stage;
            // the outer watch covers the whole method.
            Log.Timing(subWatch.Stop(), "Console window creation");
            subWatch.Start();

            SetupCommandBars();
            SetupEvents();
            
            Log.Timing(subWatch.Stop(), "Console window commands and events set up");
            subWatch.Start();

            AddCommonMenuItems();
            
            Log.Timing(subWatch.Stop(), "Console window common menu items added");
            subWatch.Start();

            // Bind UI elements with Explorers and Modules data sources. 
            CreateNavigationBarItems(startupModuleName);

            Log.Timing(subWatch.Stop(), "Navigation bar items created");
            Log.Timing(sw.Stop(), "Console window initialization complete");
        }

        /// <summary>
        /// Hooks the window's closing, closed, activated and shown events. It then hands the window
        /// and its menu strip, tool strip container, navigation bar, status strip and explorer
        /// panel to the builder, whose handlers the bar setup methods subscribe to.
        /// </summary>
        private void CreateConsoleWindow()
        {
            ConsoleWindow = new ConsoleWindow();
            ConsoleWindow.Initialize();
            _consoleWindow.FormClosing += ConsoleWindow_FormClosing;
            _consoleWindow.FormClosed += ConsoleWindow_FormClosed;
            _consoleWindow.Activated += ConsoleWindow_Activated;
            _consoleWindow.Shown += ConsoleWindow_Shown;

            ConsoleBuilder = new ApplicationConsoleBuilder(_consoleWindow, 
                _consoleWindow.mainMenuStrip, 
                _consoleWindow.toolStripContainer, 
                _consoleWindow.navigationBar, 
                _consoleWindow.statusStrip, 
                _consoleWindow.explorerPanel);
        }

        /// <summary>
        /// Reads the modules in each add-in, creates and adds them.
        /// </summary>
        private void CreateNavigationBarItems(string startupModuleName)
        {
            // An empty or null name falls back to the environment's startup module name.
            if (ValueUtility.IsEmptyOrNullString(startupModuleName))
            {
                startupModuleName = TDE.StartupModuleName;
            }

            ArrangeModulesInDisplayOrder();
            
            ApplicationModule firstFoundVisibleModule = null;
            
            // Null entries in the ordered list are placeholders for unused display positions and
            // are skipped.
            foreach (ApplicationModule applicationModule in _modulesInDisplayOrder)
            {
                if (applicationModule != null)
                {
                    // A module that returns no navigation item gets no entry and cannot become the
                    // startup module.
                    NavigationBarItem navBarItem = applicationModule.CreateNavigationBarItem();
                    
                    if (navBarItem != null)
                    {
                        navBarItem.CommandBars = CommandBars;
                        MainNavigationBar.Add(navBarItem);

                        // Remembers the first visible module in display order as a fallback.
                        if (firstFoundVisibleModule == null && applicationModule.IsVisible)
                        {
                            firstFoundVisibleModule = applicationModule;
                        }

                        // The name comparison is case-sensitive, and only a visible module can
                        // become the startup module.
                        if (applicationModule.IsVisible && applicationModule.Name.Equals(startupModuleName))
                        {
                            StartupModule = applicationModule;
                        }
                    }
                }
            }

            // If no visible module matched the requested name, the first visible one in display
            // order is used. When there is none, StartupModule stays null and Show activates
            // nothing.
            if (StartupModule == null && firstFoundVisibleModule != null)
            {
                StartupModule = firstFoundVisibleModule;
            }
        }

        /// <summary>
        /// The order in which the modules were added to appear in the navigation bar
        /// is lost when they are added to the dictionary. To arrange them in their original
        /// proper order we need to create a list with correct index for the display order.
        /// </summary>
        private static void ArrangeModulesInDisplayOrder()
        {
            // Runs once per process; later calls return at once and reuse the list.
            if (_modulesInDisplayOrder == null )
            {
                // The list starts as modulesCount null slots, so a module with the 1-based
                // DisplayOrder n can be placed at index n-1.
                int modulesCount = TDE.Modules.Count;
                _modulesInDisplayOrder = new List<ApplicationModule>();

                // Populate list with null values to arrange modules for display properly
                // with null value for invisible modules or nulls caused by incorrect (out of range) display order
                for (int display = 0; display < modulesCount; display++)
                {
                    _modulesInDisplayOrder.Add(null);
                }

                foreach (ApplicationModule appModule in TDE.Modules.Values)
                {
                    // Invisible modules are left out and their slots stay null.
                    if(appModule.IsVisible)
                    {
                        int displayOrder = appModule.DisplayOrder;
                        // Valid orders are 1 to modulesCount. Anything else, such as 0, a negative
                        // number or a value that is too large, is appended after the existing
                        // entries.
                        if (displayOrder > 0 &&
                            displayOrder <= modulesCount)
                        {
                            displayOrder--;
                            // A taken slot gets the new module inserted before its occupant, which
                            // shifts later entries right and grows the list. With 3 modules: A
                            // with order 2 gives [null, A, null], B with order 2 gives [null, B,
                            // A, null], and C with order 3 finds A at index 2, giving [null, B, C,
                            // A, null].
                            if (_modulesInDisplayOrder[displayOrder] != null)
                            {
                                _modulesInDisplayOrder.Insert(displayOrder, appModule);
                            }
                            else
                            {
                                _modulesInDisplayOrder[displayOrder] = appModule;
                            }
                        }
                        else
                        {
                            _modulesInDisplayOrder.Add(appModule);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Looks up the navigation item by module name, makes its explorer active here, which also
        /// records it in Explorers, then activates it. A null module does nothing.
        /// </summary>
        public void ActivateModule(ApplicationModule applicationModule)
        {
            if (applicationModule == null)
            {
                return;
            }

            NavigationBarItem navBarItem = MainNavigationBar[applicationModule.Name];
            ActiveExplorer = navBarItem.Explorer;
            ActiveExplorer.Activate();
        }

        /// <summary>
        /// Subscribes to events of the environment shared by all consoles; UnsetEvents removes
        /// these same handlers when the console is disposed.
        /// </summary>
        private void SetupEvents()
        {
            TDE.ActiveExplorerChanged += TDE_ActiveExplorerChanged;
            TDE.Editors.EditorAdded += Editors_EditorAdded;
            TDE.Editors.EditorRemoved += Editors_EditorRemoved;
            TDE.StatusMessageChanged += ConsoleBuilder.StatusBar_StatusMessageSet;
        }

        /// <summary>
        /// Reverses SetupEvents and the bar subscriptions. It also clears the static Shown event
        /// and detaches the caption handler from every editor currently open.
        /// </summary>
        private void UnsetEvents()
        {
            Shown = null;
            TDE.ActiveExplorerChanged -= TDE_ActiveExplorerChanged;
            TDE.Editors.EditorAdded -= Editors_EditorAdded;
            TDE.Editors.EditorRemoved -= Editors_EditorRemoved;
            TDE.StatusMessageChanged -= ConsoleBuilder.StatusBar_StatusMessageSet;
            foreach (IEditor editor in TDE.Editors)
            {
                editor.CaptionChanged -= Editor_CaptionChanged;
            }

            ConsoleWindow.FormClosing -= ConsoleWindow_FormClosing;
            ConsoleWindow.FormClosed -= ConsoleWindow_FormClosed;
            ConsoleWindow.Activated -= ConsoleWindow_Activated;
            ConsoleWindow.Shown -= ConsoleWindow_Shown;

            MainMenuBar.Items.ItemAdded -= ConsoleBuilder.MenuBar_ItemAdded;
            MainMenuBar.Items.ItemRemoved -= ConsoleBuilder.MenuBar_ItemRemoved;

            _mainMenuBar.Items.ItemAdded -= ConsoleBuilder.MenuBar_ItemAdded;
            _mainMenuBar.Items.ItemRemoved -= ConsoleBuilder.MenuBar_ItemRemoved;

            _mainNavigationBar.Items.ItemAdded -= ConsoleBuilder.NavigationBar_ItemAdded;
            _mainNavigationBar.Items.ItemAdded -= NavigationBarItems_ItemAdded;

            _mainStatusBar.Items.ItemAdded -= ConsoleBuilder.StatusBar_ItemAdded;
            _mainStatusBar.StatusMessageSet -= ConsoleBuilder.StatusBar_StatusMessageSet;
        }

        #endregion

        #region CommandBar Set Up
        /// <summary>
        /// Creates the four bars, each hooking its builder handlers, then registers them in
        /// CommandBars so add-ins and modules reach them through AddCommonMenuItems.
        /// </summary>
        private void SetupCommandBars()
        {
            SetUpMenuBar();
            SetUpToolBar();
            SetUpNavigationBar();
            SetUpStatusBar();

            CommandBars.Add(MainMenuBar);
            CommandBars.Add(MainToolBar);
            CommandBars.Add(MainNavigationBar);
            CommandBars.Add(MainStatusBar);
        }

        /// <summary>
        /// Each add-in adds its items to the shared bars, then each of its modules does the same. A
        /// module's command state is validated right after it adds its items. A failing add-in or
        /// module is logged and skipped, so the rest still run.
        /// </summary>
        private void AddCommonMenuItems()
        {
            foreach (ApplicationAddIn addIn in TDE.AddIns)
            {
                try
                {
                    addIn.AddCommonMenuItems(this.CommandBars);

                    //iterate all the modules in the addin to allowed them add common menu items
                    foreach (ApplicationModule appModule in addIn.Modules.Values)
                    {
                        try
                        {
                            appModule.AddCommonMenuItems(this.CommandBars);
                            // Need to validate state
                            appModule.MenuItemsCommands.ValidateCommandsState();
                        }
                        catch (Exception exception)
                        {
                            Log.Error(exception, "Problems adding common menu items in module: " + appModule.Name);
                        }
                    }
                }
                catch (Exception exception)
                {
                    Log.Error(exception, "Problems adding common menu items in add-in: " + addIn.Name);
                }
            }
        }

        /// <summary>
        /// Top-level menus are added by name with a metadata id. Later code finds them by these
        /// names; for example, NavigationBarItems_ItemAdded looks up "Go".
        /// </summary>
        private void SetUpMenuBar()
        {
            MainMenuBar = new MainMenuBar();
            // The builder handlers are attached before any item is added, so the builder sees
            // every item, including the ones added below.
            MainMenuBar.Items.ItemAdded += ConsoleBuilder.MenuBar_ItemAdded;
            MainMenuBar.Items.ItemRemoved += ConsoleBuilder.MenuBar_ItemRemoved;

            MenuBarItem fileMenu = MainMenuBar.Add("File", 513);
            fileMenu.Add("File.New", 520);

            fileMenu.AddSeparator("LogOutSeparator");
            // Log Out and Exit both close this window. They differ only in the _restart flag,
            // which ExitApplication receives if this was the last open window.
            MenuBarItem logOutItem = fileMenu.Add("File.LogOut", 8893, Resources.menu_logout);
            logOutItem.Click += FileMenu_LogOut;

            fileMenu.AddSeparator("FileExitSeparator");
            MenuBarItem exitItem = fileMenu.Add("File.Exit", 524, Resources.menu_exit);
            exitItem.Click += FileMenu_Exit;
            exitItem.ShortcutKeys = Keys.Alt | Keys.F4;

            MainMenuBar.Add("Edit", 514);

            MainMenuBar.Add("View", 515);

            MainMenuBar.Add("Go", 516);

            MainMenuBar.Add("Tools", 517);

            MenuBarItem helpMenu = MainMenuBar.Add("Help", 518);

            MenuBarItem helpBrariVanItem = helpMenu.Add("Help.BrariVan", 547, Resources.menu_help);
            helpBrariVanItem.Click += helpBrariVanItem_Click;
            helpBrariVanItem.ShortcutKeys = Keys.F1;

            helpMenu.AddSeparator("HelpSeparator");

            MenuBarItem supportWizardItem;
            // Support Wizard appears only when the client runs on the server host, and Support
            // Center only when a license loaded and is not a demo.
            if (TDE.IsClientRunningOnServerHost)
            {
                supportWizardItem = helpMenu.Add("SupportWizard", 7251);
                supportWizardItem.Click += supportWizardItem_Click;
            }

            MenuBarItem supportCenterItem;
            if (LicenseFile != null && !LicenseFile.IsDemo)
            {
                supportCenterItem = helpMenu.Add("SupportCenter", 7252);
                supportCenterItem.Click += supportCenterItem_Click;
            }

            MenuBarItem sessionInfoItem = helpMenu.Add("SessionInfo", 4965);
            sessionInfoItem.Click += sessionInfoItem_Click;

            helpMenu.AddSeparator("HelpAboutSeparator");
            
            MenuBarItem helpAboutItem = helpMenu.Add("Help.About", 548, Resources.BrariVan_16x16);
            helpAboutItem.Click += helpAboutItem_Click;

            // Window menu placed before Help. It lists New Window plus one entry per open editor,
            // keyed by the editor's window identifier.
            _windowMenu = MainMenuBar.AddBefore("Window", 695, "Help");
            MenuBarItem newWindowItem = _windowMenu.Add("Window.New", 696, Resources.BrariVan_16x16); 
            newWindowItem.Click += OpenNewWindow_Click;

            _windowMenu.Items.ItemRemoved += ConsoleBuilder.MenuBar_ItemRemoved;

            // Editors already open in the shared environment, e.g. from another console, get
            // entries now; Editors_EditorAdded adds later ones.
            foreach (IEditor editor in TDE.Editors)
            {
                MenuBarItem windowMenuItem = _windowMenu.Add(editor.WindowIdentifier,editor.WindowCaption);
                windowMenuItem.Click += OpenedItem_Click;
                editor.CaptionChanged += Editor_CaptionChanged;
            }
        }

        /// <summary>
        /// The tool bar is tied to the window's tool strip container before its items are hooked to
        /// the builder.
        /// </summary>
        private void SetUpToolBar()
        {
            _mainToolBar = new MainToolBar();
            _mainToolBar.ToolStripContainer = this.ConsoleWindow.toolStripContainer;
            _mainToolBar.Items.ItemAdded += ConsoleBuilder.ToolBar_ItemAdded;
            _mainToolBar.Items.ItemRemoved += ConsoleBuilder.ToolBar_ItemRemoved;
        }

        /// <summary>
        /// Installs the product's navigation bar localizer only if another one is active, so later
        /// windows keep the instance already set.
        /// </summary>
        private void SetUpNavigationBar()
        {
            if (!(NavBarLocalizer.Active is BrariVanNavBarLocalizer))
            {
                NavBarLocalizer.Active = new BrariVanNavBarLocalizer();
            }

            _mainNavigationBar = new MainNavigationBar();
            _mainNavigationBar.WindowsTag = this._consoleWindow.navigationBar;
            _mainNavigationBar.Items.ItemAdded += NavigationBarItems_ItemAdded;
            _mainNavigationBar.Items.ItemAdded += ConsoleBuilder.NavigationBar_ItemAdded;
            _mainNavigationBar.ContainerControlAdded += ConsoleBuilder.NavigationBar_ContainerControlAdded;
        }

        /// <summary>
        /// Mirrors each new navigation item as a Go menu entry. The caption comes from MenuCaption
        /// when set, otherwise from the metadata id, and the builder's GoMenuItem_Click handles the
        /// click. Nothing is added when there is no Go menu.
        /// </summary>
        private void NavigationBarItems_ItemAdded(object sender, NavigationBarItemEventArgs args)
        {
            NavigationBarItem navigationBarItem = args.Item;
            MenuBarItem goMenu = _mainMenuBar.Items["Go"];

            if (goMenu != null)
            {
                MenuBarItem menuItem;
                if (String.IsNullOrEmpty(navigationBarItem.MenuCaption))
                {
                    menuItem = goMenu.Add(navigationBarItem.Name, navigationBarItem.MenuMetadataId, navigationBarItem.Icon);
                }
                else
                {
                    menuItem = goMenu.Add(navigationBarItem.Name, navigationBarItem.MenuCaption, navigationBarItem.Icon);
                }
                menuItem.Click += ConsoleBuilder.GoMenuItem_Click;
            }
        }

        /// <summary>
        /// Adds the single status label before hooking StatusMessageSet; SetupEvents also routes
        /// TDE.StatusMessageChanged to the same builder handler.
        /// </summary>
        private void SetUpStatusBar()
        {
            _mainStatusBar = new MainStatusBar();
            _mainStatusBar.Items.ItemAdded += ConsoleBuilder.StatusBar_ItemAdded;
            _mainStatusBar.Add("StatusBarLabel", "Status", "");
            _mainStatusBar.StatusMessageSet += ConsoleBuilder.StatusBar_StatusMessageSet;
        }

        #endregion

        #region Console-window interface

        /// <summary>
        /// Activates the startup module before the window becomes visible, then expands its
        /// navigation group. It then reads the user's technician preferences. The getting-started
        /// window is offered only for non-demo licenses, while the survey prompt is checked
        /// whatever the license.
        /// </summary>
        public void Show()
        {
            Log.Timing("Starting Technician Console show...");

            // ConsoleWindow_Shown stops and logs this watch, measuring the time until the window
            // is actually shown.
            _showWatch = new Stopwatch();
            Stopwatch subWatch = new Stopwatch();

            ActivateModule(StartupModule);

            Log.Timing(subWatch.Stop(), "Startup module activated");
            subWatch.Start();

            _consoleWindow.Show();

            Log.Timing(subWatch.Stop(), "Call to console window show invoked");
            subWatch.Start();

            if (StartupModule != null)
            {
                _consoleWindow.navigationBar.MakeNavigationPaneGroupVisible(StartupModule.Name, false);
            }

            TechnicianPreferencesConfiguration technicianPreferences = BrariVan.Business.Administration.Administration.ConfigurationManager.GetTechnicianPreferencesConfiguration(TDE.Session.PrincipalName);

            // A separate licensing instance is obtained here and disposed after the demo check,
            // apart from the cached LicenseFile.
            using (Licensing licensing = LicensingFactory.GetInstance(null))
            {
                License license = licensing.GetLicense();
                if (!license.IsDemo)
                {
                    DisplayGettingStartedWindow(technicianPreferences);
                }
            }

            InitializeSurvey(technicianPreferences);

            Log.Timing(subWatch.Stop(), "Initialized in-product survey");
        }

        /// <summary>
        /// Validates the state of the administration module's DisplayGettingStarted command and
        /// runs it on this window, only when the user's preference asks for it.
        /// </summary>
        private void DisplayGettingStartedWindow(TechnicianPreferencesConfiguration technicianPreferences)
        {
            if (technicianPreferences.ShowGettingStartedWindow)
            {
                ApplicationCommand displayGettingStartedCommand = AdministrationAddIn.Instance.AdministrationModule.Commands["DisplayGettingStarted"];
                displayGettingStartedCommand.ValidateCommandState();
                displayGettingStartedCommand.Execute(this.ConsoleWindow);
            }
        }

        /// <summary>
        /// Only administrators can be prompted. SurveyHandler decides whether a prompt is due, and
        /// answering Yes opens the survey URL through HelpConfiguration.
        /// </summary>
        private void InitializeSurvey(TechnicianPreferencesConfiguration technicianPreferences)
        {
            if (TDE.Security.IsAdministrator())
            {
                SurveyHandler surveyHandler = new SurveyHandler(TDE.Session.PrincipalName, technicianPreferences);
                if (surveyHandler.CanPromptForSurvey())
                {
                    string title = AdministrationAddIn.Instance.Localizer.GetLabelLocalized(3742);
                    string text = AdministrationAddIn.Instance.Localizer.GetLabelLocalized(3741);
                    if (TDE.ShowDialog(text, title, MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes)
                    {
                        string url = surveyHandler.GetSurveyURL();
                        HelpConfiguration.ShowWebPageInInternetExplorer(url);
                    }
                }
            }
        }

        /// <summary>
        /// Same lookup as ActivateModule, but it neither activates nor records the explorer; it
        /// returns null for a null module.
        /// </summary>
        public IExplorer GetExplorer(ApplicationModule applicationModule)
        {
            if (applicationModule == null)
            {
                return null;
            }

            NavigationBarItem navBarItem = MainNavigationBar[applicationModule.Name];

            return navBarItem.Explorer;
        }

        /// <summary>
        /// Private shortcut to Dispose.
        /// </summary>
        private void Close()
        {
            Dispose();
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Raises the static Shown event with a null sender, and does nothing when no one has
        /// subscribed.
        /// </summary>
        public static void NotifyApplicationShown()
        {
            if (Shown != null)
            {
                Shown(null, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Counts this window as open, shows the shared greeting, notifies Shown subscribers and
        /// logs the time since Show started.
        /// </summary>
        private void ConsoleWindow_Shown(object sender, EventArgs e)
        {
            _activeConsoleWindowCount++;
            TDE.ShowStatus(_statusBarGreeting);
            NotifyApplicationShown();
            
            Log.Timing(this._showWatch.Stop());
            _showWatch = null;
        }

        /// <summary>
        /// Whenever its window gains focus, makes this console the environment's active one and
        /// re-activates its last explorer, so switching windows restores that window's explorer.
        /// </summary>
        private void ConsoleWindow_Activated(object sender, EventArgs e)
        {
            TDE.ActiveApplicationConsole = this;
            if (ActiveExplorer != null)
            {
                ActiveExplorer.Activate();
            }
        }

        /// <summary>
        /// Every console receives this event whenever an explorer changes. The parent-form check
        /// limits each console's ActiveExplorer to explorers hosted in its own window.
        /// </summary>
        private void TDE_ActiveExplorerChanged(object sender, ExplorerEventArgs e)
        {
            if (TDE.ActiveExplorer.CommandBars.ParentForm == this._consoleWindow)
            {
                this.ActiveExplorer = TDE.ActiveExplorer;
            }
        }

        /// <summary>
        /// Marks the exit as a restart, so closing the last window logs out instead of quitting.
        /// </summary>
        private void FileMenu_LogOut(object sender, ItemEventArgs e)
        {
            _restart = true;
            _consoleWindow.Close();
        }

        private void FileMenu_Exit(object source, EventArgs args)
        {
            _restart = false;
            _consoleWindow.Close();
        }
        
        /// <summary>
        /// Only the last open window asks the environment through TDE.OnClosing, which may cancel,
        /// and the count drops only if the close goes ahead; other windows close without asking.
        /// With two windows, the first close drops the count from 2 to 1, and closing the second
        /// calls OnClosing and, unless cancelled, drops it to 0.
        /// </summary>
        private void ConsoleWindow_FormClosing(object source, CancelEventArgs e)
        {
            if (_activeConsoleWindowCount <= 1)
            {
                TDE.OnClosing(e);
                if (!e.Cancel)
                {
                    _activeConsoleWindowCount--;
                }
            }
            else
            {
                _activeConsoleWindowCount--;
            }
        }

        /// <summary>
        /// When the count has reached 0, the console disposes itself and exits the application,
        /// restarting if Log Out was chosen. Otherwise it only disposes itself.
        /// </summary>
        private void ConsoleWindow_FormClosed(object source, EventArgs args)
        {
            if (_activeConsoleWindowCount < 1)
            {
                Dispose();
                TechnicianClient.ExitApplication(_restart);
            }
            else
            {
                Dispose();
            }
        }

        /// <summary>
        /// Opens another console on the module of the currently active explorer, or on the default
        /// startup module when no explorer is active.
        /// </summary>
        private void OpenNewWindow_Click(object source, EventArgs args)
        {
            string moduleName = null;
            if (TDE.ActiveExplorer != null)
            {
                moduleName = TDE.ActiveExplorer.Module.Name;
            }

            ApplicationConsole appConsole = CreateInstance(moduleName);

            appConsole.Show();
        }

        #endregion

        #region Window Menu Management

        private MenuBarItem _windowMenu;

        /// <summary>
        /// Removes the editor's Window menu entry and detaches the caption handler, but only when
        /// an entry was actually removed.
        /// </summary>
        private void Editors_EditorRemoved(object sender, EditorEventArgs args)
        {
            //if the removed item is a editor then remove it from window menu
            if (_windowMenu.Items.Remove(args.Editor.WindowIdentifier))
            {
                args.Editor.CaptionChanged -= Editor_CaptionChanged;
            }
        }
        
        /// <summary>
        /// Adds a Window menu entry keyed by window identifier and listens for caption changes.
        /// </summary>
        private void Editors_EditorAdded(object sender, EditorEventArgs args)
        {
            MenuBarItem windowMenuItem = _windowMenu.Add(args.Editor.WindowIdentifier, args.Editor.WindowCaption);
            windowMenuItem.Click += OpenedItem_Click;
            args.Editor.CaptionChanged += Editor_CaptionChanged;
        }
        
        /// <summary>
        /// Updates both the menu model's caption and the WinForms item text. Entries whose
        /// identifier starts with "New" are also removed and re-added under the editor's new
        /// identifier, so later lookups by that identifier find them.
        /// </summary>
        private void Editor_CaptionChanged(object sender, CaptionChangeEventArgs e)
        {
            if (_windowMenu.Items.ContainsKey(e.CurrentWindowIdentifier))
            {
                MenuBarItem menuItem = _windowMenu[e.CurrentWindowIdentifier];
                menuItem.Caption = e.NewCaption;
                ((ToolStripMenuItem)menuItem.WindowsTag).Text = e.NewCaption;
                if (e.CurrentWindowIdentifier.StartsWith("New"))
                {
                    _windowMenu.Items.Remove(e.CurrentWindowIdentifier);
                    menuItem.Name = e.NewWindowIdentifier;
                    _windowMenu.Items.Add(menuItem);
                }
            }
        }

        /// <summary>
        /// Finds the first open editor whose window identifier matches the clicked entry's name and
        /// activates it; identifiers are matched because captions can repeat.
        /// </summary>
        private void OpenedItem_Click(object sender, ItemEventArgs args)
        {
            IEditor editor = null;
            // we have more than one editor with the same caption
            foreach (IEditor iEditor in TDE.Editors)
            {
                if (args.Item.Name.Equals(iEditor.WindowIdentifier))
                {
                    editor = iEditor;
                    break;
                }
            }

            if (editor != null)
            {
                // activate window if the item is an editor
                editor.Activate();
            }
        }

        #endregion

        #region Menu Item Handlers
        /// <summary>
        /// Shows the about box modally and disposes it; any failure is rethrown wrapped with the
        /// ShowAboutBox error code.
        /// </summary>
        private void helpAboutItem_Click(object sender, ItemEventArgs e)
        {

            try
            {
                using (TechnicianClientAboutBox box = new TechnicianClientAboutBox())
                {
                    box.ShowDialog();
                }
            }
            catch (Exception exception)
            {
                throw new ApplicationErrorException(exception, AdministrationModuleErrorCode.ShowAboutBox);
            }
        }

        private void helpBrariVanItem_Click(object sender, ItemEventArgs e)
        {
            AdministrationAddIn.Instance.ShowApplicationHelpWindow();
        }

        /// <summary>
        /// Both support items run an administration module command with a null argument.
        /// </summary>
        private void supportWizardItem_Click(object sender, ItemEventArgs e)
        {
            AdministrationAddIn.Instance.AdministrationModule.Commands["DisplaySupportWizard"].Execute(null);
        }

        private void supportCenterItem_Click(object sender, ItemEventArgs e)
        {
            AdministrationAddIn.Instance.AdministrationModule.Commands["DisplaySupportCenter"].Execute(null);
        }

        /// <summary>
        /// Passes the cached session report, built on the first open; later opens show the same
        /// text for the rest of this console's life.
        /// </summary>
        private void sessionInfoItem_Click(object sender, ItemEventArgs e)
        {
            using (SessionInformationDialog dialog = new SessionInformationDialog(SessionInformation))
            {
                dialog.ShowDialog();
            }
        }
        #endregion

        #region Private Attributes

        private string _consoleIdentifier;
        private ConsoleWindow _consoleWindow;
        private ApplicationConsoleBuilder _consoleBuilder;
        private CommandBarCollection _commandBarCollection;
        private MainMenuBar _mainMenuBar;
        private MainToolBar _mainToolBar;
        private MainNavigationBar _mainNavigationBar;
        private MainStatusBar _mainStatusBar;
        private IExplorer _activeExplorer;
        private ApplicationModule _startupModule;

        #endregion

        #region Private Members

        /// <summary>
        /// Created in Show and cleared in ConsoleWindow_Shown after its time is logged.
        /// </summary>
        private Stopwatch _showWatch;
        /// <summary>
        /// Set by the File menu handlers and read when the last window closes, to choose between
        /// exiting and restarting.
        /// </summary>
        private bool _restart;

        #endregion
    }
}
