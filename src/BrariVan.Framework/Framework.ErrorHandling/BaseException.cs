/*
 * Base exception whose message comes from an ErrorCode. FormatMessage takes the code's
 * DefaultMessage and calls String.Format on it only when parameters are given. The code is kept in
 * a readonly field and round-trips through serialization under the "ErrorCode" key. Subclasses
 * extend that key set by calling base.GetObjectData.
 */
using System;
using System.Runtime.Serialization;

namespace BrariVan.Framework.ErrorHandling
{
    /// <summary>
    /// Base of the localized BrariVan! exceptions: the message is the error code's default message
    /// formatted with the parameters.
    /// </summary>
    [Serializable]
    public class BaseException : Exception
    {
        #region Fields

        private readonly ErrorCode _errorCode;

        #endregion

        #region Constructors

        public BaseException()
        {
        }

        public BaseException(ErrorCode code, params object[] parameters)
            : base(FormatMessage(code, parameters))
        {
            _errorCode = code;
        }

        public BaseException(Exception wrappedException, ErrorCode code, params object[] parameters)
            : base(FormatMessage(code, parameters), wrappedException)
        {
            _errorCode = code;
        }

        /// <summary>
        /// A null wrapped exception gives a null message, and Exception then supplies its own
        /// default text. ErrorCode stays null on this path.
        /// </summary>
        public BaseException(Exception wrappedException)
            : base(wrappedException == null ? null : wrappedException.Message, wrappedException)
        {
        }

        protected BaseException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The key is shared with GetObjectData; both must change together.
            _errorCode = (ErrorCode)info.GetValue("ErrorCode", typeof(ErrorCode));
        }

        #endregion

        #region Properties

        public ErrorCode ErrorCode
        {
            get { return _errorCode; }
        }

        #endregion

        #region Methods

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("ErrorCode", _errorCode, typeof(ErrorCode));
        }

        private static string FormatMessage(ErrorCode code, object[] parameters)
        {
            if (code == null)
            {
                // A null code gives a null message, so Exception falls back to its default text.
                return null;
            }

            string message = code.DefaultMessage;
            // Without parameters the message is returned as is, braces included. With parameters,
            // String.Format throws FormatException when a placeholder such as {2} has no matching
            // argument.
            return parameters == null || parameters.Length == 0 ? message : String.Format(message, parameters);
        }

        #endregion
    }
}
