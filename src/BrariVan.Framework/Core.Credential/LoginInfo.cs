/*
 * Describes what a login hands to the session management service. The factory builds it from the
 * caller's values and adds this computer's name.
 */
using System;

namespace BrariVan.Core.Credential
{
    public enum AuthenticationType
    {
        Normal,
        Trusted
    }

    /// <summary>
    /// What a login hands to the session management service.
    /// </summary>
    [Serializable]
    public class LoginInfo
    {
        public string ApplicationName { get; set; }
        public string LoginName { get; set; }
        /// <summary>
        /// Carried as the plain string it was given.
        /// </summary>
        public string Password { get; set; }
        public string DomainUser { get; set; }
        public AuthenticationType AuthenticationType { get; set; }
        public string ComputerName { get; set; }
    }

    public class LoginInfoFactory
    {
        public static LoginInfoFactory GetInstance()
        {
            // Returns a new factory each time; a factory holds no state.
            return new LoginInfoFactory();
        }

        public LoginInfo CreateTechnicianLoginInfo(string applicationName, string loginName, string password, string domainUser, AuthenticationType authenticationType)
        {
            // ComputerName comes from Environment.MachineName on the machine running this code,
            // not from an argument.
            return new LoginInfo
            {
                ApplicationName = applicationName,
                LoginName = loginName,
                Password = password,
                DomainUser = domainUser,
                AuthenticationType = authenticationType,
                ComputerName = Environment.MachineName
            };
        }
    }
}
