/*
 * Runs startup work on a worker thread through IThreadable.Run. Three flags, set before the run,
 * choose the stages: initialize the core service factories and load add-ins, then load user
 * settings, then load global settings. Each stage records its elapsed time through Log.Timing. A
 * failure in any stage ends the run and skips the later stages. It is logged as fatal unless the
 * worker was asked to abort.
 */
using System;
using BrariVan.Application.Framework.AOM;
using BrariVan.Application.Framework.WinForms;
using BrariVan.Core.Security;
using BrariVan.Core.SessionManagement;
using BrariVan.Core.DataAccess;
using BrariVan.Core.FileStorage;
using BrariVan.Utility.Threading;
using BrariVan.Utility.Common.Logging;
using BrariVan.Utility.Common;
using System.Reflection;

namespace BrariVan.Application.TechnicianClient.TechnicianClient
{
    /// <summary>
    /// All three flags start false, so a caller must set at least one before the thread runs, or
    /// Run does nothing.
    /// </summary>
    internal class ApplicationBackgroundLoader : IThreadable
    {
        public bool LoadAddIns
        {
            get { return _loadAddIns; }
            set { _loadAddIns = value; }
        }

        public bool LoadUserSettings
        {
            get { return _loadUserSettings; }
            set { _loadUserSettings = value; }
        }

        public bool LoadGlobalSettings
        {
            get { return _loadGlobalSettings; }
            set { _loadGlobalSettings = value; }
        }

        /// <summary>
        /// Stages run in the fixed order add-ins, user settings, global settings, and they share
        /// one try block, so an exception in an earlier stage skips every later one.
        /// </summary>
        public void Run(ThreadWorker threadWorker)
        {
            try
            {
                if (LoadAddIns)
                {
                    DoLoadAddIns();
                }

                if(LoadUserSettings)
                {
                    DoLoadUserSettings();
                }

                if (LoadGlobalSettings)
                {
                    DoLoadGlobalSettings();
                }
            }
            catch (Exception ex)
            {
                // Exceptions caught while an abort is requested are dropped without logging, so
                // stopping the worker does not produce a fatal log entry.
                if (!threadWorker.IsAbortRequested)
                {
                    Log.Fatal(ex, "Error during application background loading.");
                }
            }
        }

        /// <summary>
        /// Each factory instance is obtained only for the work its creation does and is disposed
        /// straight away. The data access instance also opens a new DBSession, with a null
        /// argument, while it is still alive.
        /// </summary>
        private static void DoLoadAddIns()
        {
            Stopwatch totalTime = new Stopwatch();
            // totalTime spans the whole method, while probeTime is stopped and restarted around
            // each stage so each timing entry covers only that stage.
            Stopwatch probeTime = new Stopwatch();

            //Initialize security
            using (SecurityFactory.GetInstance()) { }

            Log.Timing(probeTime.Stop(), "Initialized Security");
            probeTime.Start();

            //Initialize session management
            using (SessionManagementFactory.GetInstance()) { }

            Log.Timing(probeTime.Stop(), "Initialized Session Management");
            probeTime.Start();

            //Initialize data access
            using (DataAccessFactory.GetInstance())
            {
                DBSession.OpenNew(null);
            }

            Log.Timing(probeTime.Stop(), "Initialized Data Access");
            probeTime.Start();

            //Initialize file storage
            using (FileStorageFactory.GetInstance(null))
            { }

            Log.Timing(probeTime.Stop(), "Initialized File Storage");
            probeTime.Start();

            //Load add-ins
            TDE.LoadAddIns();
            
            Log.Timing(probeTime.Stop(), "Completed loading add-ins and modules");
            probeTime.Start();

            BrariVanGridView.InitLayoutSerializationEngine();

            Log.Timing(probeTime.Stop(), "Initialized grid view layout serialization engine");
            // This entry covers every stage above, from factory initialization through the grid
            // view engine.
            Log.Timing(totalTime.Stop(), "Completed startup background task.");
        }

        private void DoLoadUserSettings()
        {
            Stopwatch totalTime = new Stopwatch();

            // Reading the property is what performs the load; the local is not used afterwards.
            BrariVanSettingsProvider userSettings = BrariVanSettingsProvider.CurrentUserPreferences;

            Log.Timing(totalTime.Stop(), "Loaded user settings");
        }

        private void DoLoadGlobalSettings()
        {
            Stopwatch totalTime = new Stopwatch();

            // As with user settings, reading the property triggers the load and the value is not
            // used further.
            BrariVanGlobalSettingsProvider globalSettings = BrariVanGlobalSettingsProvider.CurrentGlobalPreferences;

            Log.Timing(totalTime.Stop(), "Loaded global settings");
        }

        /// <summary>
        /// Loads each listed file with Assembly.LoadFrom. The names are relative paths, so they
        /// resolve against the process's current directory. A missing or invalid file throws and
        /// stops the loop at that entry.
        /// </summary>
        private static void PreLoadAssemblies()
        {
            string[] dlls = new string[]
                {
                    "BrariVan.Core.DataAccess.dll",
                    "BrariVan.Core.BOM.dll",
                    "BrariVan.Core.DAO.dll",
                    "BrariVan.Core.Metadata.dll",
                    "BrariVan.Core.ResourceManagement.dll",
                    "BrariVan.Core.SessionManagement.dll",
                    "BrariVan.Framework.ErrorHandling.dll",
                    "BrariVan.Core.ClientSession.dll",
                    "BrariVan.Framework.Component.dll",
                    "BrariVan.Core.Credential.dll",
                    "BrariVan.Core.Configuration.dll",
                    "BrariVan.Application.Framework.WinForms.Controls.dll",
                    "BrariVan.Core.Security.dll",
                    "BrariVan.Utility.Filter.dll",
                    "Iesi.Collections.dll",
                    "NHibernate.dll",
                    "NHibernate.Nullables2.dll"
                };

            foreach (string dllName in dlls)
            {
                Assembly.LoadFrom(dllName);
            }
        }

        /// <summary>
        /// Backing fields for the three public flags, read by Run to decide which stages execute.
        /// </summary>
        private bool _loadAddIns;
        private bool _loadUserSettings;
        private bool _loadGlobalSettings;
    }
}
