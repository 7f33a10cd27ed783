// Stand-in for the BrariVan! Services (a server): the session management service, which checks a login
// against the data file and keeps the open sessions in memory. It counts no license seats.

using System;
using System.Collections.Generic;
using System.Linq;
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
        private readonly Dictionary<string, OpenSessionRecord> _sessions = new Dictionary<string, OpenSessionRecord>(StringComparer.OrdinalIgnoreCase);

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

            lock (_sessions)
            {
                OpenSessionRecord openSession;
                if (_sessions.TryGetValue(technician.LoginName, out openSession))
                {
                    if (!force)
                    {
                        throw new ClientSessionAlreadyOpenedException(technician.LoginName, openSession.ComputerName);
                    }

                    _sessions.Remove(technician.LoginName);
                }

                OpenSessionRecord session = new OpenSessionRecord(Guid.NewGuid(), loginInfo.ComputerName);
                _sessions[technician.LoginName] = session;

                return new SessionInfo
                {
                    ClientIdentifier = session.Id,
                    ClientFullName = technician.FullName,
                    ClientLoginName = technician.LoginName,
                    PrincipalName = technician.LoginName,
                    SessionType = technician.IsPamConnection ? SessionType.PamUserConnection : SessionType.Technician
                };
            }
        }

        /// <summary>
        /// Closes the session of that id, if it is open.
        /// </summary>
        public override void CloseSession(Guid sessionId)
        {
            lock (_sessions)
            {
                string loginName = _sessions.Where(s => s.Value.Id == sessionId).Select(s => s.Key).FirstOrDefault();
                if (loginName != null)
                {
                    _sessions.Remove(loginName);
                }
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

        private class OpenSessionRecord
        {
            public OpenSessionRecord(Guid id, string computerName)
            {
                Id = id;
                ComputerName = computerName;
            }

            public Guid Id { get; private set; }

            public string ComputerName { get; private set; }
        }
    }
}
