/*
 * Declares the abstract configuration service, reached through ServiceLocator.
 * ConfigurationLocator names a piece of configuration by scope and name. ConfigurationSection is a
 * tree of string parameters and subsections. In a section, names are looked up without regard to
 * case, and adding an existing name replaces it. ConfigurationLog prefixes its messages with
 * "Configuration: ", and ConfigurationConstants holds registry value names.
 */
using System;
using System.Collections.Generic;
using BrariVan.Core.ServiceManagement;
using BrariVan.Utility.Common.Logging;

namespace BrariVan.Core.Configuration
{
    /// <summary>
    /// The configuration service of the BrariVan! Services.
    /// </summary>
    public abstract class Configuration : Service
    {
        public abstract Version GetServiceVersion();

        public abstract void ResetClientCacheChecksum(ConfigurationLocator locator);

        public abstract void DeleteClientCache(ConfigurationLocator locator);
    }

    public static class ConfigurationFactory
    {
        public static Configuration GetInstance()
        {
            // Looked up by the Configuration service name, in the same way as the other service
            // factories.
            return ServiceLocator.GetService<Configuration>(ServicesNames.Configuration);
        }
    }

    /// <summary>
    /// Names a piece of configuration kept by the services (scope and name).
    /// </summary>
    [Serializable]
    public class ConfigurationLocator
    {
        /// <summary>
        /// Neither argument is checked, so null is accepted.
        /// </summary>
        public ConfigurationLocator(string scope, string name)
        {
            Scope = scope;
            Name = name;
        }

        public string Scope { get; private set; }
        public string Name { get; private set; }

        public override string ToString()
        {
            // Example: scope "System" and name "Main" give "System/Main".
            return Scope + "/" + Name;
        }
    }

    public static class ConfigurationLocatorFactory
    {
        public static ConfigurationLocator GetSystemConfigurationLocator(string name)
        {
            // Every locator made here has the scope "System".
            return new ConfigurationLocator("System", name);
        }
    }

    /// <summary>
    /// A section of configuration: string parameters and subsections.
    /// </summary>
    [Serializable]
    public class ConfigurationSection
    {
        /// <summary>
        /// OrdinalIgnoreCase makes "Timeout" and "TIMEOUT" the same key, in both dictionaries.
        /// </summary>
        private readonly Dictionary<string, StringConfigurationParameter> _parameters = new Dictionary<string, StringConfigurationParameter>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, ConfigurationSection> _subsections = new Dictionary<string, ConfigurationSection>(StringComparer.OrdinalIgnoreCase);

        public ConfigurationSection(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public void AddParameter(string name, string value)
        {
            // A parameter with the same name in any case replaces the old one.
            _parameters[name] = new StringConfigurationParameter(name, value);
        }

        public void AddSubsection(ConfigurationSection section)
        {
            // The key is the section's own Name. A null name makes the dictionary throw
            // ArgumentNullException.
            _subsections[section.Name] = section;
        }

        /// <summary>
        /// The subsection of that name, or null.
        /// </summary>
        public ConfigurationSection GetSubsection(string name)
        {
            ConfigurationSection section;
            // Returns null instead of throwing when the name is absent.
            return _subsections.TryGetValue(name, out section) ? section : null;
        }

        /// <summary>
        /// The parameter of that name, or null.
        /// </summary>
        public StringConfigurationParameter GetStringParameter(string name)
        {
            StringConfigurationParameter parameter;
            return _parameters.TryGetValue(name, out parameter) ? parameter : null;
        }
    }

    [Serializable]
    public class StringConfigurationParameter
    {
        public StringConfigurationParameter(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }
        public string Value { get; private set; }
    }

    /// <summary>
    /// The log of the configuration component.
    /// </summary>
    public static class ConfigurationLog
    {
        public static void Error(string message)
        {
            // The prefix marks the message as coming from configuration.
            Log.Error("Configuration: " + message);
        }

        public static void Error(Exception ex, string message)
        {
            Log.Error(ex, "Configuration: " + message);
        }
    }

    /// <summary>
    /// Names of the values the client keeps in the registry.
    /// </summary>
    public static class ConfigurationConstants
    {
        /// <summary>
        /// These are value names only; nothing here reads or writes the registry.
        /// </summary>
        public const string WizardStartupRegistryValueName = "WizardStartup";
        public const string LastSignInRegistryValueName = "LastSignIn";
    }
}
