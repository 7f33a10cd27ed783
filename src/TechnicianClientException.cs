/*
 * Gives the TechnicianClient its own exception type over the framework's BaseException; it adds no
 * state or behavior, and every constructor forwards unchanged to the matching base constructor.
 * Callers pass an ErrorCode, such as a TechnicianClientErrorCode, with format parameters,
 * optionally wrapping an inner exception.
 */
using System;
using System.Runtime.Serialization;
using BrariVan.Framework.ErrorHandling;

namespace BrariVan.Application.TechnicianClient.TechnicianClient
{
          /// <summary>
          /// Localized Exception thrown by the TechnicianClient.
          /// </summary>
          [Serializable]
          public class TechnicianClientException : BaseException
          {
                    public TechnicianClientException() : base()
                    {
                    }

                    public TechnicianClientException(ErrorCode code, params object[] parameters)
                              : base(code, parameters)
                    {
                    }

                    public TechnicianClientException(Exception wrappedException, ErrorCode code, params object[] parameters)
                              : base(wrappedException, code, parameters)
                    {
                    }

                    public TechnicianClientException(Exception wrappedException)
                              : base(wrappedException)
                    {
                    }

                    /// <summary>
                    /// Deserialization constructor that [Serializable] exceptions need to be
                    /// rebuilt from SerializationInfo; it defers to the base.
                    /// </summary>
                    protected TechnicianClientException(SerializationInfo info, StreamingContext context)
                              : base(info, context)
                    {
                    }
          }
}
