/*
 * Writes timestamped entries to one log file, appending one line per entry plus the exception text
 * when given. Each public entry method records the assembly that called it and passes it to Write,
 * which drops the entry unless file logging is on and the level's switch is on (Error and Fatal
 * have no switch), then drops it again when that level has an assembly filter not naming the
 * caller. The configuration and the filters are shared static state; Initialize replaces the first
 * and clears the second, so filters must be added after it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace BrariVan.Utility.Common.Logging
{
    /// <summary>
    /// The order of the levels plays no part in which entries are written; each level is switched
    /// on or off on its own.
    /// </summary>
    public enum LoggingLevel
    {
        Trace,
        Info,
        Debug,
        Warn,
        Timing,
        Error,
        Fatal
    }

    public static class LoggingConstants
    {
        public const string DefaultLogFileRootName = "BrariVan";
        public const string LogFileExtension = ".log";

        /// <summary>
        /// The folder of the log files when the configuration names none.
        /// </summary>
        public static string DefaultLogDirectory
        {
            // Built anew on each read from the current user's local application data folder, so it
            // differs per Windows user.
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DORVIMEX Software", "BrariVan!", "Logs");
            }
        }
    }

    /// <summary>
    /// Where and what the log writes.
    /// </summary>
    public class LoggingConfiguration
    {
        /// <summary>
        /// Every Enable flag starts false, so with this configuration no entry reaches the file
        /// until EnableFileLogging is set.
        /// </summary>
        public LoggingConfiguration()
        {
            LogFileRootName = LoggingConstants.DefaultLogFileRootName;
            LogDirectory = LoggingConstants.DefaultLogDirectory;
        }

        public string LogFileRootName { get; set; }
        public string LogDirectory { get; set; }
        public bool EnableFileLogging { get; set; }
        public bool EnableTraceLogging { get; set; }
        public bool EnableInfoLogging { get; set; }
        public bool EnableDebugLogging { get; set; }
        public bool EnableWarnLogging { get; set; }
        public bool EnableTimingLogging { get; set; }

        /// <summary>
        /// For example, LogDirectory "C:\Logs" and LogFileRootName "BrariVan" give
        /// "C:\Logs\BrariVan.log".
        /// </summary>
        public string LogFilePath
        {
            get { return Path.Combine(LogDirectory, LogFileRootName + LoggingConstants.LogFileExtension); }
        }
    }

    /// <summary>
    /// The log of the program: errors and fatal errors always, the other levels when enabled, each level
    /// limited to the assemblies of its filter when it has one. The file is created at the first entry.
    /// </summary>
    public static class Log
    {
        #region Fields

        /// <summary>
        /// Serializes filter changes, filter lookups and file appends, so lines from several
        /// threads never interleave.
        /// </summary>
        private static readonly object _lock = new object();
        /// <summary>
        /// The Enable setters below write into this object, so they also change the instance the
        /// caller passed to Initialize.
        /// </summary>
        private static LoggingConfiguration _configuration = new LoggingConfiguration();
        /// <summary>
        /// A level with no key here is unfiltered; a level with a key logs only callers whose
        /// simple assembly name is in the set.
        /// </summary>
        private static readonly Dictionary<LoggingLevel, HashSet<string>> _assemblyFilters = new Dictionary<LoggingLevel, HashSet<string>>();

        #endregion

        #region Configuration

        public static void Initialize(LoggingConfiguration configuration)
        {
            lock (_lock)
            {
                _configuration = configuration;
                // Filters added before this call are lost.
                _assemblyFilters.Clear();
            }
        }

        public static string LogFilePath
        {
            get { return _configuration.LogFilePath; }
        }

        public static bool EnableTraceLogging { get { return _configuration.EnableTraceLogging; } set { _configuration.EnableTraceLogging = value; } }
        public static bool EnableInfoLogging { get { return _configuration.EnableInfoLogging; } set { _configuration.EnableInfoLogging = value; } }
        public static bool EnableDebugLogging { get { return _configuration.EnableDebugLogging; } set { _configuration.EnableDebugLogging = value; } }
        public static bool EnableWarnLogging { get { return _configuration.EnableWarnLogging; } set { _configuration.EnableWarnLogging = value; } }
        public static bool EnableTimingLogging { get { return _configuration.EnableTimingLogging; } set { _configuration.EnableTimingLogging = value; } }

        /// <summary>
        /// These report only the level switch, not EnableFileLogging or any assembly filter.
        /// </summary>
        public static bool IsTraceLoggingEnabled { get { return EnableTraceLogging; } }
        public static bool IsInfoLoggingEnabled { get { return EnableInfoLogging; } }
        public static bool IsDebugLoggingEnabled { get { return EnableDebugLogging; } }
        public static bool IsWarnLoggingEnabled { get { return EnableWarnLogging; } }
        public static bool IsTimingLoggingEnabled { get { return EnableTimingLogging; } }

        /// <summary>
        /// Limits the level to the named assemblies (the first call for a level starts its filter).
        /// </summary>
        public static void EnableAssemblyFiltering(LoggingLevel level, string assemblyName)
        {
            lock (_lock)
            {
                HashSet<string> names;
                if (!_assemblyFilters.TryGetValue(level, out names))
                {
                    names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                    _assemblyFilters[level] = names;
                }
                // Names are trimmed and compared without regard to case; adding a name twice
                // changes nothing.
                names.Add(assemblyName.Trim());
            }
        }

        #endregion

        #region Entries

        /// <summary>
        /// NoInlining keeps each entry method as its own stack frame, so GetCallingAssembly returns
        /// the caller's assembly rather than one further up after inlining.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Info(string format, params object[] args) { Write(LoggingLevel.Info, Assembly.GetCallingAssembly(), null, format, args); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Warn(string format, params object[] args) { Write(LoggingLevel.Warn, Assembly.GetCallingAssembly(), null, format, args); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Warn(Exception ex, string format, params object[] args) { Write(LoggingLevel.Warn, Assembly.GetCallingAssembly(), ex, format, args); }

        /// <summary>
        /// The message is passed as a format with no arguments, so Write never formats it and
        /// braces in it stay as written.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Error(Exception ex, string message) { Write(LoggingLevel.Error, Assembly.GetCallingAssembly(), ex, message, null); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Error(string message) { Write(LoggingLevel.Error, Assembly.GetCallingAssembly(), null, message, null); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Fatal(Exception ex, string message) { Write(LoggingLevel.Fatal, Assembly.GetCallingAssembly(), ex, message, null); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Timing(string message) { Write(LoggingLevel.Timing, Assembly.GetCallingAssembly(), null, message, null); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Timing(TimeSpan elapsed, string message = null)
        {
            // The milliseconds are truncated, not rounded: 1234.9 ms with "Loaded" gives "1234 ms
            // Loaded"; a null message leaves "1234 ms " with a trailing space.
            Write(LoggingLevel.Timing, Assembly.GetCallingAssembly(), null, String.Format("{0} ms {1}", (long)elapsed.TotalMilliseconds, message), null);
        }

        private static bool IsEnabled(LoggingLevel level)
        {
            switch (level)
            {
                case LoggingLevel.Trace: return EnableTraceLogging;
                case LoggingLevel.Info: return EnableInfoLogging;
                case LoggingLevel.Debug: return EnableDebugLogging;
                case LoggingLevel.Warn: return EnableWarnLogging;
                case LoggingLevel.Timing: return EnableTimingLogging;
                // Error and Fatal land here, so only EnableFileLogging can stop them.
                default: return true;
            }
        }

        private static void Write(LoggingLevel level, Assembly caller, Exception ex, string format, object[] args)
        {
            if (!IsEnabled(level) || !_configuration.EnableFileLogging)
            {
                return;
            }

            lock (_lock)
            {
                HashSet<string> names;
                if (_assemblyFilters.TryGetValue(level, out names) && !names.Contains(caller.GetName().Name))
                {
                    return;
                }

                // Formatting runs outside the try below, so a format that does not match its
                // arguments throws to the caller.
                string message = args == null || args.Length == 0 ? format : String.Format(format, args);
                // The level is padded to six characters, so "INFO" becomes "INFO  " and "TIMING"
                // fills the column; an exception goes on the next line as its ToString text.
                string line = String.Format("{0:yyyy-MM-dd HH:mm:ss.fff} {1,-6} [{2}] {3}{4}", DateTime.Now, level.ToString().ToUpperInvariant(), caller.GetName().Name, message,
                    ex == null ? String.Empty : Environment.NewLine + ex);
                try
                {
                    // Run on every entry so a folder removed while running is made again;
                    // AppendAllText then creates the file if it is missing.
                    Directory.CreateDirectory(_configuration.LogDirectory);
                    File.AppendAllText(_configuration.LogFilePath, line + Environment.NewLine);
                }
                catch (Exception writeError) when (writeError is IOException || writeError is UnauthorizedAccessException)
                {
                    // The log never stops the program.
                }
            }
        }

        #endregion
    }
}
