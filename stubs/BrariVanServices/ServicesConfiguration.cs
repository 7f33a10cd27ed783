// Stand-in for the BrariVan! Services (a server): the configuration service, which tells its version and
// keeps the client cache checksums in memory.

using System;
using System.Collections.Generic;
using BrariVan.Core.Configuration;
using ConfigurationManager = System.Configuration.ConfigurationManager;

namespace BrariVan.Services
{
    /// <summary>
    /// The configuration service of the stand-in.
    /// </summary>
    public class ServicesConfiguration : Configuration
    {
        /// <summary>
        /// The <c>appSettings</c> key that names another service version (for the version-mismatch case).
        /// </summary>
        public const string ServiceVersionConfigParam = "ServiceVersion";

        private readonly ServicesData _data;
        private readonly Dictionary<string, string> _clientCacheChecksums = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Creates the service over the stand-in's data.
        /// </summary>
        public ServicesConfiguration(ServicesData data)
        {
            _data = data;
        }

        /// <summary>
        /// The <c>ServiceVersion</c> of the configuration, else the stand-in's own assembly version.
        /// </summary>
        public override Version GetServiceVersion()
        {
            string version = ConfigurationManager.AppSettings[ServiceVersionConfigParam];
            return String.IsNullOrEmpty(version) ? typeof(ServicesConfiguration).Assembly.GetName().Version : new Version(version);
        }

        /// <summary>
        /// Gives the client cache of that locator a new checksum.
        /// </summary>
        public override void ResetClientCacheChecksum(ConfigurationLocator locator)
        {
            lock (_clientCacheChecksums)
            {
                _clientCacheChecksums[locator.ToString()] = Guid.NewGuid().ToString();
            }
        }

        /// <summary>
        /// Forgets the client cache of that locator.
        /// </summary>
        public override void DeleteClientCache(ConfigurationLocator locator)
        {
            lock (_clientCacheChecksums)
            {
                _clientCacheChecksums.Remove(locator.ToString());
            }
        }
    }
}
