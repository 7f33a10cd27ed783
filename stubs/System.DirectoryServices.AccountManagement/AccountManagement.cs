// Stand-in for System.DirectoryServices.AccountManagement (Mono has none): a pretend Windows domain whose
// accounts come from a small XML file, with only the members the BrariVan! client calls.
//
// The file is the appSettings value "DomainAccountsFile" (relative paths resolved against the program's base
// directory), else DomainAccounts.xml in the base directory. A missing file means no accounts. Format:
//   <domainAccounts>
//     <account domain="BRARIVAN" name="jsmith" password="Domain#1" sid="S-1-5-21-..." />
//   </domainAccounts>

using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Security.Principal;
using System.Xml;

namespace System.DirectoryServices.AccountManagement
{
    /// <summary>The kind of store a <see cref="PrincipalContext"/> connects to.</summary>
    public enum ContextType
    {
        Machine,
        Domain,
        ApplicationDirectory
    }

    /// <summary>The format of the identity value given to <see cref="UserPrincipal.FindByIdentity"/>.</summary>
    public enum IdentityType
    {
        SamAccountName,
        Name,
        UserPrincipalName,
        DistinguishedName,
        Sid,
        Guid
    }

    /// <summary>A connection to one domain of the accounts file.</summary>
    public class PrincipalContext : IDisposable
    {
        private readonly List<DomainAccount> _accounts = new List<DomainAccount>();

        /// <summary>Connects to the domain <paramref name="name"/>; throws when no account of the file is in it.</summary>
        public PrincipalContext(ContextType contextType, string name)
        {
            foreach (var account in DomainAccount.LoadAll())
            {
                if (string.Equals(account.Domain, name, StringComparison.OrdinalIgnoreCase))
                {
                    _accounts.Add(account);
                }
            }

            if (_accounts.Count == 0)
            {
                throw new InvalidOperationException("The server could not be contacted: domain '" + name + "' is unknown.");
            }
        }

        /// <summary>Connects to the domain <paramref name="name"/> as the given user; throws when the credentials are not valid there.</summary>
        public PrincipalContext(ContextType contextType, string name, string userName, string password)
            : this(contextType, name)
        {
            if (!ValidateCredentials(userName, password))
            {
                throw new UnauthorizedAccessException("The user name or password is incorrect.");
            }
        }

        internal IEnumerable<DomainAccount> Accounts
        {
            get { return _accounts; }
        }

        /// <summary>True when the account exists in this domain (name case-insensitive) and the password matches exactly.</summary>
        public bool ValidateCredentials(string userName, string password)
        {
            foreach (var account in _accounts)
            {
                if (string.Equals(account.Name, userName, StringComparison.OrdinalIgnoreCase))
                {
                    return string.Equals(account.Password, password, StringComparison.Ordinal);
                }
            }

            return false;
        }

        /// <summary>Releases the context (nothing to release).</summary>
        public void Dispose()
        {
        }
    }

    /// <summary>A user account of the domain.</summary>
    public class UserPrincipal
    {
        private UserPrincipal(DomainAccount account)
        {
            SamAccountName = account.Name;
            Sid = new SecurityIdentifier(account.Sid);
        }

        /// <summary>The account name.</summary>
        public string SamAccountName { get; }

        /// <summary>The account's security identifier.</summary>
        public SecurityIdentifier Sid { get; }

        /// <summary>Finds an account of the context's domain by name (SamAccountName, Name) or Sid; null when not found.</summary>
        public static UserPrincipal FindByIdentity(PrincipalContext context, IdentityType identityType, string identityValue)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            foreach (var account in context.Accounts)
            {
                string value;
                switch (identityType)
                {
                    case IdentityType.SamAccountName:
                    case IdentityType.Name:
                        value = account.Name;
                        break;
                    case IdentityType.Sid:
                        value = account.Sid;
                        break;
                    default:
                        throw new NotSupportedException("Identity type " + identityType + " is not supported by this stand-in.");
                }

                if (string.Equals(value, identityValue, StringComparison.OrdinalIgnoreCase))
                {
                    return new UserPrincipal(account);
                }
            }

            return null;
        }
    }

    /// <summary>One account line of the accounts file.</summary>
    internal sealed class DomainAccount
    {
        public string Domain { get; private set; }

        public string Name { get; private set; }

        public string Password { get; private set; }

        public string Sid { get; private set; }

        /// <summary>Reads every account of the accounts file; none when the file is missing.</summary>
        public static List<DomainAccount> LoadAll()
        {
            var accounts = new List<DomainAccount>();
            var path = GetFilePath();
            if (!File.Exists(path))
            {
                return accounts;
            }

            var document = new XmlDocument();
            document.Load(path);
            foreach (XmlElement element in document.DocumentElement.GetElementsByTagName("account"))
            {
                accounts.Add(new DomainAccount
                {
                    Domain = element.GetAttribute("domain"),
                    Name = element.GetAttribute("name"),
                    Password = element.GetAttribute("password"),
                    Sid = element.GetAttribute("sid")
                });
            }

            return accounts;
        }

        private static string GetFilePath()
        {
            var baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            var configured = ConfigurationManager.AppSettings["DomainAccountsFile"];
            if (string.IsNullOrEmpty(configured))
            {
                return Path.Combine(baseDirectory, "DomainAccounts.xml");
            }

            return Path.Combine(baseDirectory, configured);
        }
    }
}
