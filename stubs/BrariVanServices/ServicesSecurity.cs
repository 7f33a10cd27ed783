// Stand-in for the BrariVan! Services (a server): the security service, which answers the security
// configuration, administrator flags and roles from the data file.

using BrariVan.Core.Configuration;
using BrariVan.Core.Security;

namespace BrariVan.Services
{
    /// <summary>
    /// The security service of the stand-in.
    /// </summary>
    public class ServicesSecurity : Security
    {
        /// <summary>
        /// The name of the root section of the security configuration.
        /// </summary>
        public const string ConfigurationSectionName = "Security";

        private readonly ServicesData _data;

        /// <summary>
        /// Creates the service over the stand-in's data.
        /// </summary>
        public ServicesSecurity(ServicesData data)
        {
            _data = data;
        }

        /// <summary>
        /// A <c>Security</c> section holding the sections of the data file.
        /// </summary>
        public override ConfigurationSection GetConfiguration()
        {
            ConfigurationSection root = new ConfigurationSection(ConfigurationSectionName);
            foreach (ConfigurationSection section in _data.SecuritySections)
            {
                root.AddSubsection(section);
            }

            return root;
        }

        /// <summary>
        /// Whether the technician with that login is an administrator; false for an unknown login.
        /// </summary>
        public override bool IsAdministrator(string loginName)
        {
            TechnicianData technician = _data.FindByLogin(loginName);
            return technician != null && technician.IsAdministrator;
        }

        /// <summary>
        /// The roles of the technician with that login, by name; empty for an unknown login.
        /// </summary>
        public override SecurityRoleDictionary GetUserRoles(string loginName)
        {
            SecurityRoleDictionary roles = new SecurityRoleDictionary();
            TechnicianData technician = _data.FindByLogin(loginName);
            if (technician != null)
            {
                foreach (string roleName in technician.RoleNames)
                {
                    SecurityRole role;
                    if (_data.Roles.TryGetValue(roleName, out role))
                    {
                        roles[role.Name] = role;
                    }
                }
            }

            return roles;
        }
    }
}
