/*
 * Holds the SessionInfo returned when the session management service opens a session; IsOpen is
 * true while one is held. Every other property reads from that info, so it needs a successful Open
 * first. Close asks the service to close the session by client identifier and then clears the
 * info.
 */
using System;
using BrariVan.Core.Credential;
using BrariVan.Core.SessionManagement;

namespace BrariVan.Core.ClientSession
{
    /// <summary>
    /// The session of this client with the services.
    /// </summary>
    public class ClientSession
    {
        private SessionInfo _sessionInfo;

        public bool IsOpen
        {
            get { return _sessionInfo != null; }
        }

        public SessionType SessionType
        {
            // With no open session, _sessionInfo is null and reading this throws.
            get { return _sessionInfo.SessionType; }
        }

        public Guid ClientIdentifier
        {
            get { return _sessionInfo.ClientIdentifier; }
        }

        public string ClientFullName
        {
            get { return _sessionInfo.ClientFullName; }
        }

        public string ClientLoginName
        {
            get { return _sessionInfo.ClientLoginName; }
        }

        public string PrincipalName
        {
            get { return _sessionInfo.PrincipalName; }
        }

        public void Open(LoginInfo loginInfo, bool force)
        {
            // The service instance is used for this one call and then disposed.
            using (SessionManagementService sessionManagement = SessionManagementFactory.GetInstance())
            {
                // Calling Open again replaces the stored info.
                _sessionInfo = sessionManagement.OpenSession(loginInfo, force);
            }
        }

        public void Close()
        {
            if (_sessionInfo != null)
            {
                using (SessionManagementService sessionManagement = SessionManagementFactory.GetInstance())
                {
                    sessionManagement.CloseSession(_sessionInfo.ClientIdentifier);
                }

                // Cleared only after CloseSession returns; if that call throws, the info is kept
                // and IsOpen stays true.
                _sessionInfo = null;
            }
        }
    }
}
