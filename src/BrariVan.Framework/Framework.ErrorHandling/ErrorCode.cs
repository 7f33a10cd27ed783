/*
 * Value-like error code: Equals, GetHashCode and both operators compare only the code string,
 * ordinally. A copy that crossed a serialization boundary therefore equals the static field it
 * came from. DefaultMessage reflects over the public static fields of the runtime type, finds the
 * field holding an equal code and returns that field's DefaultErrorMessageAttribute text. When no
 * field matches or the matching field has no attribute, it falls back to the code string.
 */
using System;
using System.Reflection;

namespace BrariVan.Framework.ErrorHandling
{
    /// <summary>
    /// An error code. Codes cross the services as copies, so two codes are equal when their code strings are.
    /// </summary>
    [Serializable]
    public class ErrorCode
    {
        #region Fields

        private readonly string _code;

        #endregion

        #region Constructors

        protected ErrorCode(string code)
        {
            _code = code;
        }

        #endregion

        #region Properties

        public string Code
        {
            get { return _code; }
        }

        /// <summary>
        /// The message of the <see cref="DefaultErrorMessageAttribute"/> on the static field that holds this code.
        /// </summary>
        public string DefaultMessage
        {
            get
            {
                // GetType() is the derived type, so calling this on a SessionManagementErrorCode
                // searches that class's fields.
                foreach (FieldInfo codeField in GetType().GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    // GetValue(null) reads the static field. Equals compares code strings, so a
                    // deserialized copy of "SessionManagement.006" matches its field and returns
                    // "User '{0}' is logged in on computer '{1}'.".
                    if (Equals(codeField.GetValue(null), this))
                    {
                        var attribute = (DefaultErrorMessageAttribute)Attribute.GetCustomAttribute(codeField, typeof(DefaultErrorMessageAttribute));
                        if (attribute != null)
                        {
                            return attribute.Message;
                        }
                    }
                }

                // If nothing matches, the message is the bare code, e.g. "Security.001".
                return _code;
            }
        }

        #endregion

        #region Equality

        public override bool Equals(object obj)
        {
            ErrorCode other = obj as ErrorCode;
            return other != null && String.Equals(_code, other._code, StringComparison.Ordinal);
        }

        public override int GetHashCode()
        {
            // A null code hashes to 0. This stays consistent with Equals, because two null codes
            // compare equal.
            return _code == null ? 0 : _code.GetHashCode();
        }

        public static bool operator ==(ErrorCode left, ErrorCode right)
        {
            // ReferenceEquals avoids calling this operator again: null == null is true, null ==
            // code is false, and otherwise Equals decides.
            return ReferenceEquals(left, null) ? ReferenceEquals(right, null) : left.Equals(right);
        }

        public static bool operator !=(ErrorCode left, ErrorCode right)
        {
            return !(left == right);
        }

        public override string ToString()
        {
            return _code;
        }

        #endregion
    }

    /// <summary>
    /// The default (en-US) message of an error code field.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class DefaultErrorMessageAttribute : Attribute
    {
        public DefaultErrorMessageAttribute(string message)
        {
            Message = message;
        }

        public string Message { get; private set; }
    }
}
