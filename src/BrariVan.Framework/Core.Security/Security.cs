/*
 * Declares the abstract security service, reached through the service locator by SecurityFactory,
 * and the serializable role model it returns. A role holds two permission maps keyed by
 * SecurableOperation and SecurableData, which compare by value so that separately built keys find
 * the same entry. The static Configuration property gets an instance, asks it for its
 * configuration section and disposes it before returning. SecurityErrorCode and
 * AuthenticationException let a failure carry a coded error whose message comes from the field's
 * attribute.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using BrariVan.Core.Configuration;
using BrariVan.Core.ServiceManagement;
using BrariVan.Framework.ErrorHandling;

namespace BrariVan.Core.Security
{
    /// <summary>
    /// The security service of the BrariVan! Services.
    /// </summary>
    public abstract class Security : Service
    {
        /// <summary>
        /// The security configuration of the services.
        /// </summary>
        public static ConfigurationSection Configuration
        {
            get
            {
                // The using block disposes the instance once GetConfiguration has returned, so
                // each read of Configuration goes through SecurityFactory again; nothing is cached
                // here.
                using (Security security = SecurityFactory.GetInstance())
                {
                    return security.GetConfiguration();
                }
            }
        }

        public abstract ConfigurationSection GetConfiguration();

        public abstract bool IsAdministrator(string loginName);

        public abstract SecurityRoleDictionary GetUserRoles(string loginName);
    }

    public static class SecurityFactory
    {
        public static Security GetInstance()
        {
            return ServiceLocator.GetService<Security>(ServicesNames.Security);
        }
    }

    /// <summary>
    /// Roles by name.
    /// </summary>
    [Serializable]
    public class SecurityRoleDictionary : Dictionary<string, SecurityRole>
    {
        public SecurityRoleDictionary()
        {
        }

        /// <summary>
        /// Dictionary implements ISerializable, so deserializing this subclass needs this
        /// constructor to hand the data back to the base dictionary.
        /// </summary>
        protected SecurityRoleDictionary(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    [Serializable]
    public class SecurityRole
    {
        public SecurityRole(string name, bool isPublic)
        {
            Name = name;
            IsPublic = isPublic;
            // Both maps start empty and their setters are private, so callers fill them through
            // the dictionaries themselves.
            OperationsPermissions = new Dictionary<SecurableOperation, SecurableOperationPermission>();
            DataPermissions = new Dictionary<SecurableData, SecurableDataPermission>();
        }

        public string Name { get; private set; }
        public bool IsPublic { get; private set; }
        public Dictionary<SecurableOperation, SecurableOperationPermission> OperationsPermissions { get; private set; }
        public Dictionary<SecurableData, SecurableDataPermission> DataPermissions { get; private set; }
    }

    /// <summary>
    /// An operation of a domain that a role may be allowed.
    /// </summary>
    [Serializable]
    public class SecurableOperation
    {
        public SecurableOperation(string domain, string name)
        {
            Domain = domain;
            Name = name;
        }

        public string Domain { get; private set; }
        public string Name { get; private set; }

        public override bool Equals(object obj)
        {
            SecurableOperation other = obj as SecurableOperation;
            // Value equality on Domain and Name lets a key built elsewhere, or a deserialized
            // copy, find the entry in OperationsPermissions.
            return other != null && other.Domain == Domain && other.Name == Name;
        }

        public override int GetHashCode()
        {
            // The hash joins the two parts with a dot, so a null part just adds nothing. ("a.b",
            // "c") and ("a", "b.c") share the hash "a.b.c", but Equals still tells them apart.
            return (Domain + "." + Name).GetHashCode();
        }
    }

    public enum SecurableOperationPermission
    {
        /// <summary>
        /// Denied is the zero value, so a default SecurableOperationPermission denies.
        /// </summary>
        Denied,
        Allowed
    }

    /// <summary>
    /// A piece of data (a field's value) that a role has a permission on.
    /// </summary>
    [Serializable]
    public class SecurableData
    {
        public SecurableData(string field, string name)
        {
            Field = field;
            Name = name;
        }

        public string Field { get; private set; }
        public string Name { get; private set; }

        public override bool Equals(object obj)
        {
            SecurableData other = obj as SecurableData;
            return other != null && other.Field == Field && other.Name == Name;
        }

        public override int GetHashCode()
        {
            return (Field + "." + Name).GetHashCode();
        }
    }

    public enum SecurableDataPermission
    {
        /// <summary>
        /// None is the zero value, so a default SecurableDataPermission grants nothing.
        /// </summary>
        None,
        Read,
        ReadWrite
    }

    [Serializable]
    public sealed class SecurityErrorCode : ErrorCode
    {
        /// <summary>
        /// With a private constructor the codes exist only as the static fields below, and these
        /// are the fields that ErrorCode.DefaultMessage scans for their message attribute.
        /// </summary>
        private SecurityErrorCode(string code) : base(code)
        {
        }

        [DefaultErrorMessage("Invalid login information specified.")]
        public static readonly SecurityErrorCode InvalidLoginInformation = new SecurityErrorCode("Security.001");
    }

    [Serializable]
    public class AuthenticationException : BaseException
    {
        /// <summary>
        /// The message is the code's default message, formatted with the parameters.
        /// </summary>
        public AuthenticationException(ErrorCode code, params object[] parameters)
            : base(code, parameters)
        {
        }

        protected AuthenticationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
