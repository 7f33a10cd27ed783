/*
 * Reads the client's switches from appSettings on every access, so a value is never cached.
 */
using System;
using System.Configuration;

namespace BrariVan.Application.TechnicianClient.TechnicianClient
{
    /// <summary>
    /// The settings of the client's configuration file.
    /// </summary>
    public class TechnicianClientConfiguration
    {
        public bool SkipVersionVerification
        {
            get { return GetBoolean("SkipVersionVerification"); }
        }

        public bool IsAutoLoginEnabled
        {
            get { return GetBoolean("AutoLoginEnabled"); }
        }

        public bool IsPassThroughEnabled
        {
            get { return GetBoolean("PassThroughEnabled"); }
        }

        /// <summary>
        /// Null when the key is absent.
        /// </summary>
        public string PassThroughDomain
        {
            get { return ConfigurationManager.AppSettings["PassThroughDomain"]; }
        }

        /// <summary>
        /// Only "true" in any letter case gives true; a missing key, an empty value or "1" all give
        /// false.
        /// </summary>
        private static bool GetBoolean(string key)
        {
            return String.Equals(ConfigurationManager.AppSettings[key], "true", StringComparison.OrdinalIgnoreCase);
        }
    }
}
