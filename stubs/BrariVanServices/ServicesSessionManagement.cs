// Stand-in for the BrariVan! Services (a server): the session management service, which checks a login
// against the data file and keeps the open sessions in memory, one per technician under the technician's
// identifier. It counts no license seats.

using System;
using System.Collections.Generic;
using BrariVan.Core.Credential;
using BrariVan.Core.Security;
using BrariVan.Core.SessionManagement;

namespace BrariVan.Services
{
    /// <summary>
    /// The session management service of the stand-in.
    /// </summary>
    public class ServicesSessionManagement : SessionManagementService
    {
        private readonly ServicesData _data;
        private readonly Dictionary<Guid, string> _computerNamesOfOpenSessions = new Dictionary<Guid, string>();

        /// <summary>
        /// Creates the service over the stand-in's data.
        /// </summary>
        public ServicesSessionManagement(ServicesData data)
        {
            _data = data;
        }

        /// <summary>
        /// Checks the login and opens a session of the technician; one session per login.
        /// </summary>
        /// <exception cref="AuthenticationException">The login information is invalid.</exception>
        /// <exception cref="ClientSessionAlreadyOpenedException">The technician has a session open and force is false.</exception>
        public override SessionInfo OpenSession(LoginInfo loginInfo, bool force)
        {
            TechnicianData technician = Authenticate(loginInfo);

            lock (_computerNamesOfOpenSessions)
            {
                string computerName;
                if (_computerNamesOfOpenSessions.TryGetValue(technician.Identifier, out computerName) && !force)
                {
                    throw new ClientSessionAlreadyOpenedException(technician.LoginName, computerName);
                }

                _computerNamesOfOpenSessions[technician.Identifier] = loginInfo.ComputerName;

                return new SessionInfo
                {
                    ClientIdentifier = technician.Identifier,
                    ClientFullName = technician.FullName,
                    ClientLoginName = technician.LoginName,
                    PrincipalName = technician.LoginName,
                    SessionType = technician.IsPamConnection ? SessionType.PamUserConnection : SessionType.Technician
                };
            }
        }

        /// <summary>
        /// Closes the session of the technician with that identifier, if it is open.
        /// </summary>
        public override void CloseSession(Guid sessionId)
        {
            lock (_computerNamesOfOpenSessions)
            {
                _computerNamesOfOpenSessions.Remove(sessionId);
            }
        }

        private TechnicianData Authenticate(LoginInfo loginInfo)
        {
            TechnicianData technician = loginInfo == null ? null : _data.FindByLogin(loginInfo.LoginName);
            if (technician == null)
            {
                throw new AuthenticationException(SecurityErrorCode.InvalidLoginInformation);
            }

            bool isValid;
            if (loginInfo.AuthenticationType == AuthenticationType.Trusted)
            {
                isValid = !String.IsNullOrEmpty(loginInfo.DomainUser)
                    && String.Equals(technician.DomainUser, loginInfo.DomainUser, StringComparison.OrdinalIgnoreCase);
            }
            else
            {
                isValid = String.Equals(technician.Password, loginInfo.Password ?? String.Empty, StringComparison.Ordinal);
            }

            if (!isValid)
            {
                throw new AuthenticationException(SecurityErrorCode.InvalidLoginInformation);
            }

            return technician;
        }
    }
}
