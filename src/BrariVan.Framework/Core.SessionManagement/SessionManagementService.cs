/*
 * Declares the abstract session management service reached through the service locator, the
 * SessionInfo that OpenSession returns, and the errors it raises. The error codes are static
 * fields with private construction, each with a default message. SessionManagementException can
 * carry any of them. ClientSessionAlreadyOpenedException fixes its code to
 * ClientSessionAlreadyOpened and keeps the computer name, writing it to serialization data and
 * reading it back under the same key.
 */
using System;
using System.Runtime.Serialization;
using BrariVan.Core.Credential;
using BrariVan.Core.ServiceManagement;
using BrariVan.Framework.ErrorHandling;

namespace BrariVan.Core.SessionManagement
{
    /// <summary>
    /// The session management service of the BrariVan! Services: authenticates a login and keeps its session.
    /// </summary>
    public abstract class SessionManagementService : Service
    {
        /// <summary>
        /// Opens a session; with <paramref name="force"/> an open session of the same technician is closed first.
        /// </summary>
        /// <exception cref="ClientSessionAlreadyOpenedException">The technician has a session open and force is false.</exception>
        public abstract SessionInfo OpenSession(LoginInfo loginInfo, bool force);

        public abstract void CloseSession(Guid sessionId);
    }

    public static class SessionManagementFactory
    {
        public static SessionManagementService GetInstance()
        {
            // The service is resolved by the name ServicesNames.SessionManagement, in the same way
            // SecurityFactory resolves the security service.
            return ServiceLocator.GetService<SessionManagementService>(ServicesNames.SessionManagement);
        }
    }

    public enum SessionType
    {
        /// <summary>
        /// Technician is the zero value, so a new SessionInfo has this type until it is set.
        /// </summary>
        Technician,
        PamUserConnection
    }

    /// <summary>
    /// An open session.
    /// </summary>
    [Serializable]
    public class SessionInfo
    {
        public Guid ClientIdentifier { get; set; }
        public string ClientFullName { get; set; }
        public string ClientLoginName { get; set; }
        public string PrincipalName { get; set; }
        public SessionType SessionType { get; set; }
    }

    [Serializable]
    public sealed class SessionManagementErrorCode : ErrorCode
    {
        private SessionManagementErrorCode(string code) : base(code)
        {
        }

        [DefaultErrorMessage("Invalid login information specified.")]
        public static readonly SessionManagementErrorCode InvalidLoginInformation = new SessionManagementErrorCode("SessionManagement.001");

        [DefaultErrorMessage("Exceeded number of concurrent licenses.")]
        public static readonly SessionManagementErrorCode ExceededConcurrentLicenses = new SessionManagementErrorCode("SessionManagement.002");

        [DefaultErrorMessage("Exceeded number of named licenses.")]
        public static readonly SessionManagementErrorCode ExceededNamedLicenses = new SessionManagementErrorCode("SessionManagement.003");

        [DefaultErrorMessage("Exceeded number of named licenses by an administrator.")]
        public static readonly SessionManagementErrorCode ExceededNamedLicensesByAdmin = new SessionManagementErrorCode("SessionManagement.004");

        [DefaultErrorMessage("The application is not licensed.")]
        public static readonly SessionManagementErrorCode NotLicensed = new SessionManagementErrorCode("SessionManagement.005");

        /// <summary>
        /// BaseException fills {0} and {1} in argument order. The constructor below passes
        /// loginName then computerName, so ("tech1", "WS-12") gives "User 'tech1' is logged in on
        /// computer 'WS-12'."
        /// </summary>
        [DefaultErrorMessage("User '{0}' is logged in on computer '{1}'.")]
        public static readonly SessionManagementErrorCode ClientSessionAlreadyOpened = new SessionManagementErrorCode("SessionManagement.006");
    }

    [Serializable]
    public class SessionManagementException : BaseException
    {
        public SessionManagementException(ErrorCode code, params object[] parameters)
            : base(code, parameters)
        {
        }

        protected SessionManagementException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    [Serializable]
    public class ClientSessionAlreadyOpenedException : BaseException
    {
        /// <summary>
        /// The login name only appears in the formatted message; only the computer name is kept as
        /// a property.
        /// </summary>
        public ClientSessionAlreadyOpenedException(string loginName, string computerName)
            : base(SessionManagementErrorCode.ClientSessionAlreadyOpened, loginName, computerName)
        {
            ComputerName = computerName;
        }

        protected ClientSessionAlreadyOpenedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The key must match the one written in GetObjectData. SerializationInfo.GetString
            // throws SerializationException when the stream lacks it.
            ComputerName = info.GetString("ComputerName");
        }

        public string ComputerName { get; private set; }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base call goes first so that the message and the error code are written along
            // with the computer name.
            base.GetObjectData(info, context);
            info.AddValue("ComputerName", ComputerName);
        }
    }
}
