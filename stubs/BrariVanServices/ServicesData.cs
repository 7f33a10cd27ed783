// Stand-in for the BrariVan! Services (a server): loads the technicians, roles and security configuration
// that its services answer from, out of one XML data file.

using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using BrariVan.Business.Administration;
using BrariVan.Core.Configuration;
using BrariVan.Core.Security;

namespace BrariVan.Services
{
    /// <summary>
    /// A technician as the data file holds it.
    /// </summary>
    public class TechnicianData
    {
        /// <summary>
        /// The fixed identifier of the technician, answered as the session's client identifier.
        /// </summary>
        public Guid Identifier { get; set; }

        /// <summary>
        /// The login name; empty for a technician who has none.
        /// </summary>
        public string LoginName { get; set; }

        public string Password { get; set; }

        public string FullName { get; set; }

        /// <summary>
        /// The Windows SID of the technician's domain account, or empty.
        /// </summary>
        public string Sid { get; set; }

        /// <summary>
        /// The domain account, like <c>BRARIVAN\jsmith</c>, or empty.
        /// </summary>
        public string DomainUser { get; set; }

        public bool IsAdministrator { get; set; }

        /// <summary>
        /// Whether the technician signs in as a PAM user connection.
        /// </summary>
        public bool IsPamConnection { get; set; }

        /// <summary>
        /// The names of the technician's roles.
        /// </summary>
        public List<string> RoleNames { get; set; }

        public TechnicianPreferencesConfiguration Preferences { get; set; }
    }

    /// <summary>
    /// The data of the services stand-in: technicians, roles and the security configuration sections.
    /// </summary>
    public class ServicesData
    {
        private readonly List<TechnicianData> _technicians = new List<TechnicianData>();
        private readonly Dictionary<string, SecurityRole> _roles = new Dictionary<string, SecurityRole>(StringComparer.OrdinalIgnoreCase);
        private readonly List<ConfigurationSection> _securitySections = new List<ConfigurationSection>();

        /// <summary>
        /// Loads the data file at that path.
        /// </summary>
        public ServicesData(string path)
        {
            XElement root = XDocument.Load(path).Root;

            foreach (XElement sectionElement in Children(root, "securityConfiguration", "section"))
            {
                ConfigurationSection section = new ConfigurationSection(Text(sectionElement, "name"));
                foreach (XElement parameter in sectionElement.Elements("parameter"))
                {
                    section.AddParameter(Text(parameter, "name"), Text(parameter, "value"));
                }

                _securitySections.Add(section);
            }

            foreach (XElement roleElement in Children(root, "roles", "role"))
            {
                SecurityRole role = new SecurityRole(Text(roleElement, "name"), Flag(roleElement, "public"));
                foreach (XElement operation in roleElement.Elements("operation"))
                {
                    SecurableOperation key = new SecurableOperation(Text(operation, "domain"), Text(operation, "name"));
                    role.OperationsPermissions[key] = (SecurableOperationPermission)Enum.Parse(typeof(SecurableOperationPermission), Text(operation, "permission"), true);
                }

                foreach (XElement data in roleElement.Elements("data"))
                {
                    SecurableData key = new SecurableData(Text(data, "field"), Text(data, "name"));
                    role.DataPermissions[key] = (SecurableDataPermission)Enum.Parse(typeof(SecurableDataPermission), Text(data, "permission"), true);
                }

                _roles[role.Name] = role;
            }

            foreach (XElement technicianElement in Children(root, "technicians", "technician"))
            {
                XElement preferences = technicianElement.Element("preferences") ?? new XElement("preferences");
                _technicians.Add(new TechnicianData
                {
                    Identifier = new Guid(Text(technicianElement, "id")),
                    LoginName = Text(technicianElement, "login"),
                    Password = Text(technicianElement, "password"),
                    FullName = Text(technicianElement, "fullName"),
                    Sid = Text(technicianElement, "sid"),
                    DomainUser = Text(technicianElement, "domainUser"),
                    IsAdministrator = Flag(technicianElement, "administrator"),
                    IsPamConnection = Flag(technicianElement, "pamConnection"),
                    RoleNames = technicianElement.Elements("role").Select(r => Text(r, "name")).ToList(),
                    Preferences = new TechnicianPreferencesConfiguration
                    {
                        StartupModuleName = Text(preferences, "startupModule"),
                        ShowGettingStartedWindow = Flag(preferences, "showGettingStarted"),
                        PromptForSurvey = Flag(preferences, "promptForSurvey"),
                        SurveyUrl = Text(preferences, "surveyUrl")
                    }
                });
            }
        }

        /// <summary>
        /// All technicians, in the order of the file.
        /// </summary>
        public IList<TechnicianData> Technicians
        {
            get { return _technicians; }
        }

        /// <summary>
        /// The roles by name (case-insensitive).
        /// </summary>
        public IDictionary<string, SecurityRole> Roles
        {
            get { return _roles; }
        }

        /// <summary>
        /// The sections of the security configuration.
        /// </summary>
        public IList<ConfigurationSection> SecuritySections
        {
            get { return _securitySections; }
        }

        /// <summary>
        /// The technician with that login name, or null; an empty name finds no one.
        /// </summary>
        public TechnicianData FindByLogin(string loginName)
        {
            if (String.IsNullOrEmpty(loginName))
            {
                return null;
            }

            return _technicians.FirstOrDefault(t => String.Equals(t.LoginName, loginName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The technician with that Windows SID, or null; an empty SID finds no one.
        /// </summary>
        public TechnicianData FindBySid(string sid)
        {
            if (String.IsNullOrEmpty(sid))
            {
                return null;
            }

            return _technicians.FirstOrDefault(t => String.Equals(t.Sid, sid, StringComparison.OrdinalIgnoreCase));
        }

        private static IEnumerable<XElement> Children(XElement root, string groupName, string name)
        {
            XElement group = root.Element(groupName);
            return group == null ? Enumerable.Empty<XElement>() : group.Elements(name);
        }

        private static string Text(XElement element, string attributeName)
        {
            XAttribute attribute = element.Attribute(attributeName);
            return attribute == null ? String.Empty : attribute.Value;
        }

        private static bool Flag(XElement element, string attributeName)
        {
            return String.Equals(Text(element, attributeName), "true", StringComparison.OrdinalIgnoreCase);
        }
    }
}
