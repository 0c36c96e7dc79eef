using System.Security.Claims;
using Dalvovia.RalreRa.API.Interfaces.API20;
using Dalvovia.RalreRa.API20.Base;
using Dalvovia.Utilities.Logging.Tokens;

namespace Dalvovia.RalreRa.API20
{
    /// <summary>
    /// Represents a contract for authentication context converter
    /// </summary>
    public class AuthenticationContextConverter : BaseDisposableService, IAuthenticationContextConverter20WithAC
    {
        /// <summary>
        /// Initialize a User object from an authentication context string
        /// </summary>
        /// <param name="authenticationContext">The authentication context string</param>
        /// <returns>System.Security.Claims.ClaimsPrincipal</returns>
        public ClaimsPrincipal InitializeFromAuthenticationContext(ref string authenticationContext)
        {
            // MethodEnter is called without arguments so the authentication context string never
            // reaches the log.
            TimerToken timerToken = LogService.MethodEnter();
            try
            {
                // The context is passed by ref, so the business layer may replace the caller's
                // string.
                return Contract.InitializeFromAuthenticationContext(ref authenticationContext);
            }
            catch (System.Exception ex)
            {
                LogService.ErrorException(null, ex);
                // Every failure is wrapped, so callers only see RalreRaException from this
                // method.
                throw new RalreRaException(ex);
            }
            finally
            {
                // Runs on success and failure alike, so every entry log has a matching exit.
                LogService.MethodExit(timerToken);
            }
        }
    }
}
