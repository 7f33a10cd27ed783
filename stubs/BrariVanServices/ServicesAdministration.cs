// Stand-in for the BrariVan! Services (a server): the administration service, which looks technicians
// and their preferences up in the data file.

using System;
using System.Collections.Generic;
using System.Linq;
using BrariVan.Business.Administration;

namespace BrariVan.Services
{
    /// <summary>
    /// The administration service of the stand-in.
    /// </summary>
    public class ServicesAdministration : Administration
    {
        private readonly ServicesData _data;

        /// <summary>
        /// Creates the service over the stand-in's data.
        /// </summary>
        public ServicesAdministration(ServicesData data)
        {
            _data = data;
        }

        /// <summary>
        /// True, with the domain user set, when a technician has that SID.
        /// </summary>
        public override bool TryGetTechnicianDomainUserBySid(string sid, ref string domainUser)
        {
            TechnicianData technician = _data.FindBySid(sid);
            if (technician == null)
            {
                return false;
            }

            domainUser = technician.DomainUser;
            return true;
        }

        /// <summary>
        /// True, with the login name set, when a technician has that SID and a login name.
        /// </summary>
        public override bool TryGetTechnicianLoginBySid(string sid, ref string loginName)
        {
            TechnicianData technician = _data.FindBySid(sid);
            if (technician == null || String.IsNullOrEmpty(technician.LoginName))
            {
                return false;
            }

            loginName = technician.LoginName;
            return true;
        }

        /// <summary>
        /// The preferences of the technician with that login.
        /// </summary>
        /// <exception cref="ArgumentException">No technician has that login.</exception>
        public override TechnicianPreferencesConfiguration GetTechnicianPreferences(string loginName)
        {
            TechnicianData technician = _data.FindByLogin(loginName);
            if (technician == null)
            {
                throw new ArgumentException("No technician has the login '" + loginName + "'.", "loginName");
            }

            return technician.Preferences;
        }

        /// <summary>
        /// All technicians.
        /// </summary>
        public override List<TechnicianInfo> GetTechnicians()
        {
            return _data.Technicians
                .Select(t => new TechnicianInfo { LoginName = t.LoginName, FullName = t.FullName, IsAdministrator = t.IsAdministrator })
                .ToList();
        }
    }
}
