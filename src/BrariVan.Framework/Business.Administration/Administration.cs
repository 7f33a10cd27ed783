/*
 * Declares the abstract administration service, which is reached through ServiceLocator under the
 * Administration service name. ConfigurationManager.GetTechnicianPreferencesConfiguration gets an
 * instance, asks it for one technician's preferences and disposes it. The remaining types are
 * serializable data holders for preferences and technician details.
 */
using System;
using System.Collections.Generic;
using BrariVan.Core.ServiceManagement;

namespace BrariVan.Business.Administration
{
    /// <summary>
    /// The administration service of the BrariVan! Services: technicians and their preferences.
    /// </summary>
    public abstract class Administration : Service
    {
        /// <summary>
        /// Abstract. Implementations report through both the return value and the ref parameter.
        /// </summary>
        public abstract bool TryGetTechnicianDomainUserBySid(string sid, ref string domainUser);

        public abstract bool TryGetTechnicianLoginBySid(string sid, ref string loginName);

        public abstract TechnicianPreferencesConfiguration GetTechnicianPreferences(string loginName);

        public abstract List<TechnicianInfo> GetTechnicians();

        /// <summary>
        /// The administration configuration of the services.
        /// </summary>
        public static class ConfigurationManager
        {
            public static TechnicianPreferencesConfiguration GetTechnicianPreferencesConfiguration(string loginName)
            {
                // The instance lives only for this call and is disposed when it returns.
                using (Administration administration = AdministrationFactory.GetInstance())
                {
                    return administration.GetTechnicianPreferences(loginName);
                }
            }
        }
    }

    public static class AdministrationFactory
    {
        public static Administration GetInstance()
        {
            // Looked up by the Administration service name. Callers such as ConfigurationManager
            // dispose what they receive.
            return ServiceLocator.GetService<Administration>(ServicesNames.Administration);
        }
    }

    /// <summary>
    /// A technician's preferences.
    /// </summary>
    [Serializable]
    public class TechnicianPreferencesConfiguration
    {
        public string StartupModuleName { get; set; }
        public bool ShowGettingStartedWindow { get; set; }
        public bool PromptForSurvey { get; set; }
        public string SurveyUrl { get; set; }
    }

    [Serializable]
    public class TechnicianInfo
    {
        public string LoginName { get; set; }
        public string FullName { get; set; }
        public bool IsAdministrator { get; set; }
    }
}
