using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using BrariVan.Utility.Common.Logging;

namespace BrariVan.Core.Configuration
{
    /// <summary>
    /// The release version of the BrariVan! product: the version of the framework.
    /// </summary>
    public static class ProductVersion
    {
        public static Version Instance
        {
            // This is the version of the assembly that holds this class, not the version of the
            // program that loads it.
            get { return typeof(ProductVersion).Assembly.GetName().Version; }
        }
    }

    /// <summary>
    /// Where the product keeps its files on this machine.
    /// </summary>
    public class ProductDeploymentValues
    {
        private static readonly ProductDeploymentValues _instance = new ProductDeploymentValues();

        public static ProductDeploymentValues Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// The client data cache folder: <c>ClientDataCacheDirectory</c> of the configuration (relative to the
        /// program's folder), else one under the user's local application data.
        /// </summary>
        public DirectoryInfo ClientDataCacheDirectory
        {
            get
            {
                string path = ConfigurationManager.AppSettings["ClientDataCacheDirectory"];
                if (String.IsNullOrEmpty(path))
                {
                    // This is used when the setting is missing or empty. It places the cache under
                    // the current user's local application data.
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DORVIMEX Software", "BrariVan!", "Cache");
                }

                // When the second path is absolute, Path.Combine returns it unchanged, so absolute
                // settings and the default are used as given. A relative setting such as "Cache"
                // under "C:\App\" becomes "C:\App\Cache". CreateDirectory also returns a folder
                // that already exists, so every read makes sure the folder is there.
                return Directory.CreateDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path));
            }
        }
    }

    /// <summary>
    /// Component settings read from the program's configuration.
    /// </summary>
    public static class RampComponentConfiguration
    {
        /// <summary>
        /// The logging of the configuration: <c>LogDirectory</c>, <c>LogFileRootName</c> and <c>LoggingLevels</c>
        /// (trace, info, debug, warn, timing); warnings are logged when no level is named.
        /// </summary>
        public static LoggingConfiguration GetLoggingConfiguration()
        {
            LoggingConfiguration configuration = new LoggingConfiguration();
            configuration.EnableFileLogging = true;
            // The process name keeps programs from sharing a file, e.g. process "Client" gives
            // "BrariVan-Client". A LogFileRootName setting replaces the whole name.
            configuration.LogFileRootName = LoggingConstants.DefaultLogFileRootName + "-" + Process.GetCurrentProcess().ProcessName;

            string directory = ConfigurationManager.AppSettings["LogDirectory"];
            // Without a setting, the folder stays the default set by the LoggingConfiguration
            // constructor.
            if (!String.IsNullOrEmpty(directory))
            {
                configuration.LogDirectory = directory;
            }

            string rootName = ConfigurationManager.AppSettings["LogFileRootName"];
            if (!String.IsNullOrEmpty(rootName))
            {
                configuration.LogFileRootName = rootName;
            }

            string levels = ConfigurationManager.AppSettings["LoggingLevels"];
            // Blank or whitespace counts as unset. A list that is set but leaves out "warn" turns
            // warnings off.
            if (String.IsNullOrWhiteSpace(levels))
            {
                levels = "warn";
            }

            // Names are case-insensitive and comma-separated, empty entries are dropped, and
            // unknown names are ignored. For example, "Info, TIMING,,x" enables info and timing
            // only.
            foreach (string level in levels.ToLowerInvariant().Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                switch (level.Trim())
                {
                    case "trace": configuration.EnableTraceLogging = true; break;
                    case "info": configuration.EnableInfoLogging = true; break;
                    case "debug": configuration.EnableDebugLogging = true; break;
                    case "warn": configuration.EnableWarnLogging = true; break;
                    case "timing": configuration.EnableTimingLogging = true; break;
                }
            }

            return configuration;
        }
    }
}
