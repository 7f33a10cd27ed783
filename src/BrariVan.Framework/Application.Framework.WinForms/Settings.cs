/*
 * Keeps name/value settings in XML files inside a "Settings" subfolder of the client data cache
 * directory. The base class loads its file into a dictionary when it is constructed, serves reads
 * and writes under a lock, and rewrites the whole file on Save. Two subclasses each hold one
 * instance. The per-client file is created on first access to CurrentUserPreferences, and the
 * global file on first access to CurrentGlobalPreferences. Each file name is fixed at creation, so
 * ApplicationIdentifier and ClientIdentifier must be set before that first access. PersistSettings
 * saves only the instances that already exist.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using BrariVan.Core.Configuration;

namespace BrariVan.Application.Framework.WinForms
{
    /// <summary>
    /// Settings kept as name and value in a file under the client data cache folder.
    /// </summary>
    public abstract class BrariVanSettingsProviderBase
    {
        /// <summary>
        /// Every access locks this dictionary, so a write made during Save waits until the file has
        /// been written.
        /// </summary>
        private readonly Dictionary<string, string> _values = new Dictionary<string, string>();
        private readonly string _filePath;

        protected BrariVanSettingsProviderBase(string fileName)
        {
            // CreateSubdirectory creates the folder when it is missing. If the file does not exist
            // yet, the provider starts with no settings.
            _filePath = Path.Combine(ProductDeploymentValues.Instance.ClientDataCacheDirectory.CreateSubdirectory("Settings").FullName, fileName);
            if (File.Exists(_filePath))
            {
                foreach (XElement setting in XDocument.Load(_filePath).Root.Elements("setting"))
                {
                    // The value is the element's text. When a name appears twice, the later
                    // element wins.
                    _values[(string)setting.Attribute("name")] = setting.Value;
                }
            }
        }

        /// <summary>
        /// The application whose settings these are.
        /// </summary>
        public static string ApplicationIdentifier { get; set; }

        public string FilePath
        {
            get { return _filePath; }
        }

        /// <summary>
        /// The value of the setting, or null.
        /// </summary>
        public string this[string name]
        {
            get
            {
                lock (_values)
                {
                    string value;
                    // Returns null for a name that was never set; callers such as
                    // LoadComponentSettings rely on this.
                    return _values.TryGetValue(name, out value) ? value : null;
                }
            }
            set
            {
                lock (_values)
                {
                    // A null value stays null in memory. Save then writes an empty element, which
                    // reloads as an empty string.
                    _values[name] = value;
                }
            }
        }

        public void Save()
        {
            lock (_values)
            {
                // Writes the same shape the constructor reads: a "settings" root with one
                // "setting" element per entry, holding the name in an attribute and the value as
                // text.
                new XDocument(new XElement("settings", _values.Select(v => new XElement("setting", new XAttribute("name", v.Key), v.Value)))).Save(_filePath);
            }
        }
    }

    /// <summary>
    /// The settings of the application for this client.
    /// </summary>
    public class BrariVanSettingsProvider : BrariVanSettingsProviderBase
    {
        /// <summary>
        /// One lock covers both creating the per-client instance and PersistSettings, so a save
        /// cannot overlap that creation.
        /// </summary>
        private static readonly object _lock = new object();
        private static BrariVanSettingsProvider _currentUserPreferences;

        /// <summary>
        /// Example: with ApplicationIdentifier "Console" and ClientIdentifier "PC1", the file is
        /// "Console.PC1.settings.xml".
        /// </summary>
        private BrariVanSettingsProvider()
            : base(ApplicationIdentifier + "." + ClientIdentifier + ".settings.xml")
        {
        }

        public static string ClientIdentifier { get; set; }

        public static BrariVanSettingsProvider CurrentUserPreferences
        {
            get
            {
                lock (_lock)
                {
                    if (_currentUserPreferences == null)
                    {
                        _currentUserPreferences = new BrariVanSettingsProvider();
                    }

                    return _currentUserPreferences;
                }
            }
        }

        /// <summary>
        /// Writes the loaded settings.
        /// </summary>
        public static void PersistSettings()
        {
            lock (_lock)
            {
                // If the per-client preferences were never read, nothing is written for them.
                if (_currentUserPreferences != null)
                {
                    _currentUserPreferences.Save();
                }

                // Checking IsLoaded first keeps the save from creating, and so loading, the global
                // instance just to write it back.
                if (BrariVanGlobalSettingsProvider.IsLoaded)
                {
                    BrariVanGlobalSettingsProvider.CurrentGlobalPreferences.Save();
                }
            }
        }
    }

    /// <summary>
    /// The settings of the application for every client.
    /// </summary>
    public class BrariVanGlobalSettingsProvider : BrariVanSettingsProviderBase
    {
        /// <summary>
        /// Lazy's default mode creates the instance once, even when several threads read it at the
        /// same time.
        /// </summary>
        private static readonly Lazy<BrariVanGlobalSettingsProvider> _currentGlobalPreferences =
            new Lazy<BrariVanGlobalSettingsProvider>(() => new BrariVanGlobalSettingsProvider());

        /// <summary>
        /// Example: with ApplicationIdentifier "Console", the file is
        /// "Console.global.settings.xml".
        /// </summary>
        private BrariVanGlobalSettingsProvider()
            : base(ApplicationIdentifier + ".global.settings.xml")
        {
        }

        public static BrariVanGlobalSettingsProvider CurrentGlobalPreferences
        {
            get { return _currentGlobalPreferences.Value; }
        }

        internal static bool IsLoaded
        {
            get { return _currentGlobalPreferences.IsValueCreated; }
        }
    }
}
