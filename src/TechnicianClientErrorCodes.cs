/*
 * Defines the TechnicianClient's fixed set of error codes as static instances of a sealed
 * ErrorCode subclass, each pairing a code string under the "TechnicianConsole." prefix with a
 * default message attribute. The private constructor means no other codes of this type can exist,
 * so callers choose one of these fields.
 */
using BrariVan.Framework.ErrorHandling;

namespace BrariVan.Application.Framework.AOM
{
          public sealed class TechnicianClientErrorCode : ErrorCode
          {
                    /// <summary>
                    /// Private, so the six fields below are the only instances.
                    /// </summary>
                    private TechnicianClientErrorCode(string code) : base(code)
                    {
                    }

                    [DefaultErrorMessage("AddIn failed to load.")]
                    public static readonly TechnicianClientErrorCode AddInFailedToLoad = new TechnicianClientErrorCode("TechnicianConsole.001");

                    [DefaultErrorMessage("Fatal error. The application will shut down. Please click on the help link or contact customer support to help you fix the problem.")]
                    public static readonly TechnicianClientErrorCode FatalError = new TechnicianClientErrorCode("TechnicianConsole.002");

                    /// <summary>
                    /// Messages containing {0} expect one formatting argument; the others take
                    /// none.
                    /// </summary>
                    [DefaultErrorMessage("Unhandled Exception error: {0}")]
                    public static readonly TechnicianClientErrorCode UnhandledExceptionError = new TechnicianClientErrorCode("TechnicianConsole.003");

                    [DefaultErrorMessage("Threading Exception error: {0}")]
                    public static readonly TechnicianClientErrorCode ThreadingExceptionError = new TechnicianClientErrorCode("TechnicianConsole.004");

                    [DefaultErrorMessage("Invalid user/password")]
                    public static readonly TechnicianClientErrorCode InvalidLogin = new TechnicianClientErrorCode("TechnicianConsole.005");

                    [DefaultErrorMessage("Unable to complete windows authentication. Technician does not have a user name.")]
                    public static readonly TechnicianClientErrorCode TechnicianDoesNotHaveUserName = new TechnicianClientErrorCode("TechnicianConsole.006");

          }
}
