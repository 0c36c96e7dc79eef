/*
 * Authenticates from an identity, a principal, or a user name and password. Only the
 * principal-returning password variant hands back an authentication context through its out
 * parameter; the void variant returns nothing.
 */
using System.Security.Claims;
using System.Security.Principal;

namespace Dalvovia.RalreRa.Core.Identity.Interfaces
{
    public interface IAuthenticationService
    {
        ClaimsIdentity AuthenticateFromIdentity(ClaimsIdentity identity);
        ClaimsPrincipal AuthenticateFromPrincipal(ClaimsPrincipal principal);
        ClaimsPrincipal AuthenticateFromUsernamePassword(string userName, string password, bool ignorePasswordExpiration, bool validateUserType, out string authenticationContext);
        void AuthenticateFromUsernameAndPassword(string userName, string password, bool ignorePasswordExpiration);
    }
}
